/*
 * LevelTest gives level tests one LevelScene built by BuildLevel, copying its camera, control,
 * player, audio, buttons and clips into protected fields. It adds thin wrappers over LevelScene's
 * input and block helpers. MakeBlock, OnScreen and DragBlock read Level, so BuildLevel must run
 * before any of them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Tests on the level scene that the example host builds (example/LevelScene.cs).</summary>
public abstract class LevelTest : SceneTest
{
    protected LevelScene Level;
    protected Camera Cam;
    protected BlockControl Control;
    protected Transform Player;
    protected Player Body;
    protected AudioSource Effects;
    protected GameObject Tower;
    protected Button RotateButton, UpDownButton;
    protected AudioClip Link, Unlock, No, Turn;

    protected void BuildLevel(Vector3 towerAt, Vector3 playerOffset)
    {
        Level = new LevelScene(towerAt, playerOffset);
        (Cam, Control, Player, Body, Effects, Tower) = (Level.Cam, Level.Control, Level.Player, Level.Body, Level.Effects, Level.Tower);
        (RotateButton, UpDownButton, Link, Unlock, No, Turn) = (Level.RotateButton, Level.UpDownButton, Level.Link, Level.Unlock, Level.No, Level.Turn);
    }

    protected GameObject MakeBlock(string name, Vector3 at, bool connected = false) => Level.MakeBlock(name, at, connected);
    protected Vector2 OnScreen(Vector3 world) => Level.OnScreen(world);
    protected static void Tap(Vector2 at) => LevelScene.Tap(at);
    protected static void Hold(Vector2 at) => LevelScene.Hold(at);
    protected static void Drag(Vector2 from, Vector2 to) => LevelScene.Drag(from, to);

    /// <summary>Drags a block by its front face so that its centre goes to the target.</summary>
    protected void DragBlock(GameObject block, Vector3 target)
    {
        Vector3 grab = LevelScene.Grab(block);
        // The drag begins on the grab point and moves by target minus the block's centre, so the
        // centre lands on the target. For example, a centre at (6,0,6) with target (8,0,7) moves
        // the pointer by the screen image of (2,0,1).
        Drag(OnScreen(grab), OnScreen(grab + target - block.transform.position));
        // 0.3 s of frames pass after the drop before callers check the block.
        Engine.Run(0.3f);
    }
}
