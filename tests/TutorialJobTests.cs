/*
 * Runs the first tutorial level from start to finish. It builds the player, camera, blocks,
 * landscape pieces, story UI, guide and switch, and wires the UI's UnityEvents to the level's
 * sequence methods. It then advances simulated time and checks each stage in order: the intro, two
 * story replays, the guide, the switch and a third replay. The UI, guide and switch share one
 * sounds object and the control object, and each stage's asserts depend on the poses the stages
 * before it left behind.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class TutorialJobTests : LevelTest
{
    [Fact]
    public void Level1Tutorial()
    {
        BuildLevel(new Vector3(-8, 0, 0), Vector3.zero);
        // Two sources are added, and only the second one (index 1) is checked for the switch's
        // button click.
        var sounds = Make("Sounds", components: new[] { typeof(AudioSource), typeof(AudioSource) });
        var events = Control.gameObject.AddComponent<Puz1_Events>();
        (events.player, events.playerPoint, events.control, events.mainCamera) = (Player, Make("Look", position: new Vector3(0, 0, 5)).transform, Control.gameObject, Cam.transform);
        // Four camera points sit at x = 0..3, y = 20, z = -20; point 2 is the one the camera must
        // reach after the switch.
        events.cameraPoints = Enumerable.Range(0, 4).Select(i => Make("Cam" + i, position: new Vector3(i, 20, -20)).transform).ToArray();
        var lands = Enumerable.Range(0, 6).Select(i => Make("Land" + i).transform).ToArray();
        (events.Landscape1A, events.Landscape1B, events.Landscape1C, events.Landscape1D, events.Landscape2, events.Landscape3) = (lands[0], lands[1], lands[2], lands[3], lands[4], lands[5]);
        // Blocks start 3 units apart along x at z = -6, and their target points are at z = 3 on
        // the same x.
        for (int i = 0; i < 4; i++)
        {
            events.blocks[i] = MakeBlock("Block" + i, new Vector3(3 * i, 0, -6)).transform;
            events.blockPoints.Add(Make("Point" + i, position: new Vector3(3 * i, 0, 3)).transform);
        }

        var ui = Make("TutorialUI").AddComponent<Puz1_UI>();
        (ui.skipTalking, ui.typeDelay, ui.control, ui.player, ui.soundManager) = (true, 0.05f, Control.gameObject, Player, sounds);
        (ui.textComp, ui.textBG) = (Make("Story").AddComponent<Text>(), Make("StoryBG").AddComponent<Image>());
        (ui.textBGlink, ui.textBGLinkBorder, ui.rotateDiagram, ui.upDownDiagram) = (Make("Link").transform, Make("LinkBorder").transform, Make("RotateDiagram").transform, Make("UpDownDiagram").transform);
        (ui.loadTutorial1, ui.loadTutorial2, ui.loadTutorial2Camera, ui.loadFinalCamera) = (new UnityEvent(), new UnityEvent(), new UnityEvent(), new UnityEvent());
        // The block, camera and landscape asserts after each story replay depend on these links
        // from UI events to level sequences.
        ui.loadTutorial1.AddListener(events.StartSequence1);
        ui.loadTutorial2.AddListener(events.StartSequence2);
        ui.loadTutorial2Camera.AddListener(events.StartSequence2Camera);

        var guide = Make("Guide", position: new Vector3(8, 0.5f, -4)).AddComponent<Puz1_Guide_Tut>();
        Box(guide.gameObject, Vector3.one, trigger: true);
        (guide.typeDelay, guide.otherUI, guide.rotateDiagram) = (0.05f, ui.gameObject, ui.rotateDiagram.gameObject);
        (guide.textComp, guide.textBG) = (Make("GuideText").AddComponent<Text>(), Make("GuideBG").AddComponent<Image>());

        var sw = Make("Switch", "Puz0/Switch1", position: new Vector3(8, 0.5f, 4)).AddComponent<Puz1_Switch>();
        Box(sw.gameObject, new Vector3(1, 0.2f, 1), trigger: true);
        (sw.soundManager, sw.aEffectButton, sw.hitSwitch1) = (sounds, new AudioClip("button"), new UnityEvent());
        int hits = 0;
        // The counter proves the switch fires exactly once, even though the player stays on it for
        // the rest of the test.
        sw.hitSwitch1.AddListener(() => hits++);
        sw.hitSwitch1.AddListener(ui.MoveUIelements);

        // After one step the intro's starting poses are in place: control locked, Landscape1B sunk
        // to -100, block 0 lifted to (0, 100, 0).
        Engine.Step();
        Assert.False(Control.canMove);
        Assert.Equal(-100, events.Landscape1B.position.y);
        Assert.Equal(new Vector3(0, 100, 0), events.blocks[0].position);
        // 18.1 s is enough for the intro to raise the landscapes to y = 0 within 3 decimals, hand
        // back control and show the story link.
        Engine.Run(18.1f);
        Assert.True(Control.canMove);
        Assert.All(new[] { events.Landscape1B, events.Landscape1C, events.Landscape1D }, l => Assert.Equal(0, l.position.y, 3));
        Assert.True(ui.textBGlink.gameObject.activeSelf);

        ui.StartTextStory();
        Engine.Run(4.5f);
        // The first replay places blocks 0 to 2 only; block 3 is checked after the third replay.
        Assert.All(Enumerable.Range(0, 3), i => Assert.True(events.blockPoints[i].position == events.blocks[i].position));
        ui.StartTextStory();
        Engine.Run(0.5f);
        // At 0.05 s per character, 0.5 s types about 10 characters; the range 2 to 20 allows for
        // frame timing.
        Assert.InRange(ui.textComp.text.Length, 2, 20);
        Engine.Run(1.5f);
        Assert.Equal("\nTouch\nto rotate blocks", ui.textComp.text);
        Engine.Run(5f);
        Assert.Equal("\nTouch and hold\nto release blocks", ui.textComp.text);

        // The guide cuts the story short; the next tap on the link tells it again.
        Player.position = guide.transform.position;
        // Running 6 s lets the guide's text finish at full alpha.
        Engine.Run(6f);
        Assert.Equal("You found a guide! \nUse these guide positions \nto help connect your path. ", guide.textComp.text);
        Assert.Equal(1, guide.textComp.canvasRenderer.GetAlpha());
        ui.StartTextStory();
        Engine.Run(1.5f);
        // The retold story starts again from its first line.
        Assert.Equal("\nTouch\nto rotate blocks", ui.textComp.text);

        Player.position = sw.transform.position;
        // Within 0.6 s the switch fires once, sinks from y = 0.5 to 0.25 and plays its clip on the
        // second source.
        Engine.Run(0.6f);
        Assert.Equal(1, hits);
        Assert.Equal(0.25f, sw.transform.position.y, 3);
        Assert.Equal(sw.aEffectButton, sounds.GetComponents<AudioSource>()[1].oneShots.Last());
        // Ten seconds later the camera reaches camera point 2 and the story link is shown again.
        Engine.Run(10f);
        Assert.True(events.cameraPoints[2].position == Cam.transform.position);
        Assert.True(ui.textBGlink.gameObject.activeSelf);
        ui.StartTextStory();
        // After the third replay's 15 s, the up/down line is shown, block 3 sits on its point and
        // Landscape2 has risen to 0.
        Engine.Run(15f);
        Assert.Equal("\nUse\nto move block UP or DOWN ", ui.textComp.text);
        Assert.True(events.blockPoints[3].position == events.blocks[3].position);
        Assert.Equal(0, events.Landscape2.position.y, 3);

        // Typed slower, a replay starts typing before the last run ends: only the newer run writes, so the text only grows.
        ui.typeDelay = 0.25f;
        ui.StartTextStory();
        Engine.Run(5.3f);
        ui.StartTextStory();
        Engine.Run(1.1f);
        // Over 60 further steps, each reading must be at least as long as the one before.
        for (int i = 0, shown = 0; i < 60; i++, Engine.Step())
        {
            Assert.True(ui.textComp.text.Length >= shown);
            shown = ui.textComp.text.Length;
        }
        AssertNoScriptErrors();
    }
}
