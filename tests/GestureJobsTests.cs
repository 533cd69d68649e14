/*
 * Plays touch gestures through the simulated Input and the IT_Gesture component against a
 * level-select menu, a 2x2 sliding puzzle, a sliding block and a rotating dial. Basics sets up the
 * camera, gesture component and event system every test here needs, and it stores the camera in
 * Cam. OnScreen uses Cam to turn world points into the screen points that Tap and Swipe press. Tap
 * and Swipe both end with a release followed by one more step, so the next gesture starts from no
 * touch.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Touches played through Input and the gesture component, as a player plays them.</summary>
public class GestureJobsTests : SceneTest
{
    /// <summary>
    /// Set by Basics, so OnScreen can only be used after Basics has run.
    /// </summary>
    Camera Cam;

    void Basics(Vector3 cameraAt, Quaternion cameraRotation)
    {
        Cam = Make("Main Camera", "MainCamera", position: cameraAt).AddComponent<Camera>();
        Cam.transform.rotation = cameraRotation;
        Cam.orthographicSize = 10;
        Make("Gestures", components: typeof(IT_Gesture));
        Make("EventSystem", components: typeof(EventSystem));
    }

    /// <summary>
    /// The implicit Vector3-to-Vector2 conversion drops the screen depth.
    /// </summary>
    Vector2 OnScreen(Vector3 world) => Cam.WorldToScreenPoint(world);

    static void Tap(Vector2 at)
    {
        // Press and release fall in separate frames, so the gesture component sees a touch down
        // and then a touch up.
        Input.Press(at);
        Engine.Step();
        Input.Release();
        Engine.Step();
    }

    static void Swipe(Vector2 from, Vector2 to)
    {
        Input.Press(from);
        // The finger is held for 0.1 s and then jumps to the end point in a single move before
        // lifting.
        Engine.Run(0.1f);
        Input.Move(to);
        Engine.Step();
        Input.Release();
        Engine.Step();
    }

    Puz_Intro_menu BuildLevelSelect()
    {
        // Quaternion.Euler(90, 0, 0) turns the camera's forward from +z to -y, so the camera looks
        // straight down and world x and z map onto the screen.
        Basics(new Vector3(0, 20, 0), Quaternion.Euler(90, 0, 0));
        // Two AudioSources are added, and the test later takes the second one as the effects
        // source.
        var menu = Make("Menu", components: new[] { typeof(AudioSource), typeof(AudioSource) }).AddComponent<Puz_Intro_menu>();
        (menu.cameraMain, menu.publish, menu.rageGroup) = (Cam.transform, true, Make("RageGroup").transform);
        // Four camera stops sit 4 units apart along x, at the camera's height of 20.
        menu.cameraPoints = Enumerable.Range(0, 4).Select(i => Make("CamPoint" + i, position: new Vector3(i * 4, 20, 0)).transform).ToArray();
        (menu.textLevelName, menu.fadeBG) = (Make("LevelName").AddComponent<Text>(), Make("Fade").AddComponent<Image>());
        (menu.mat1, menu.mat2) = (new Material("locked"), new Material("open"));
        (menu.aBackgroundMusic1, menu.aEffect1, menu.aEffect2) = (new AudioClip("menu"), new AudioClip("go"), new AudioClip("refuse"));
        // Nine tagged relics are laid out along x from -4 (i = 0) to 12 (i = 8), with relic_no
        // running from 1 to 9.
        for (int i = 0; i < 9; i++)
        {
            menu.blocks[i] = Make("Block" + i).transform;
            var relic = Make("Relic" + (i + 1), "Puz0/Relic", position: new Vector3(i * 2 - 4, 0, 4), components: typeof(Renderer));
            Box(relic, Vector3.one);
            relic.AddComponent<Puz_menu_relic>().relic_no = i + 1;
            menu.relics[i] = relic.transform;
        }
        Engine.Step();
        return menu;
    }

    [Fact]
    public void LevelSelect()
    {
        // FirstLoadStat is static, so it is reset here to keep a value left by an earlier test
        // from carrying over.
        Puz_Intro_menu.FirstLoadStat = 0;
        var menu = BuildLevelSelect();
        var effects = menu.GetComponents<AudioSource>()[1];
        // With LevelComplete at 1, only the first relic gets the open material and the other eight
        // keep the locked one.
        Assert.Equal(1, PlayerPrefs.GetInt("LevelComplete"));
        Assert.Equal(menu.mat2, menu.relics[0].GetComponent<Renderer>().material);
        Assert.All(menu.relics.Skip(1), r => Assert.Equal(menu.mat1, r.GetComponent<Renderer>().material));
        Engine.Run(10.1f);
        Assert.True(menu.cameraPoints[1].position == Cam.transform.position);

        // A swipe up and to the right sets cameraIndex to 1. The three downward swipes that follow
        // leave it at 3, the last of the four points, so at least one of them cannot advance it.
        Swipe(new Vector2(400, 300), new Vector2(500, 400));
        Assert.Equal(1, menu.cameraIndex);
        for (int i = 0; i < 3; i++) Swipe(new Vector2(600, 500), new Vector2(600, 300));
        Assert.Equal(3, menu.cameraIndex);
        Engine.Run(5.1f);
        Assert.True(menu.cameraPoints[3].position == Cam.transform.position);

        // Tapping relic 1 shows PART 1 at full alpha and starts turning the relic towards 180
        // degrees of yaw. Tapping relic 2 then completes that turn and dims the text to 0.15,
        // because relic 2 is still locked.
        Tap(OnScreen(menu.relics[0].position));
        Engine.Run(2.5f);
        Assert.Equal("PART 1", menu.textLevelName.text);
        Assert.Equal(1, menu.textLevelName.canvasRenderer.GetAlpha());
        Assert.InRange(menu.relics[0].eulerAngles.y, 150, 200);
        Tap(OnScreen(menu.relics[1].position));
        Engine.Run(2.5f);
        Assert.Equal(180, menu.relics[0].eulerAngles.y, 1);
        Assert.Equal("PART 2", menu.textLevelName.text);
        Assert.Equal(0.15f, menu.textLevelName.canvasRenderer.GetAlpha());

        // With locked relic 2 selected, LoadLevel plays the refuse clip and the active scene name
        // stays null. After relic 1 is selected again, LoadLevel loads Puz1.
        menu.LoadLevel();
        Engine.Run(5.1f);
        Assert.Equal(menu.aEffect2, effects.oneShots.Last());
        Assert.Null(SceneManager.GetActiveScene().name);
        Tap(OnScreen(menu.relics[0].position));
        menu.LoadLevel();
        Engine.Run(5.1f);
        Assert.Equal("Puz1", SceneManager.GetActiveScene().name);
        Assert.Equal(0, PaperPlaneTools.RateBox.Instance.ShownCount);

        // Raising LevelComplete to 6 opens relics 1 to 6 (indices 0 to 5). A fresh menu then shows
        // the RateBox once after 11 s.
        PlayerPrefs.SetInt("LevelComplete", 6);
        menu = BuildLevelSelect();
        Assert.Equal(menu.mat2, menu.relics[5].GetComponent<Renderer>().material);
        Assert.Equal(menu.mat1, menu.relics[6].GetComponent<Renderer>().material);
        Engine.Run(11f);
        Assert.Equal(1, PaperPlaneTools.RateBox.Instance.ShownCount);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SliderPuzzle()
    {
        // The camera sits 20 units back on z, looking along +z at slots that lie in the xy plane.
        Basics(new Vector3(0, 0, -20), Quaternion.identity);
        var slider = Make("Slider").AddComponent<SliderControl>();
        slider.minDist2Spare = 1.1f;
        // The slots are in row-major order on a 2x2 board: top left, top right, bottom left,
        // bottom right.
        var slots = new[] { new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(0, 0, 0), new Vector3(1, 0, 0) };
        for (int i = 0; i < 4; i++)
        {
            var slot = Make("Slot" + (i + 1), position: slots[i]).AddComponent<SliderStatus>();
            slot.sliderIndex = i + 1;
            slider.sliderPoints.Add(slot.transform);
            slider.arr.Add(i + 1);
            // Slot 4 gets no tile: the value 4 in arr stands for the blank, as the check below
            // skips it.
            if (i == 3) continue;
            // Tiles start off the board, and the first step is expected to place them on the slots
            // in the order arr gives.
            var tile = Make("Tile" + (i + 1), "Blocks/Slider", position: new Vector3(5, 5, 0));
            Box(tile, Vector3.one * 0.9f);
            tile.AddComponent<SliderStatus>().sliderIndex = i + 1;
            slider.sliderBlocks.Add(tile.transform);
        }
        var tiles = slider.sliderBlocks.ToList();
        Engine.Step();
        Assert.True(slider.isSolvable(slider.arr));
        for (int i = 0; i < 4; i++)
            if (slider.arr[i] != 4) Assert.True(slots[i] == tiles[slider.arr[i] - 1].position);

        // The blank walks round the square; each tap slides the tile before it in the cycle into it.
        int[] cycle = { 0, 1, 3, 2 };
        int moves = 0;
        // The loop stops once the puzzle is solved, or after 12 moves at most.
        while (!slider.sliderSolved && moves++ < 12)
        {
            int blank = System.Array.FindIndex(slots, s => s == slider.spareBlock.position);
            // This takes the slot one place before the blank in the cycle. For example, with the
            // blank at slot 1, IndexOf gives 1, (1 + 3) % 4 is 0, and cycle[0] is slot 0, the
            // top-left tile.
            int from = cycle[(System.Array.IndexOf(cycle, blank) + 3) % 4];
            Tap(OnScreen(slots[from]));
            Engine.Run(0.6f);
            // Single fails unless exactly one tile now sits on the old blank slot.
            Assert.True(slots[blank] == tiles.Single(t => t.position == slots[blank]).position);
        }
        Assert.True(slider.sliderSolved);
        // Solved means that tile i sits on slot i for all three tiles.
        Assert.All(Enumerable.Range(0, 3), i => Assert.True(slots[i] == tiles[i].position));
        AssertNoScriptErrors();
    }

    [Fact]
    public void SlidingBlocks()
    {
        Basics(new Vector3(0, 20, 0), Quaternion.Euler(90, 0, 0));
        Make("Slides", components: typeof(BlockSlide));
        var block = Make("SlideBlock", "Puz0/BlockSlide", components: typeof(Rigidbody));
        // The block starts kinematic, and the test expects it to be kinematic again once it has
        // stopped.
        block.GetComponent<Rigidbody>().isKinematic = true;
        Box(block, Vector3.one);
        block.AddComponent<BlockSlideHit>();
        // The stopper is a unit box centred at x = 3, so its near face is at 2.5. A unit block
        // stopping against it has its centre near x = 2, which is the range the test checks.
        Box(Make("Stopper", "Puz0/BlockSlide", position: new Vector3(3, 0, 0)), Vector3.one);
        Engine.Step();

        Vector2 at = OnScreen(block.transform.position);
        // The diagonal swipe of 60 by 60 pixels starts on the block's screen point, and the block
        // is expected to move along x only, with z staying 0.
        Swipe(at, at + new Vector2(60, 60));
        Engine.Run(0.5f);
        Assert.InRange(block.transform.position.x, 0.5f, 1.5f);
        Engine.Run(3f);
        var body = block.GetComponent<Rigidbody>();
        Assert.True(body.isKinematic);
        Assert.InRange(block.transform.position.x, 2f, 2.1f);
        Assert.Equal(0, block.transform.position.z);
        AssertNoScriptErrors();
    }

    [Fact]
    public void Dials()
    {
        Basics(new Vector3(0, 20, 0), Quaternion.Euler(90, 0, 0));
        var control = Make("BlockControl").AddComponent<BlockControl>();
        control.gameObject.SetActive(false);
        var block = Make("Loose", "Blocks/Block", position: new Vector3(-6, 0, 0), components: new[] { typeof(Rigidbody), typeof(BlockStatus) });
        block.GetComponent<BlockStatus>().blockManager = control.gameObject;
        Make("CoreBlockPos", "Puz0/CoreBlockPos");
        control.block2Rotate = block.transform;
        var dialObj = Make("Dial", "UI_Zoom", position: new Vector3(4, 0, 0));
        Box(dialObj, new Vector3(4, 1, 4));
        var dial = dialObj.AddComponent<UI_Dial_World>();
        (dial.dragObj1, dial.blockManager, dial.rotateControl) = (dialObj.transform, control.gameObject, dialObj);
        var zoom = Make("Zoom").AddComponent<UI_Zoom>();
        zoom.dragObj1 = Make("Wheel", position: new Vector3(4, 0, 0)).transform;
        Engine.Step();

        Vector2 centre = OnScreen(dialObj.transform.position);
        // The press starts 60 px right of the dial centre, and the moves then follow a circle of
        // that radius in 5-degree steps up to 100. The block's yaw follows to 100, the dial reads
        // 260 (that is, 360 - 100) and the wheel reads 100 about z.
        Input.Press(centre + new Vector2(60, 0));
        Engine.Step();
        for (int deg = 5; deg <= 100; deg += 5)
        {
            float r = deg * Mathf.Deg2Rad;
            Input.Move(centre + new Vector2(Mathf.Cos(r), Mathf.Sin(r)) * 60);
            Engine.Step();
        }
        Assert.Equal(100, block.transform.eulerAngles.y, 1);
        Assert.Equal(260, dialObj.transform.eulerAngles.y, 1);
        Assert.Equal(100, zoom.dragObj1.eulerAngles.z, 1);
        // After release the dial keeps rotating, and within 1.6 s the block settles from 100 to 90
        // degrees.
        Input.Release();
        Engine.Step();
        Assert.True(dial.rotating);
        Engine.Run(1.6f);
        Assert.Equal(90, block.transform.eulerAngles.y, 2);
        Assert.False(dial.rotating);

        // A drag that starts off the zoom object leaves it as it is.
        LevelScene.Drag(centre + new Vector2(300, 0), centre + new Vector2(300, 200));
        Assert.Equal(100, zoom.dragObj1.eulerAngles.z, 1);
        AssertNoScriptErrors();
    }
}
