/*
 * Covers the menu and screen scripts: publisher splash, title intro, secondary menu, pause menu,
 * level-finish chest, game finale and a gradient text effect. Each test fills the fields a script
 * reads, then steps time. It checks alpha, positions, one-shot sounds, PlayerPrefs, analytics
 * events, reported achievements and the active scene at chosen moments. Ui makes a named object
 * with one component, and Click sends a pointer click straight to a button. BuildPauseMenu is
 * shared and is called twice in PauseMenu.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class UiJobsTests : LevelTest
{
    static T Ui<T>(string name, Transform parent = null) where T : Component => Make(name, parent: parent).AddComponent<T>();

    /// <summary>
    /// Calling OnPointerClick directly makes the button's onClick listeners run without any input
    /// module.
    /// </summary>
    static void Click(Button button) => button.OnPointerClick(new PointerEventData(EventSystem.current));

    [Fact]
    public void PublisherSplash()
    {
        var splash = Make("Splash").AddComponent<Puz0_StartPuz>();
        (splash.forPublish, splash.msg, splash.startGroup) = (true, "A game by us", Make("StartGroup"));
        (splash.fadeInBG, splash.textIntro, splash.logoGroupHide) = (Ui<Image>("FadeIn"), Ui<Text>("Intro"), Ui<Image>("Hide"));
        splash.logoGroup = Make("LogoGroup");
        // The places array keeps the six set positions so the logos can be checked after they fly
        // back.
        var places = new Vector3[6];
        for (int i = 0; i < 6; i++)
        {
            places[i] = new Vector3(i, 1, 0);
            splash.logo[i] = Make("Logo" + i, parent: splash.logoGroup.transform, position: places[i]).transform;
        }
        Engine.Step();
        Assert.True(splash.logoGroup.activeSelf);
        // After one step logo 0 has been moved from (0, 1, 0) to (0, -9, 10), and it is back in
        // place by 4.5 s.
        Assert.True(new Vector3(0, -9, 10) == splash.logo[0].position);
        Assert.Equal("A game by us", splash.textIntro.text);
        Assert.Equal(0, splash.textIntro.canvasRenderer.GetAlpha());

        Engine.Run(4.5f);
        Assert.All(Enumerable.Range(0, 6), i => Assert.True(places[i] == splash.logo[i].position));
        // At 4.5 s the intro text is partway through its fade. By 6.6 s it is at 0 and the logo
        // group is hidden, and by 9.7 s the background has faded out too.
        Assert.InRange(splash.textIntro.canvasRenderer.GetAlpha(), 0.5f, 0.7f);
        Assert.Equal(1, splash.fadeInBG.canvasRenderer.GetAlpha());
        Engine.Run(2.1f);
        Assert.Equal(0, splash.textIntro.canvasRenderer.GetAlpha());
        Assert.False(splash.logoGroup.activeSelf);
        Engine.Run(3.1f);
        Assert.Equal(0, splash.fadeInBG.canvasRenderer.GetAlpha());
        AssertNoScriptErrors();
    }

    [Fact]
    public void TitleIntro()
    {
        var cam = Make("Main Camera", "MainCamera").AddComponent<Camera>();
        // Source 0 plays the music; source 1 collects one-shot effects.
        var intro = Make("Intro", components: new[] { typeof(AudioSource), typeof(AudioSource) }).AddComponent<Puz_Intro_Events>();
        (intro.player, intro.mainCamera, intro.ocean) = (Make("Puz", components: typeof(Animator)).transform, cam.transform, Make("Ocean"));
        (intro.Logo, intro.LogoUnderline, intro.fadeBG, intro.logoBut) = (Ui<Text>("Logo"), Ui<Text>("Underline"), Ui<Image>("Fade"), Ui<Button>("LogoButton"));
        // The button only calls EnterGame because the test adds that listener here.
        intro.logoBut.onClick.AddListener(intro.EnterGame);
        (intro.aBackgroundMusic1, intro.aEffect) = (new AudioClip("title"), new AudioClip("whoosh"));
        intro.cameraPoints = new[] { Make("Cam0", position: new Vector3(0, 30, 0)).transform, Make("Cam1", position: new Vector3(0, 10, -10)).transform };
        var blockGroup = Make("Blocks").transform;
        for (int i = 0; i < 6; i++)
        {
            intro.blocks[i] = Make("Block" + i, parent: blockGroup).transform;
            intro.blockPoints.Add(Make("Point" + i, position: new Vector3(i, 0, 0)).transform);
            // Blocks begin on their start points at y = -50, so block 3 is at (3, -50, 0) after
            // one step.
            intro.blockPointsStart.Add(Make("Start" + i, position: new Vector3(i, -50, 0)).transform);
        }
        var music = intro.GetComponents<AudioSource>()[0];
        Engine.Step();
        Assert.True(music.isPlaying);
        Assert.Equal(0, intro.Logo.canvasRenderer.GetAlpha());
        Assert.True(new Vector3(3, -50, 0) == intro.blocks[3].position);

        Engine.Run(5f);
        // A click at 5 s plays no effect. Thirteen seconds later the camera and blocks have
        // reached their end points, the ocean is hidden, music is at full volume and the button is
        // still clickable.
        Click(intro.logoBut);
        Engine.Run(13f);
        Assert.Empty(intro.GetComponents<AudioSource>()[1].oneShots);
        Assert.Equal(1, music.volume);
        Assert.True(intro.cameraPoints[1].position == cam.transform.position);
        Assert.All(Enumerable.Range(0, 6), i => Assert.True(intro.blockPoints[i].position == intro.blocks[i].position));
        Assert.False(intro.ocean.activeSelf);
        Assert.True(intro.logoBut.interactable);

        // The second click plays the whoosh once, and within 1.5 s the blocks head back down
        // between -50 and -1. By 4.6 s the group is hidden and the music is below 0.6.
        Click(intro.logoBut);
        Engine.Run(1.5f);
        Assert.Equal(intro.aEffect, intro.GetComponents<AudioSource>()[1].oneShots.Single());
        Assert.All(intro.blocks, b => Assert.InRange(b.position.y, -50, -1));
        Engine.Run(3.1f);
        Assert.False(blockGroup.gameObject.activeSelf);
        Assert.True(music.volume < 0.6f);
        // The scene is unchanged 4.6 s after the second click but is the menu by 9.8 s, so the
        // load lands between those times.
        Assert.Equal("", SceneManager.GetActiveScene().name ?? "");
        Engine.Run(5.2f);
        Assert.Equal("_Puz_Menu", SceneManager.GetActiveScene().name);
        AssertNoScriptErrors();
    }

    [Fact]
    public void MenuExtras()
    {
        var menu = Make("Menu", components: typeof(AudioSource)).AddComponent<Puz0_Menu_Secondary>();
        (menu.menuSecGroup, menu.aboutDevGroup, menu.menuClick1) = (Ui<CanvasGroup>("Extras"), Ui<CanvasGroup>("About"), new AudioClip("click"));
        Engine.Step();
        // The extras group stays hidden at 4.9 s and is fully shown by 7.1 s.
        Engine.Run(4.9f);
        Assert.False(menu.menuSecGroup.gameObject.activeSelf);
        Engine.Run(2.2f);
        Assert.Equal(1, menu.menuSecGroup.alpha);

        menu.OpenAboutDev();
        Engine.Run(1.1f);
        Assert.True(menu.aboutDevGroup.gameObject.activeSelf);
        Assert.Equal(1, menu.aboutDevGroup.alpha);
        // OpenAboutDev toggles: the first call shows the group at alpha 1, and the second hides it
        // at alpha 0.
        menu.OpenAboutDev();
        Engine.Run(1.1f);
        Assert.False(menu.aboutDevGroup.gameObject.activeSelf);
        Assert.Equal(0, menu.aboutDevGroup.alpha);

        menu.OpenAchievements();
        Engine.Run(0.9f);
        // The achievements UI opens between 0.9 and 1.1 s after the call. Three one-shots match
        // the three menu calls made above.
        Assert.Equal(0, Social.AchievementsUIShown);
        Engine.Run(0.2f);
        Assert.Equal(1, Social.AchievementsUIShown);
        Assert.Equal(3, menu.GetComponent<AudioSource>().oneShots.Count);
        AssertNoScriptErrors();
    }

    /// <summary>
    /// The chest and menu both use level 3, which drives the replayed scene name Puz3 and the
    /// level_no value in analytics.
    /// </summary>
    Puz0_Menu BuildPauseMenu()
    {
        BuildLevel(new Vector3(-4, 0, 0), Vector3.zero);
        var chest = Level.MakeChest(new Vector3(6, 0.5f, 0), 3);
        var menu = Make("PauseMenu").AddComponent<Puz0_Menu>();
        (menu.menuGroup, menu.largeBG, menu.levelNo, menu.finishGameControl) = (Ui<CanvasGroup>("MenuGroup"), Ui<Image>("LargeBG"), 3, chest.transform);
        (menu.menuClick1, menu.menuClick2, menu.menuClick3) = (new AudioClip("open"), new AudioClip("leave"), new AudioClip("snap"));
        Engine.Step();
        return menu;
    }

    [Fact]
    public void PauseMenu()
    {
        var menu = BuildPauseMenu();
        Effects.Play();
        menu.OpenMenu();
        Engine.Run(1.1f);
        Assert.Equal(1, menu.menuGroup.alpha);
        // Opening the menu sets time scale to 0 and stops the effects; the second OpenMenu
        // restores both at once, before any time runs.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Effects.isPlaying);

        string album = Path.Combine(Application.persistentDataPath, "Puz_Screenshots");
        // Existing screenshots are counted first, so the test checks for exactly one new file
        // whatever the folder already holds.
        int shots = Directory.Exists(album) ? Directory.GetFiles(album).Length : 0;
        menu.Snapshot();
        Engine.Run(0.2f);
        // The snapshot is saved within 0.2 s even while time scale is 0, and time stays paused.
        Assert.Equal(shots + 1, Directory.GetFiles(album).Length);
        Assert.Equal("levelSnapshot", Analytics.Events.Last().name);
        Assert.Equal(0, Time.timeScale);

        menu.OpenMenu();
        Assert.Equal(1, Time.timeScale);
        Assert.True(Effects.isPlaying);
        Engine.Run(1.1f);
        Assert.False(menu.menuGroup.gameObject.activeSelf);

        menu.ReplayLevel();
        Assert.Equal("levelReplay", Analytics.Events.Last().name);
        Engine.Run(3.1f);
        Assert.Equal("Puz3", SceneManager.GetActiveScene().name);

        // A second menu is built to check the main-menu path on its own.
        menu = BuildPauseMenu();
        menu.ToMainMenu();
        Assert.Equal(3, Analytics.Events.Last().data["level_no"]);
        Engine.Run(3.1f);
        Assert.Equal("_Puz_Menu", SceneManager.GetActiveScene().name);
        AssertNoScriptErrors();
    }

    [Fact]
    public void FinishALevel()
    {
        BuildLevel(new Vector3(-4, 0, 0), Vector3.zero);
        // LevelComplete is preset to 3; finishing raises it to 4, and the end text reads 3 of 9.
        PlayerPrefs.SetInt("LevelComplete", 3);
        var finish = Level.MakeChest(new Vector3(6, 0.5f, 0), 3);
        Engine.Step();
        // After the first step exactly one analytics event exists, the level start.
        Assert.Equal("levelStart", Analytics.Events.Single().name);

        Player.position = finish.transform.position;
        Engine.Step();
        // Touching the chest logs the completion on the next step and reports achievement 3 at 100
        // percent.
        Assert.Equal("levelComplete", Analytics.Events.Last().name);
        Assert.Equal(("ACHIEVEMENT_ID_3", 100.0), Social.Reported.Single());
        Engine.Step();
        // Control is disabled one step after the touch.
        Assert.False(Control.enabled);
        Engine.Run(16f);
        Assert.Equal("Relic 3 of 9 found", finish.endText.text);
        Assert.Equal(4, PlayerPrefs.GetInt("LevelComplete"));
        Assert.True(finish.Relic.gameObject.activeSelf && finish.ChestAura.isPlaying);
        Assert.Equal(6, Cam.orthographicSize);
        Engine.Run(22.1f);
        Assert.Equal("_Puz_Menu", SceneManager.GetActiveScene().name);
        AssertNoScriptErrors();
    }

    [Fact]
    public void FinishTheGame()
    {
        BuildLevel(new Vector3(-4, 0, 0), Vector3.zero);
        // LevelComplete 9 becomes 10 once the finale has run.
        PlayerPrefs.SetInt("LevelComplete", 9);
        var end = Make("Finale", position: new Vector3(6, 0.5f, 0), components: new[] { typeof(AudioSource), typeof(AudioSource) });
        Box(end, Vector3.one, trigger: true);
        var finish = end.AddComponent<Puz9_FinishGame>();
        (finish.mainCamera, finish.cameraPoint, finish.control, finish.levelNo, finish.logoFinal) = (Cam.transform, Make("CamPoint", position: new Vector3(6, 20, 2)).transform, Control.transform, 9, Make("Logo"));
        (finish.fadeInBG, finish.endTextBG, finish.endText) = (Ui<Image>("Fade"), Ui<Image>("EndBG"), Ui<Text>("EndText"));
        finish.Aura = Make("Aura").AddComponent<ParticleSystem>();
        finish.Relics = Enumerable.Range(0, 9).Select(i => Make("Relic" + i, position: new Vector3(i, 0, 5)).transform).ToArray();
        Engine.Step();
        Assert.False(finish.logoFinal.activeSelf);

        Player.position = end.transform.position;
        Engine.Step();
        // The finale reports a single achievement whose id differs in form from the chest's.
        Assert.Equal(("ANDROID_ACHIEVEMENT_ID_9", 100.0), Social.Reported.Single());
        Engine.Run(21f);
        Assert.Equal("Relic 9 of 9 found", finish.endText.text);
        Assert.Equal(10, PlayerPrefs.GetInt("LevelComplete"));
        Engine.Run(10f);
        // The closing message replaces the relic count 31 s after the touch.
        Assert.StartsWith("Well done!", finish.endText.text);
        Engine.Run(15f);
        Assert.True(finish.Aura.isPlaying);
        // By 46 s the relics are hidden, the aura plays and the final logo shows. The scene is
        // still unchanged then and becomes the intro by 67 s.
        Assert.All(finish.Relics, r => Assert.False(r.gameObject.activeSelf));
        Assert.True(finish.logoFinal.activeSelf);
        Assert.Equal("", SceneManager.GetActiveScene().name ?? "");
        Engine.Run(21f);
        Assert.Equal("_Puz_Intro", SceneManager.GetActiveScene().name);
        AssertNoScriptErrors();
    }

    [Fact]
    public void GradientText()
    {
        var text = Ui<Text>("Title");
        ((RectTransform)text.transform).sizeDelta = new Vector2(100, 40);
        var gradient = text.gameObject.AddComponent<Gradient>();
        (gradient.topColor, gradient.bottomColor) = (new Color32(255, 0, 0, 255), new Color32(0, 0, 255, 255));
        Engine.Step();
        Assert.Equal(4, text.vertices.Length);
        // Vertices above y = 0 take the top colour and those below take the bottom colour; alpha
        // is not compared.
        Assert.All(text.vertices, v => Assert.Equal(v.position.y > 0 ? (255, 0, 0) : (0, 0, 255), (v.color.r, v.color.g, v.color.b)));
        AssertNoScriptErrors();
    }
}
