/*
 * Drives three scene components through the test engine. Each test builds objects with Make,
 * advances frames with Engine.Step or Engine.Run, and then checks the scene, animator, file and
 * time state the components leave behind. Each test ends with AssertNoScriptErrors.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EngineJobsTests : SceneTest
{
    [Fact]
    public void Launch()
    {
        // One step is enough for the landing components to switch the active scene and set a 60
        // fps target.
        Make("Landing", components: new[] { typeof(LandingScene), typeof(FPS_Mobile) });
        Engine.Step();
        Assert.Equal("_Puz_Intro", SceneManager.GetActiveScene().name);
        Assert.Equal(60, Application.targetFrameRate);
        AssertNoScriptErrors();
    }

    [Fact]
    public void MainMenuButton()
    {
        var shapes = new GameObject[5];
        for (int i = 0; i < 5; i++) shapes[i] = Make("Shape" + i, components: typeof(RageSpline));
        var menu = Make("MainM", components: typeof(Animator)).AddComponent<UI_MainM>();
        menu.mainMenuAnim = menu.GetComponent<Animator>();
        (menu.rageMT, menu.rageML, menu.rageMR, menu.rageMB, menu.rageMBG) = (shapes[0], shapes[1], shapes[2], shapes[3], shapes[4]);
        Engine.Step();

        menu.BeginMainM();
        Engine.Step();
        Assert.True(menu.mainMenuAnim.GetCurrentAnimatorStateInfo(0).IsName("AnimIn"));
        // A second BeginMainM toggles the menu back to its out state, and neither call has
        // refreshed any of the five splines yet.
        menu.BeginMainM();
        Engine.Step();
        Assert.True(menu.mainMenuAnim.GetCurrentAnimatorStateInfo(0).IsName("AnimOut"));
        Assert.All(shapes, s => Assert.Equal(0, s.GetComponent<RageSpline>().refreshCount));

        // Firing Pressed and then running 0.05 s of frames is expected to refresh each spline
        // exactly three times and leave the menu marked as animating.
        menu.mainMenuAnim.SetTrigger("Pressed");
        Engine.Step();
        Engine.Run(0.05f);
        Assert.All(shapes, s => Assert.Equal(3, s.GetComponent<RageSpline>().refreshCount));
        Assert.True(menu.menuAnimating);
        AssertNoScriptErrors();
    }

    [Fact]
    public void Recording()
    {
        string folder = Path.Combine(Path.GetTempPath(), "puz-recording-test");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        var movie = Make("Recorder").AddComponent<ScreenshotMovie>();
        movie.folder = folder;
        movie.frameRate = 30;
        Engine.Step();
        // Three steps at frameRate 30 give three numbered shots, and the engine's deltaTime is
        // held at 1/30 s.
        Engine.Step();
        Engine.Step();
        Assert.Equal(new[] { "0001 shot.png", "0002 shot.png", "0003 shot.png" },
            Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal(1f / 30, Time.deltaTime, 5);
        byte[] png = File.ReadAllBytes(Path.Combine(folder, "0001 shot.png"));
        // PNG stores the image width big-endian in bytes 16 to 19, after the 8-byte signature and
        // the IHDR length and type, so this reads the first shot's width, expected 1280.
        Assert.Equal(1280, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
        AssertNoScriptErrors();
    }
}
