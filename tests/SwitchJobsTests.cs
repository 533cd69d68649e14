/*
 * Adds floor-switch scripts to the player's Body and presses them by moving the player onto and
 * off trigger plates between engine steps. BuildSwitchLevel adds a sound manager whose second
 * AudioSource, Sounds, records the one-shot clips played. Platform builds a turning platform with
 * its switch, helper trigger and two blocks. StepOn and StepOff each move the player and then step
 * once. Each test wires a script's fields, presses plates in order, and checks platform yaw,
 * camera moves, guard states, and whether control is taken away while something moves.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Floor switches: the switch scripts sit on the Player-tagged collider, as the levels hold them.</summary>
public class SwitchJobsTests : LevelTest
{
    AudioSource Sounds;
    GameObject SoundManager;
    /// <summary>
    /// Separate clip and material instances, so the assertions can tell by reference which one a
    /// script played or applied.
    /// </summary>
    readonly AudioClip Press = new AudioClip("press"), Refuse = new AudioClip("refuse");
    readonly Material Off = new Material("off"), On = new Material("on");

    void BuildSwitchLevel()
    {
        BuildLevel(new Vector3(-12, 0, 6), Vector3.zero);
        SoundManager = Make("Sounds", components: new[] { typeof(AudioSource), typeof(AudioSource) });
        // The second AudioSource on the sound manager; the tests read its oneShots.
        Sounds = SoundManager.GetComponents<AudioSource>()[1];
    }

    /// <summary>
    /// A turning platform at a yaw: its switch sits on the pivot, a rotation helper trigger of that width is
    /// centred there, and two blocks stand in it, the pivot block with its fPointA on fPointRot.
    /// </summary>
    (Transform platform, Transform fPointRot, GameObject helper, GameObject pivotBlock, GameObject other) Platform(string switchTag, Vector3 pivot, Type counter, float helperWidth = 6, float yaw = 0)
    {
        // The platform sits on the pivot at the given yaw. The switch is parented to it with an
        // identity local rotation, so the switch shares the platform's rotation.
        var platform = Make("Platform " + switchTag, position: pivot).transform;
        platform.eulerAngles = new Vector3(0, yaw, 0);
        var sw = Switch(switchTag, pivot);
        sw.transform.SetParent(platform);
        sw.transform.localRotation = Quaternion.identity;
        // The Renderer lets tests read the plate's sharedMaterial after a script recolours it.
        sw.AddComponent<Renderer>();
        var helper = Make("Helper " + switchTag, position: pivot);
        // The trigger box is helperWidth wide on x and 6 deep on z, centred on the pivot.
        Box(helper, new Vector3(helperWidth, 2, 6), trigger: true);
        helper.AddComponent(counter);
        // fPointRot is a child of the platform, 1 unit along x and half a unit above the pivot.
        var rot = Make("fPointRot", parent: platform, position: pivot + new Vector3(1, 0.5f, 0)).transform;
        // The pivot block sits 2 units along +x and the other block 2 units along -x, both inside
        // the default 6-wide helper, whose half-width is 3.
        return (platform, rot, helper, MakeBlock("PivotBlock", pivot + new Vector3(2, 0, 0)), MakeBlock("OtherBlock", pivot + new Vector3(-2, 0, 0)));
    }

    GameObject Switch(string tag, Vector3 at)
    {
        // The plate is raised half a unit as a thin 1x0.2x1 trigger, which the player overlaps
        // when StepOn puts it at the same height.
        var sw = Make("Switch " + tag, tag, position: at + new Vector3(0, 0.5f, 0));
        Box(sw, new Vector3(1, 0.2f, 1), trigger: true);
        return sw;
    }

    void StepOn(Vector3 at)
    {
        Player.position = at + new Vector3(0, 0.5f, 0);
        Engine.Step();
    }

    void StepOff()
    {
        // Stepping off sends the player back to the top of the tower, away from every plate.
        Player.position = Tower.transform.position + new Vector3(0, 0.5f, 0);
        Engine.Step();
    }

    /// <summary>
    /// The state name doubles as the failure message.
    /// </summary>
    static void AssertState(Animator anim, string state) => Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName(state), state);

    [Fact]
    public void ChestSwitch()
    {
        BuildLevel(new Vector3(-4, 0, 0), Vector3.zero);
        var sw = Switch("Puz0/Switch1", new Vector3(4, 0, 0));
        var chest = Body.gameObject.AddComponent<Puz2_Switch>();
        (chest.mainCamera, chest.cameraPoint, chest.control) = (Cam.transform, Make("CamPoint", position: new Vector3(4, 20, 4)).transform, Control.transform);
        chest.fadeInBG = Make("Fade", components: typeof(Image)).GetComponent<Image>();
        chest.fadeInBG.canvasRenderer.SetAlpha(0);
        (chest.ChestLid, chest.Relic) = (Make("Lid").transform, Make("Relic").transform);
        chest.ChestAura = Make("Aura", components: typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Engine.Step();
        Assert.False(chest.Relic.gameObject.activeSelf);

        // Stepping on lowers the plate from 0.5 to 0.25 within 0.6 s and disables BlockControl.
        // After 11 s more, the camera is at the chest point with size 7.5, and the relic is shown
        // with its aura playing.
        StepOn(new Vector3(4, 0, 0));
        Engine.Run(0.6f);
        Assert.Equal(0.25f, sw.transform.position.y, 3);
        Assert.False(Control.enabled);
        Engine.Run(11f);
        Assert.Equal(new Vector3(4, 20, 4), Cam.transform.position);
        Assert.Equal(7.5f, Cam.orthographicSize);
        Assert.True(chest.Relic.gameObject.activeSelf && chest.ChestAura.isPlaying);
        Engine.Run(3f);
        // The lid has opened to 280 degrees about z while the fade is still clear. The fade
        // reaches full alpha 21 s later.
        Assert.Equal(280, chest.ChestLid.eulerAngles.z, 1);
        Assert.Equal(0, chest.fadeInBG.canvasRenderer.GetAlpha());
        Engine.Run(21f);
        Assert.Equal(1, chest.fadeInBG.canvasRenderer.GetAlpha());
        AssertNoScriptErrors();
    }

    [Theory]
    [InlineData(typeof(Puz3_Switch), 90f)]
    [InlineData(typeof(Puz6_Switch), 270f)]
    public void TurningPlatforms(Type script, float turned)
    {
        BuildSwitchLevel();
        var p = Platform("Puz0/Switch1", Vector3.zero, typeof(Puz0_rot_col));
        Switch("Puz0/Switch2", new Vector3(12, 0, -8));
        if (script == typeof(Puz3_Switch))
        {
            var s = Body.gameObject.AddComponent<Puz3_Switch>();
            (s.fPointRot, s.rotColHelp, s.control, s.soundManager, s.aEffectButton1, s.aEffectButton2) = (p.fPointRot, p.helper, Control.transform, SoundManager, Press, Refuse);
        }
        else
        {
            var s = Body.gameObject.AddComponent<Puz6_Switch>();
            (s.fPointRot1, s.fPointRot2, s.rotColHelp1, s.rotColHelp2) = (p.fPointRot, p.fPointRot, p.helper, Make("Helper2", components: typeof(Puz0_rot_col)));
            (s.control, s.soundManager, s.aEffectButton1, s.aEffectButton2) = (Control.transform, SoundManager, Press, Refuse);
        }
        // Two blocks in the helper, none on the pivot: the platform turns there and back, and control returns.
        p.other.transform.position = new Vector3(-2, 0, 0);
        // At (2,0,2) the pivot block is still inside the helper but no longer lined up with
        // fPointRot.
        p.pivotBlock.transform.position = new Vector3(2, 0, 2);
        Engine.Step();
        // Over two presses, the first turns the platform to the script's angle and the second
        // turns it back to 0, each within 3.1 s, with moving and dragging restored after each.
        for (int press = 0; press < 2; press++)
        {
            StepOn(Vector3.zero);
            Engine.Run(3.1f);
            Assert.Equal(press == 0 ? turned : 0, p.platform.eulerAngles.y, 2);
            Assert.True(Control.canMove && Control.canDrag);
            StepOff();
        }
        // With the pivot block back in place and the other block outside the helper, the press
        // plays the refuse clip and the platform stays at 0.
        p.pivotBlock.transform.position = new Vector3(2, 0, 0);
        p.other.transform.position = new Vector3(-8, 0, -8);
        Engine.Step();

        StepOn(Vector3.zero);
        Assert.Equal(Refuse, Sounds.oneShots.Last());
        Engine.Run(3f);
        Assert.Equal(0, p.platform.eulerAngles.y, 2);
        StepOff();

        // With both blocks back in the helper, the press plays the press clip and locks moving and
        // dragging during the turn. It then carries the player and the pivot block round, so that
        // for 90 degrees (2,0,0) ends at (0,0,-2), with the block left unparented.
        p.other.transform.position = new Vector3(-2, 0, 0);
        Engine.Step();
        StepOn(Vector3.zero);
        Assert.Equal(Press, Sounds.oneShots.Last());
        Engine.Run(0.6f);
        Assert.False(Control.canMove || Control.canDrag);
        Engine.Run(2.5f);
        Assert.Equal(turned, p.platform.eulerAngles.y, 2);
        Assert.Equal(turned, Player.eulerAngles.y, 2);
        Assert.True(Quaternion.Euler(0, turned, 0) * new Vector3(2, 0, 0) == p.pivotBlock.transform.position);
        Assert.Null(p.pivotBlock.transform.parent);
        Assert.True(Control.canMove && Control.canDrag);

        // A further press turns the platform back, returning the block to (2,0,0).
        StepOff();
        StepOn(Vector3.zero);
        Engine.Run(3.1f);
        Assert.Equal(0, p.platform.eulerAngles.y, 2);
        Assert.True(new Vector3(2, 0, 0) == p.pivotBlock.transform.position);
        AssertNoScriptErrors();
    }

    [Fact]
    public void Guard()
    {
        BuildSwitchLevel();
        Switch("Puz0/Switch1", new Vector3(4, 0, 0));
        var guard = Body.gameObject.AddComponent<Puz4_Switch>();
        var paths = Enumerable.Range(1, 4).Select(i => Make("RotPath" + i)).ToArray();
        (guard.RotPathPoint1, guard.RotPathPoint2, guard.RotPathPoint3, guard.RotPathPoint4) = (paths[0], paths[1], paths[2], paths[3]);
        // RotA and RotB start 3 apart on z, and the test later moves RotB onto RotA.
        guard.fPointRotArray = new[] { Make("RotA", position: new Vector3(6, 0, 0)).transform, Make("RotB", position: new Vector3(6, 0, 3)).transform };
        guard.Tribesman_holder = Make("Holder", position: new Vector3(8, 0, 0));
        guard.Tribesman = Make("Tribesman", parent: guard.Tribesman_holder.transform, components: typeof(Animator));
        (guard.control, guard.soundManager, guard.aEffectNoEntry, guard.aEffectButton) = (Control.transform, SoundManager, Refuse, Press);
        var anim = guard.Tribesman.GetComponent<Animator>();
        Engine.Step();
        Engine.Run(1.1f);
        // After 1.1 s, all four path objects are hidden.
        Assert.All(paths, p => Assert.False(p.activeSelf));

        // While RotB is apart from RotA, the press is refused: the tribesman plays Enemy_no and
        // the refuse clip sounds.
        StepOn(new Vector3(4, 0, 0));
        Engine.Step();
        AssertState(anim, "Enemy_no");
        Assert.Equal(Refuse, Sounds.oneShots.Last());
        StepOff();

        guard.fPointRotArray[1].position = guard.fPointRotArray[0].position;
        StepOn(new Vector3(4, 0, 0));
        // Once RotB is moved onto RotA, the press sounds the press clip and locks controls. Over
        // 4.2 s the holder walks from (8,0,0) to (8,0,8.5), the guard idles, and the four paths
        // show.
        Engine.Run(0.6f);
        Assert.Equal(Press, Sounds.oneShots.Last());
        Assert.False(Control.canMove || Control.canDrag);
        Engine.Run(4.2f);
        Assert.True(new Vector3(8, 0, 8.5f) == guard.Tribesman_holder.transform.position);
        Assert.True(Control.canMove && Control.canDrag);
        AssertState(anim, "Enemy_idle");
        Assert.All(paths, p => Assert.True(p.activeSelf));
        AssertNoScriptErrors();
    }

    [Fact]
    public void Level7Switches()
    {
        BuildSwitchLevel();
        var p1 = Platform("Puz0/Switch1", Vector3.zero, typeof(Puz7_rot_col), helperWidth: 14);
        var p2 = Platform("Puz0/Switch2", new Vector3(0, 0, -7), typeof(Puz7_rot_col));
        Switch("Puz0/Switch3", new Vector3(8, 0, 6));
        Switch("Puz0/Switch4", new Vector3(12, 0, 6));
        Switch("Puz0/Switch5", new Vector3(12, 0, 0));
        var s = Body.gameObject.AddComponent<Puz7_Switch>();
        (s.fPointRot1, s.fPointRot2, s.rotColHelp1, s.rotColHelp2) = (p1.fPointRot, p2.fPointRot, p1.helper, p2.helper);
        (s.control, s.soundManager, s.SwitchState1, s.SwitchState2) = (Control.transform, SoundManager, Off, On);
        (s.aEffectButton1, s.aEffectButton2, s.aEffectButton3, s.aEffectNoEntry) = (Press, Refuse, Press, Refuse);
        s.Tribesman_holder = Make("Holder", position: new Vector3(14, 0, 0)).transform;
        s.Tribesman = Make("Tribesman", parent: s.Tribesman_holder, components: typeof(Animator)).transform;
        (s.fPointEn1, s.fPointEnBlock1) = (Make("En1", position: new Vector3(14, 0, 2)).transform, Make("EnBlock", position: new Vector3(16, 0, 2)).transform);
        (s.fPointEnPath1, s.fPointEnPath2) = (Make("EnPath1").transform, Make("EnPath2").transform);
        var anim = s.Tribesman.GetComponent<Animator>();
        Engine.Step();
        Engine.Run(1.1f);

        // Switch 3 gives switch 1's plate the On material and moves platform 1's helper to x = 5.
        StepOn(new Vector3(8, 0, 6));
        Assert.Equal(On, GameObject.FindWithTag("Puz0/Switch1").GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(5, p1.helper.transform.position.x);
        StepOff();
        // Platform 1 then accepts a press and turns to 90.
        StepOn(Vector3.zero);
        Assert.Equal(Press, Sounds.oneShots.Last());
        Engine.Run(3.5f);
        Assert.Equal(90, p1.platform.eulerAngles.y, 2);
        Assert.True(Control.canMove && Control.canDrag);
        StepOff();
        // Platform 2 keeps its own turn: its first press turns it, whatever platform 1 did.
        StepOn(new Vector3(0, 0, -7));
        Engine.Run(3.5f);
        Assert.Equal(90, p2.platform.eulerAngles.y, 2);
        StepOff();

        // Switch 5 is refused while the enemy block point is away from fPointEn1.
        StepOn(new Vector3(12, 0, 0));
        Engine.Step();
        AssertState(anim, "Enemy_no");
        Assert.False(s.fPointEnPath1.gameObject.activeSelf);
        StepOff();
        s.fPointEnBlock1.position = s.fPointEn1.position;
        // With the block point on fPointEn1, the press shows both enemy paths and locks controls.
        // Over 5.2 s the holder then moves to z = 18.5, facing yaw 0.
        StepOn(new Vector3(12, 0, 0));
        Assert.True(s.fPointEnPath1.gameObject.activeSelf && s.fPointEnPath2.gameObject.activeSelf);
        Assert.False(Control.canMove || Control.canDrag);
        Engine.Run(5.2f);
        Assert.Equal(18.5f, s.Tribesman_holder.position.z);
        Assert.Equal(0, s.Tribesman_holder.eulerAngles.y, 2);
        AssertState(anim, "Enemy_idle");
        Assert.True(Control.canMove && Control.canDrag);
        AssertNoScriptErrors();
    }

    [Fact]
    public void Level8Switches()
    {
        BuildSwitchLevel();
        var p1 = Platform("Puz0/Switch1", Vector3.zero, typeof(Puz0_rot_col));
        var p4 = Platform("Puz0/Switch4", new Vector3(0, 0, -7), typeof(Puz0_rot_col), helperWidth: 20);
        Switch("Puz0/Switch2", new Vector3(8, 0, 6));
        Switch("Puz0/Switch3", new Vector3(12, 0, 6));
        var s = Body.gameObject.AddComponent<Puz8_Switch>();
        s.publish = true;
        (s.fPointRot1, s.fPointRot2, s.rotColHelp1, s.rotColHelp2) = (p1.fPointRot, p4.fPointRot, p1.helper, p4.helper);
        (s.control, s.soundManager, s.SwitchState1, s.SwitchState2, s.aEffectButton1, s.aEffectButton2) = (Control.transform, SoundManager, Off, On, Press, Refuse);
        (s.mainCamera, s.cameraPoints) = (Cam.transform, new[] { Make("Cam0", position: new Vector3(0, 20, 0)).transform, Make("Cam1", position: new Vector3(10, 20, 0)).transform });
        s.towersSecond = new[] { Make("Tower2", position: new Vector3(14, 0, -4)) };
        s.blocks1 = new[] { MakeBlock("Late1", new Vector3(14, 0, 8)).transform };
        s.blocksPoints1 = new[] { Make("LatePoint1", position: new Vector3(14, 0, 4)).transform };
        Engine.Step();
        // The first step lifts Tower2 to a y of 100.
        Assert.Equal(100, s.towersSecond[0].transform.position.y);

        // Switch 2 brings Tower2 down to 0, moves the camera to Cam1 and sets Late1 on its point,
        // all within 11 s.
        StepOn(new Vector3(8, 0, 6));
        Engine.Run(11f);
        Assert.Equal(new Vector3(10, 20, 0), Cam.transform.position);
        Assert.Equal(0, s.towersSecond[0].transform.position.y, 3);
        Assert.Equal(s.blocksPoints1[0].position, s.blocks1[0].position);
        StepOff();

        StepOn(Vector3.zero);
        Engine.Run(3f);
        Assert.Equal(90, p1.platform.eulerAngles.y, 2);
        StepOff();
        // Switch 3 turns switch 4's plate on, after which platform 4 accepts a press and turns to
        // 90.
        StepOn(new Vector3(12, 0, 6));
        Assert.Equal(On, GameObject.FindWithTag("Puz0/Switch4").GetComponent<Renderer>().sharedMaterial);
        StepOff();
        StepOn(new Vector3(0, 0, -7));
        Assert.Equal(Press, Sounds.oneShots.Last());
        Engine.Run(3f);
        Assert.Equal(90, p4.platform.eulerAngles.y, 2);
        Assert.True(Control.canMove && Control.canDrag);
        AssertNoScriptErrors();
    }

    [Fact]
    public void Level9Switches()
    {
        BuildSwitchLevel();
        // Platform 1 starts at yaw 90, so the first press takes it to 180 and the next takes it
        // back to 90.
        var p1 = Platform("Puz0/Switch1", Vector3.zero, typeof(Puz0_rot_col), yaw: 90);
        var p4 = Platform("Puz0/Switch4", new Vector3(0, 0, -7), typeof(Puz0_rot_col));
        Switch("Puz0/Switch2", new Vector3(8, 0, 6));
        Switch("Puz0/Switch3", new Vector3(12, 0, 6));
        var s = Body.gameObject.AddComponent<Puz9_Switch>();
        s.publish = true;
        (s.fPointRot1, s.fPointRot2, s.rotColHelp1, s.rotColHelp2, s.control) = (p1.fPointRot, p4.fPointRot, p1.helper, p4.helper, Control.transform);
        s.cameraPoints = new[] { Make("Cam0", position: new Vector3(0, 20, 0)).transform, Make("Cam1", position: new Vector3(10, 20, 0)).transform };
        s.blocks1 = new[] { MakeBlock("Late1", new Vector3(14, 0, 8)).transform };
        s.blocksPoints1 = new[] { Make("LatePoint1", position: new Vector3(14, 0, 4)).transform };
        Engine.Step();

        StepOn(Vector3.zero);
        // Here control is taken away by deactivating the control's object, which is off at 0.6 s
        // and back on by 3.1 s.
        Engine.Run(0.6f);
        Assert.False(Control.gameObject.activeSelf);
        Engine.Run(2.5f);
        Assert.Equal(180, p1.platform.eulerAngles.y, 2);
        Assert.True(Control.gameObject.activeSelf);
        StepOff();
        StepOn(Vector3.zero);
        Engine.Run(3.1f);
        Assert.Equal(90, p1.platform.eulerAngles.y, 2);
        StepOff();
        // Leaving switch 4 lets go of the player before its plate rises.
        StepOn(new Vector3(0, 0, -7));
        Engine.Run(3.1f);
        StepOff();
        // After the platform's ride, 0.6 s off the plate leaves the player with no parent, at
        // height 0.5.
        Engine.Run(0.6f);
        Assert.Null(Player.parent);
        Assert.Equal(0.5f, Player.position.y, 3);

        // Switch 2 moves the camera to Cam1 and sets Late1 on its point within 9.6 s.
        StepOn(new Vector3(8, 0, 6));
        Engine.Run(9.6f);
        Assert.Equal(new Vector3(10, 20, 0), Cam.transform.position);
        Assert.Equal(s.blocksPoints1[0].position, s.blocks1[0].position);
        AssertNoScriptErrors();
    }
}
