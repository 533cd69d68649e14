/*
 * Covers two tween-driven scenarios. The second level's intro drops rotated blocks from above onto
 * their points and allows dragging only once all of them have landed. A mixed scene of ambient,
 * guide and waypoint scripts is then stepped frame by frame. The loop records heights and waypoint
 * arrivals and checks values at fixed frames, and the collected data is checked after the run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TweenJobsTests : LevelTest
{
    [Fact]
    public void LevelIntros()
    {
        BuildLevel(new Vector3(-8, 0, 0), Vector3.zero);
        var events = Make("Events").AddComponent<Puz2_Events>();
        (events.player, events.blockControl, events.playerPoint) = (Player, Control.transform, Make("Look", position: new Vector3(0, 0, 5)).transform);
        for (int i = 0; i < 4; i++)
        {
            events.blocks[i] = MakeBlock("Block" + i, new Vector3(i * 3, 0, -5)).transform;
            var point = Make("Point" + i, position: new Vector3(i * 3, 0, 3)).transform;
            // Points are turned 0, 90, 180 and 270 degrees so the rotation copied onto each block
            // can be checked; block 3 must show 270 after one step.
            point.eulerAngles = new Vector3(0, i * 90, 0);
            events.blockPoints.Add(point);
        }
        Engine.Step();
        // After one step every block waits at (0, 150, 0), and the player is already turned to
        // about 58 degrees.
        Assert.All(events.blocks, b => Assert.Equal(new Vector3(0, 150, 0), b.position));
        Assert.Equal(270, events.blocks[3].eulerAngles.y, 2);
        Assert.Equal(58, Player.eulerAngles.y, 0);

        Engine.Run(10.1f);
        Assert.False(Control.canDrag);
        Engine.Run(1f);
        // Blocks land in turn: at 11.1 s block 0 is placed but block 3 is not, and dragging stays
        // locked until all four are down at 14.1 s.
        Assert.Equal(events.blockPoints[0].position, events.blocks[0].position);
        Assert.NotEqual(events.blockPoints[3].position, events.blocks[3].position);
        Assert.False(Control.canDrag);
        Engine.Run(3f);
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(events.blockPoints[i].position, events.blocks[i].position));
        Assert.True(Control.canDrag);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SceneryAndGuides()
    {
        var cam = Make("Main Camera", "MainCamera", position: new Vector3(0, 20, 0)).AddComponent<Camera>();
        // The starting size of 10 matches camOrthoStart, so the zoom runs from 10 down to 6.
        cam.orthographicSize = 10;
        var spinner = Make("Spinner", components: typeof(Puz0_ObjRotate));
        var bobber = Make("Bobber", position: new Vector3(0, 2, 0), components: typeof(Puz3_block_anim));
        var zoom = Make("GuideCam").AddComponent<Puz0_Guide_cam>();
        (zoom.mainCamera, zoom.camOrthoStart, zoom.camOrthoEnd) = (cam.transform, 10, 6);
        var walker = Make("Walker").AddComponent<WaypointExample1>();
        // Three waypoints form an L-shaped path; each gets a Waypoint1 component.
        walker.waypoints = new[] { new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10) }
            .Select((p, i) => Make("Waypoint" + i, position: p, components: typeof(Waypoint1)).transform).ToArray();
        walker.player = Make("Watcher").transform;
        var promoPlayer = Make("PromoPlayer", components: typeof(Animator));
        Make("Promo").AddComponent<Puz0_Promo>().player = promoPlayer.transform;
        var waves = Make("Waves", components: typeof(Renderer)).AddComponent<Waves_anim>();
        var circle = Make("HitCircle", components: typeof(RageSpline)).AddComponent<Puz0_HitCircle>();
        // The guide's 2-unit trigger surrounds (-10, 0, 0); the visitor tagged Player is moved
        // into it and stays there.
        var guide = Make("Guide", position: new Vector3(-10, 0, 0), components: typeof(AudioSource)).AddComponent<Puz0_Guide>();
        Box(guide.gameObject, Vector3.one * 2, trigger: true);
        guide.aGuide = new AudioClip("guide");
        var visitor = Make("Visitor", "Player", position: new Vector3(-10, 0, 8));
        Box(visitor, Vector3.one);

        Engine.Step();
        Assert.True(promoPlayer.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("LookUp"));
        Assert.False(circle.gameObject.activeSelf);
        circle.BringCircleIn();
        visitor.transform.position = guide.transform.position;
        // Right after BringCircleIn the circle is at half scale, and it must reach 1 by frame 60.
        Assert.Equal(0.5f, circle.transform.localScale.x);

        var heights = new List<float>();
        var arrivals = new List<int>();
        // 1800 frames are run; the checkpoints are written as 60 times a second count, so frame
        // 150, 570 and 780 stand for 2.5, 9.5 and 13.
        for (int frame = 0; frame < 60 * 30; frame++)
        {
            Engine.Step();
            heights.Add(bobber.transform.position.y);
            // FindIndex gives -1 while the walker is between waypoints. Adding an index only when
            // it differs from the last one turns many frames on one waypoint into one entry, so a
            // single pass in order yields 0, 1, 2.
            int at = System.Array.FindIndex(walker.waypoints, w => w.position == walker.transform.position);
            if (at >= 0 && (arrivals.Count == 0 || arrivals[^1] != at)) arrivals.Add(at);
            // The spinner is near 180 degrees at frame 150 and back within 0 to 5 at the end.
            if (frame == 60 * 2.5f) Assert.InRange(spinner.transform.eulerAngles.y, 178, 184);
            if (frame == 60) Assert.Equal(1f, circle.transform.localScale.x);
            if (frame == 60 * 2.5f) Assert.Equal(270, guide.transform.eulerAngles.y, 2);
            // The camera holds size 10 at frame 570, is partway through the zoom at 780, and ends
            // at 6.
            if (frame == 60 * 9.5f) Assert.Equal(10, cam.orthographicSize);
            if (frame == 60 * 13) Assert.InRange(cam.orthographicSize, 6.1f, 9.9f);
        }
        Assert.Equal(new[] { 0, 1, 2 }, arrivals);
        Assert.Empty(walker.GetComponents<iTween>());
        Assert.Equal(6, cam.orthographicSize);
        Assert.InRange(spinner.transform.eulerAngles.y, 0, 5);
        // The bobber starts at y = 2 and never rises above it. It dips between 5 and 15 units
        // below and then climbs back by more than 4.9.
        Assert.InRange(heights.Min(), 2 - 15.01f, 2 - 4.99f);
        Assert.InRange(heights.Max(), 1.999f, 2.001f);
        Assert.True(heights.Skip(heights.IndexOf(heights.Min())).Max() > heights.Min() + 4.9f);
        // The guide's clip is played only once, even though the visitor stays inside the trigger
        // for all 1800 frames.
        Assert.Equal(new[] { guide.aGuide }, guide.GetComponent<AudioSource>().oneShots);
        Assert.Equal(3f, waves.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, 2);
        AssertNoScriptErrors();
    }
}
