using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One level scene built in code as a level holds it (the scenes themselves are Unity's and not here): a main
/// camera looking down at 45 degrees (screen x is world x), the gesture component, an EventSystem, a Canvas with
/// the rotate and up/down buttons, BlockControl with its two AudioSources, pointShadow and player (a
/// Player-tagged child carries the Player script), the CoreBlockPos marker and a tower that starts connected.
/// Blocks are 2 long on x: path points as grandchildren, fPoints as children, a Block_Top trigger on top.
/// </summary>
public class LevelScene
{
    public Camera Cam;
    public BlockControl Control;
    public Transform Player;
    public Player Body;
    public AudioSource Effects;
    public GameObject Tower;
    public Button RotateButton, UpDownButton;
    public readonly AudioClip Link = new AudioClip("link"), Unlock = new AudioClip("unlock"), No = new AudioClip("no"), Turn = new AudioClip("rotate");

    /// <summary>Makes an object with a name, tag, parent, world position and components.</summary>
    public static GameObject Make(string name, string tag = "Untagged", Transform parent = null, Vector3 position = default, params Type[] components)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent);
        go.transform.position = position;
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>A box collider of that size on the object.</summary>
    public static Collider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var c = go.AddComponent<Collider>();
        c.size = size;
        c.isTrigger = trigger;
        return c;
    }

    public LevelScene(Vector3 towerAt, Vector3 playerOffset)
    {
        Cam = Make("Main Camera", "MainCamera", position: new Vector3(0, 20, -20)).AddComponent<Camera>();
        Cam.transform.rotation = Quaternion.Euler(45, 0, 0);
        Cam.orthographicSize = 10;
        Make("Gestures", components: typeof(IT_Gesture));
        Make("EventSystem", components: typeof(EventSystem));
        Make("CoreBlockPos", "Puz0/CoreBlockPos");

        var controlGo = Make("BlockControl", components: new[] { typeof(AudioSource), typeof(AudioSource) });
        var canvas = Make("Canvas", components: typeof(Canvas));
        RotateButton = MakeButton("Rotate", canvas.transform, controlGo, true);
        UpDownButton = MakeButton("UpDown", canvas.transform, controlGo, false);

        Control = controlGo.AddComponent<BlockControl>();
        Effects = controlGo.GetComponents<AudioSource>()[1];
        Control.pointShadow = Make("PointShadow", components: typeof(RageSpline));
        Control.touchHitPos = Make("TouchHit").transform;
        Control.touchClosestPath = Make("TouchPath").transform;
        Control.blockRotateTog = (RectTransform)RotateButton.transform;
        Control.blockUpDownTog = (RectTransform)UpDownButton.transform;
        (Control.maxPtDist, Control.maxPtX, Control.maxPtZ, Control.playerSpeed) = (1.1f, 0.5f, 0.5f, 4f);
        (Control.blockUIoffset, Control.blockUIupVal) = (1f, 1f);
        (Control.blockLink, Control.blockUnlock, Control.effectNo, Control.blockRotate) = (Link, Unlock, No, Turn);
        (Control.blockUpDown, Control.effectPlayerTouch, Control.puzRun, Control.puzClimb) = (new AudioClip("updown"), new AudioClip("touch"), new AudioClip("run"), new AudioClip("climb"));
        // As the level's inspector holds them: the three events, and one empty path wrapper for the first tap to grow.
        (Control.blockDisconnectEvent, Control.noListPathsUI, Control.blockHitCircle) = (new UnityEvent(), new UnityEvent(), new UnityEvent());
        Control.listPathAll.Add(new BlockControl.listPathWrap());
        RotateButton.onClick.AddListener(Control.RotateBlock);
        UpDownButton.onClick.AddListener(Control.MoveUpDownBlock);

        Tower = MakeBlock("Tower", towerAt, connected: true);
        Tower.tag = "Tower";
        Player = Make("Puz", position: towerAt + new Vector3(0, 0.5f, 0) + playerOffset, components: typeof(Animator)).transform;
        var body = Make("Body", "Player", Player, Player.position);
        Box(body, new Vector3(0.4f, 1.2f, 0.4f), trigger: true).center = new Vector3(0, 0.3f, 0);
        Body = body.AddComponent<Player>();
        Body.control = controlGo.transform;
        Control.player = Player;
    }

    Button MakeButton(string name, Transform canvas, GameObject control, bool isRot)
    {
        var go = Make(name, parent: canvas, components: typeof(Image));
        ((RectTransform)go.transform).sizeDelta = new Vector2(60, 60);
        var ui = go.AddComponent<UI_Block_r>();
        (ui.control, ui.isRot) = (control, isRot);
        ui.rageBlock_r1 = Make(name + "Outline", parent: go.transform, components: typeof(RageSpline));
        ui.rageBlock_r2 = Make(name + "Arrow", parent: go.transform, components: typeof(RageSpline));
        return go.AddComponent<Button>();
    }

    public GameObject MakeBlock(string name, Vector3 at, bool connected = false)
    {
        var block = Make(name, "Blocks/Block", position: at, components: typeof(Rigidbody));
        block.GetComponent<Rigidbody>().isKinematic = true;
        Box(block, new Vector3(2, 1, 1));
        var status = block.AddComponent<BlockStatus>();
        status.blockManager = Control.gameObject;
        status.isConnected = status.isLocked = status.lastConnected = connected;
        Box(Make(name + "Top", "Blocks/Block_Top", block.transform, at + new Vector3(0, 0.5f, 0)), new Vector3(2, 0.1f, 1), trigger: true);
        var path = Make(name + "Path", parent: block.transform, position: at + new Vector3(0, 0.5f, 0)).transform;
        Make("Point1", "PathPoint", path, at + new Vector3(-0.5f, 0.5f, 0));
        Make("Point2", "PathPoint", path, at + new Vector3(0.5f, 0.5f, 0));
        Make("fPointA", "fPoint", block.transform, at + new Vector3(-1, 0.5f, 0));
        Make("fPointB", "fPoint", block.transform, at + new Vector3(1, 0.5f, 0));
        return block;
    }

    /// <summary>The level's end: a chest trigger holding Puz0_TreasureFinish with its music and effects sources.</summary>
    public Puz0_TreasureFinish MakeChest(Vector3 at, int levelNo)
    {
        var chest = Make("Chest", position: at, components: new[] { typeof(AudioSource), typeof(AudioSource) });
        Box(chest, new Vector3(1, 0.6f, 0.6f), trigger: true);
        var finish = chest.AddComponent<Puz0_TreasureFinish>();
        (finish.mainCamera, finish.cameraPoint, finish.control, finish.levelNo) = (Cam.transform, Make("CamPoint", position: at + new Vector3(0, 20, -18)).transform, Control.transform, levelNo);
        (finish.fadeInBG, finish.endTextBG, finish.endText) = (Make("Fade").AddComponent<Image>(), Make("EndBG").AddComponent<Image>(), Make("EndText").AddComponent<Text>());
        (finish.ChestLid, finish.Relic, finish.ChestAura) = (Make("Lid").transform, Make("Relic").transform, Make("Aura").AddComponent<ParticleSystem>());
        (finish.camOrthoStart, finish.camOrthoEnd) = (10, 6);
        (finish.aBackgroundMusic1, finish.aBackgroundMusic2, finish.aSoundWin) = (new AudioClip("music1"), new AudioClip("music2"), new AudioClip("win"));
        return finish;
    }

    public Vector2 OnScreen(Vector3 world) => Cam.WorldToScreenPoint(world);

    /// <summary>Where to press to drag a block: the middle of its front face.</summary>
    public static Vector3 Grab(GameObject block) => new Vector3(block.transform.position.x, block.transform.position.y, block.GetComponent<Collider>().bounds.min.z);

    public static void Tap(Vector2 at)
    {
        Input.Press(at);
        Engine.Step();
        Input.Release();
        Engine.Step();
    }

    public static void Hold(Vector2 at)
    {
        Input.Press(at);
        Engine.Run(1f);
        Input.Release();
        Engine.Step();
    }

    /// <summary>A slow drag: the finger moves a little each frame, then rests before it lifts.</summary>
    public static void Drag(Vector2 from, Vector2 to, int frames = 60)
    {
        Input.Press(from);
        Engine.Step();
        for (int i = 1; i <= frames; i++)
        {
            Input.Move(from + (to - from) * ((float)i / frames));
            Engine.Step();
        }
        Engine.Run(0.5f);
        Input.Release();
        Engine.Step();
    }
}
