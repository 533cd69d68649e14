/*
 * Small rule checks run through the test engine: audio fades, the rotation-helper triggers, the
 * player's climb and parent handling, progress kept on finishing, slider solvability, and
 * BlockControl's step rules and snap angle. The trigger tests place unit boxes with Enter and move
 * them in or out between steps. BlockRuleTests reaches BlockControl's private CheckRulesBool
 * method and checkBool field by reflection. The progress and block tests build a LevelScene
 * through LevelTest first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests : SceneTest
{
    [Fact]
    public void AudioFadeOutStopsAndRestoresVolumeThenFadeInRisesFromAQuarter()
    {
        // Puz_menu_relic serves here only as a MonoBehaviour on which to start the fade
        // coroutines.
        var host = Make("Host", components: typeof(AudioSource)).AddComponent<Puz_menu_relic>();
        var source = host.GetComponent<AudioSource>();
        source.volume = 0.8f;
        source.Play();
        Engine.Step();
        // Halfway through a 1 s fade from 0.8, the volume is between 0.3 and 0.5 and the source is
        // still playing. Past the end, the source has stopped and its volume is back at 0.8.
        host.StartCoroutine(AudioFade.FadeOut(source, 1f));
        Engine.Run(0.5f);
        Assert.InRange(source.volume, 0.3f, 0.5f);
        Assert.True(source.isPlaying);
        Engine.Run(0.6f);
        Assert.False(source.isPlaying);
        Assert.Equal(0.8f, source.volume);

        // No step runs before the checks, so FadeIn starts playback and sets the volume near 0.25
        // before its first yield. The volume reaches 0.6 to 0.7 after 3 s and exactly 1 after 6.1
        // s in all.
        host.StartCoroutine(AudioFade.FadeIn(source, 2f));
        Assert.InRange(source.volume, 0.25f, 0.26f);
        Assert.True(source.isPlaying);
        Engine.Run(3f);
        Assert.InRange(source.volume, 0.6f, 0.7f);
        Engine.Run(3.1f);
        Assert.Equal(1f, source.volume);
        AssertNoScriptErrors();
    }
}

public class TriggerRuleTests : SceneTest
{
    /// <summary>
    /// Creates a tagged 1x1x1 box at a point, to be moved into or out of trigger helpers.
    /// </summary>
    static GameObject Enter(string name, string tag, Vector3 at)
    {
        var go = Make(name, tag, position: at);
        Box(go, Vector3.one);
        return go;
    }

    [Theory]
    [InlineData(typeof(Puz0_rot_col), "Blocks/Block_Top")]
    [InlineData(typeof(Puz6_rot_col), "Blocks/Block")]
    [InlineData(typeof(Puz7_rot_col), "Blocks/Block_Top")]
    [InlineData(typeof(Puz8_rot_col), "Blocks/Block_Top")]
    public void RotationHelpersCountTheirTagAndClearTheFlagOnAnyExit(System.Type helperType, string tag)
    {
        var helper = Make("Helper", components: helperType);
        // The trigger is 6x2x6 and centred at the origin, so boxes at x = -1, 0 and 1 all start
        // inside it.
        Box(helper, new Vector3(6, 2, 6), trigger: true);
        // dynamic lets one test read the same-named counter, rotColliding and colBlocks fields on
        // four different helper types.
        dynamic counter = helper.GetComponent(helperType);
        var a = Enter("A", tag, new Vector3(-1, 0, 0));
        Enter("B", tag, new Vector3(1, 0, 0));
        // This untagged box overlaps the trigger too, and the count of 2 shows that it is not
        // counted.
        Enter("Other", "Untagged", Vector3.zero);
        Engine.Step();
        Assert.Equal(2, (int)counter.counter);
        Assert.True((bool)counter.rotColliding);

        // At x = -10, A is outside the trigger. The count drops to 1 and the flag is cleared on
        // that exit step, then becomes true again one step later because B is still inside.
        a.transform.position = new Vector3(-10, 0, 0);
        Engine.Step();
        Assert.Equal(1, (int)counter.counter);
        Assert.Single(counter.colBlocks);
        Assert.False((bool)counter.rotColliding);
        Engine.Step();
        Assert.True((bool)counter.rotColliding);
    }

    [Fact]
    public void Level4HelperLeavesOutBlock4AndBlock6()
    {
        var helper = Make("Helper", components: typeof(Puz4_rot_col));
        Box(helper, new Vector3(6, 2, 6), trigger: true);
        var counter = helper.GetComponent<Puz4_rot_col>();
        // Block4 and Block6 carry the counted tag but are left out, so only Block1 counts.
        Enter("Block4", "Blocks/Block", new Vector3(-1, 0, 0));
        Enter("Block6", "Blocks/Block", new Vector3(0, 0, 1));
        var block1 = Enter("Block1", "Blocks/Block", new Vector3(1, 0, 0));
        Engine.Step();
        Assert.Equal(1, counter.counter);
        block1.transform.position = new Vector3(10, 0, 0);
        Engine.Step();
        Assert.Equal(0, counter.counter);
        Assert.False(counter.rotColliding);
    }

    [Fact]
    public void PlayerClimbsInClimbZonesAndKeepsTheLastBlockTopAsParent()
    {
        var control = Make("Control").AddComponent<BlockControl>();
        control.enabled = false;
        var body = Make("Body", "Player");
        Box(body, Vector3.one, trigger: true);
        body.AddComponent<Player>().control = control.transform;
        var block = Make("Block");
        var top = Enter("Top", "Blocks/Block_Top", new Vector3(0, 0, 5));
        top.transform.SetParent(block.transform);
        // The climb zone sits at x = 5 and the block top at z = 5, far enough apart that the unit
        // body touches only one of them at a time.
        var climb = Enter("Climb", "Climb", new Vector3(5, 0, 0));
        control.gameObject.SetActive(false);
        Engine.Step();
        body.transform.position = new Vector3(5, 0, 0);
        Engine.Step();
        Assert.True(control.climbing);
        body.transform.position = new Vector3(0, 0, 5);
        // Leaving the climb zone clears climbing at once. The parent is set one step after the
        // body touches the top, to the top's parent block, and it stays set after the body walks
        // off.
        Engine.Step();
        Assert.False(control.climbing);
        Assert.Null(body.GetComponent<Player>().playerParent);
        Engine.Step();
        Assert.Equal(block.transform, body.GetComponent<Player>().playerParent);
        body.transform.position = new Vector3(0, 0, -5);
        Engine.Step();
        Assert.Equal(block.transform, body.GetComponent<Player>().playerParent);
    }
}

public class ProgressRuleTests : LevelTest
{
    [Fact]
    public void FinishingAnEarlierLevelAgainLeavesProgressWhereItWas()
    {
        BuildLevel(new Vector3(-4, 0, 0), Vector3.zero);
        PlayerPrefs.SetInt("LevelComplete", 5);
        // The chest is for relic 3 while progress already stands at 5. After 17 s the text names
        // relic 3, and LevelComplete stays at 5 rather than falling back.
        var finish = Level.MakeChest(new Vector3(6, 0.5f, 0), 3);
        Engine.Step();
        Player.position = finish.transform.position;
        Engine.Run(17f);
        Assert.Equal("Relic 3 of 9 found", finish.endText.text);
        Assert.Equal(5, PlayerPrefs.GetInt("LevelComplete"));
    }
}

public class SliderRuleTests : SceneTest
{
    [Fact]
    public void SolvableOrdersHaveAnEvenCountOfInversionsNotCountingTheBlankPlusItsRowsFromHomeOnAnEvenWidth()
    {
        var slider = Make("Slider").AddComponent<SliderControl>();
        Assert.True(slider.isSolvable(new List<int> { 1, 2, 3, 4 }));
        // Ignoring the blank (the highest number): {2,1,3,4} has one inversion with the blank on
        // the last row, so the total is odd and the order is unsolvable. {1,2,4,3} has no
        // inversions, so it is solvable.
        Assert.False(slider.isSolvable(new List<int> { 2, 1, 3, 4 }));
        Assert.True(slider.isSolvable(new List<int> { 1, 2, 4, 3 }));
        // An even width counts the rows between the blank and the last row too.
        Assert.False(slider.isSolvable(new List<int> { 4, 1, 2, 3 }));
        // {1,4,3,2}: 3 before 2 is one inversion, and the blank sits one row above the last, so 1
        // + 1 = 2 is even and the order is solvable. Width 3 ignores rows, so {2,3,1,...} with two
        // inversions passes, and swapping 8 and 7 (one inversion) fails.
        Assert.True(slider.isSolvable(new List<int> { 1, 4, 3, 2 }));
        Assert.True(slider.isSolvable(new List<int> { 2, 3, 1, 4, 5, 6, 7, 8, 9 }));
        Assert.False(slider.isSolvable(new List<int> { 1, 2, 3, 4, 5, 6, 8, 7, 9 }));
    }
}

public class BlockRuleTests : LevelTest
{
    bool Step(Vector3 from, Vector3 to, bool sameBlock = true)
    {
        // Point nests a PathPoint-tagged point under a Path child of a new object named by block.
        // Passing a different name therefore puts the two points under different objects.
        Transform Point(Vector3 at, string block) => Make("Point", "PathPoint", Make("Path", parent: Make(block).transform).transform, at).transform;
        var rule = typeof(BlockControl).GetMethod("CheckRulesBool", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var point = Point(to, "Block");
        // When sameBlock is true, the from point is an untagged sibling under the same Path.
        // Otherwise it gets its own object, named Other.
        rule.Invoke(Control, new object[] { point, sameBlock ? Make("Point", parent: point.parent, position: from).transform : Point(from, "Other") });
        // CheckRulesBool leaves its verdict in the private checkBool field, which is read back
        // here.
        return (bool)typeof(BlockControl).GetField("checkBool", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Control);
    }

    [Fact]
    public void StepsFailWhenTooHighClimbingWithARunTooLongOrOntoAnotherBlockBeyond161()
    {
        BuildLevel(new Vector3(-10, 0, 0), Vector3.zero);
        Engine.Step();
        var from = new Vector3(5, 0, 5);
        Assert.True(Step(from, from + new Vector3(1, 0, 0)));
        // Cases from (5,0,5): a rise of 0.6 fails, 0.3 up combined with 0.3 across on either axis
        // fails, a 0.3 rise alone passes, and a 0.6 diagonal and a 1.2 run both fail, while a run
        // of 1 passes.
        Assert.False(Step(from, from + new Vector3(0, 0.6f, 0)));
        Assert.False(Step(from, from + new Vector3(0.3f, 0.3f, 0)));
        Assert.False(Step(from, from + new Vector3(0, 0.3f, 0.3f)));
        Assert.True(Step(from, from + new Vector3(0, 0.3f, 0)));
        Assert.False(Step(from, from + new Vector3(0.6f, 0, 0.6f)));
        Assert.False(Step(from, from + new Vector3(1.2f, 0, 0)));
        // With maxPtDist set to 2, a run of 1.7 passes on the same block. Between different
        // blocks, 1.7 fails and 1.5 passes.
        Control.maxPtDist = 2;
        Assert.True(Step(from, from + new Vector3(1.7f, 0, 0)));
        Assert.False(Step(from, from + new Vector3(1.7f, 0, 0), sameBlock: false));
        Assert.True(Step(from, from + new Vector3(1.5f, 0, 0), sameBlock: false));
    }

    [Fact]
    public void ABlockSnapsOnlyWhenItsYawIsAWholeMultipleOfModuloRot()
    {
        BuildLevel(Vector3.zero, new Vector3(-0.5f, 0, 0));
        var block = MakeBlock("Turned", new Vector3(6, 0, 6));
        block.transform.eulerAngles = new Vector3(0, 270, 0);
        // A yaw of 270 is not a multiple of 120, so the first drag leaves the block loose. With
        // moduloRot at 90 it is a multiple, and the block snaps to (1,0,1) rather than staying at
        // the drag target.
        Control.moduloRot = 120;
        Engine.Step();
        DragBlock(block, new Vector3(2.5f, 0, 1));
        Assert.False(block.GetComponent<BlockStatus>().isConnected);
        Control.moduloRot = 90;
        DragBlock(block, new Vector3(3, 0, 3));
        Assert.True(block.GetComponent<BlockStatus>().isConnected);
        Assert.True(new Vector3(1, 0, 1) == block.transform.position);
    }
}
