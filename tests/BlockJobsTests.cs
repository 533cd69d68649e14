/*
 * Drives block play through the engine simulation and checks what the player sees and hears. Each
 * test builds the same level with BuildLevel, adds blocks with MakeBlock, and steps frames with
 * Engine.Step or Engine.Run. It acts only through the input helpers (DragBlock, Tap, Hold,
 * OnScreen) and the buttons' onClick. It then checks positions, the BlockStatus flags, the sounds
 * recorded in Effects.oneShots and which buttons are shown. Every test ends with
 * AssertNoScriptErrors, so an exception caught anywhere during the run fails it even if every
 * other assert held.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Block play: touches through Input and the gesture component, the buttons through their onClick.</summary>
public class BlockJobsTests : LevelTest
{
    static BlockStatus Status(GameObject block) => block.GetComponent<BlockStatus>();

    [Fact]
    public void BuildAPath()
    {
        BuildLevel(Vector3.zero, new Vector3(-0.5f, 0, 0));
        var first = MakeBlock("First", new Vector3(6, 0, 0));
        var second = MakeBlock("Second", new Vector3(10, 0, -3));
        // One frame lets the new blocks take a first update before any touch reaches them.
        Engine.Step();

        DragBlock(first, new Vector3(2, 0, 0));
        // The drop spot is exactly where the block ends, and Single() also proves that exactly one
        // sound, the Link, has played so far.
        Assert.True(new Vector3(2, 0, 0) == first.transform.position);
        Assert.Equal(Link, Effects.oneShots.Single());
        Assert.True(Status(first).isLocked && Status(first).isConnected && Status(first).lastConnected);
        Assert.True(first.GetComponent<Rigidbody>().isKinematic);
        Assert.False(first.GetComponent<Collider>().enabled);
        Assert.False(RotateButton.gameObject.activeSelf);
        // The snap lands it farther than dist2Snap from its socket's start point, so it lets go of that socket at once.
        Assert.False(Status(first).check);
        Assert.Null(first.transform.parent);

        // The snapped block's own fPoints are sockets now.
        DragBlock(second, new Vector3(4, 0, 0));
        Assert.True(new Vector3(4, 0, 0) == second.transform.position);
        Assert.True(Status(second).isConnected);
        Assert.Equal(new[] { Link, Link }, Effects.oneShots);
        // Two snapped blocks leave six movable points in Control.
        Assert.Equal(6, Control.movablePoints.Count);

        // A tower path block (layer 9) lands beside the tower, its fPointB on the tower's fPointA.
        var towerPath = MakeBlock("TowerPath", new Vector3(-4, 0, -3));
        towerPath.layer = 9;
        // The layer is set after MakeBlock, so a frame runs before the drag, with the block
        // already on layer 9.
        Engine.Step();
        DragBlock(towerPath, new Vector3(-2.3f, 0, 0.2f));
        // Dropped 0.3 off in x and 0.2 off in z, the block still lands exactly on (-2, 0, 0), so
        // the snap sets the position outright.
        Assert.True(new Vector3(-2, 0, 0) == towerPath.transform.position);
        Assert.True(Status(towerPath).isConnected);
        AssertNoScriptErrors();
    }

    [Fact]
    public void WalkThePath()
    {
        BuildLevel(Vector3.zero, new Vector3(-0.5f, 0, 0));
        var block = MakeBlock("Bridge", new Vector3(2, 0, 0), connected: true);
        var across = MakeBlock("Across", new Vector3(8, 0, 0), connected: true);
        var qc = Make("QC").AddComponent<Puz_QC>();
        qc.noListPaths = Make("QCText").AddComponent<UnityEngine.UI.Text>();
        qc.control = Control.transform;
        // Puz_QC shows Control.noListPaths in its Text through the noListPathsUI event, which the
        // asserts below read.
        Control.noListPathsUI.AddListener(qc.updateText);
        Engine.Run(0.1f);

        var route = new List<Vector3>();
        Input.Press(OnScreen(new Vector3(2.8f, 0.55f, 0)));
        Engine.Step();
        Input.Release();
        for (int i = 0; i < 120; i++)
        {
            Engine.Step();
            // Only changed positions are kept, so the list is the route the player took, one entry
            // per move; route[^1] is the last one.
            if (route.Count == 0 || route[^1] != Player.position) route.Add(Player.position);
        }
        Vector3[] points = { new Vector3(0.5f, 0.5f, 0), new Vector3(1.5f, 0.5f, 0), new Vector3(2.5f, 0.5f, 0) };
        var visits = points.Select(p => route.FindIndex(r => r == p)).ToArray();
        // FindIndex gives -1 for a point the player never stood on, so v >= 0 proves each of the
        // three was visited.
        Assert.All(visits, v => Assert.True(v >= 0));
        // The indices must already be ascending, so the points were reached in path order: visits
        // 3, 10, 17 pass, while 10, 3, 17 fail.
        Assert.Equal(visits.OrderBy(v => v), visits);
        Assert.True(points[2] == Player.position);
        Assert.False(Control.isMoving);
        Assert.True(Player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle1"));
        Assert.Equal(Control.noListPaths.ToString(), qc.noListPaths.text);
        Assert.NotEqual("0", qc.noListPaths.text);

        // Tapping the far Across block after arriving leaves the player on the third point and not
        // moving.
        Tap(OnScreen(new Vector3(8, 0.55f, 0)));
        Engine.Run(2f);
        Assert.True(points[2] == Player.position);
        Assert.False(Control.isMoving);

        // With no first step from where he stands, the player stays put.
        Player.position = new Vector3(5, 0.5f, 0);
        Tap(OnScreen(new Vector3(8, 0.55f, 0)));
        Engine.Run(1f);
        Assert.True(new Vector3(5, 0.5f, 0) == Player.position);
        Assert.False(Control.isMoving);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TurnAndRaiseALooseBlock()
    {
        BuildLevel(Vector3.zero, new Vector3(-0.5f, 0, 0));
        var loose = MakeBlock("Loose", new Vector3(5, 0, -3));
        var arrow = RotateButton.GetComponent<UI_Block_r>();
        (arrow.fillColor, arrow.fillColorCol) = (Color.white, Color.red);
        Engine.Step();

        Tap(OnScreen(loose.transform.position + new Vector3(0, 0.55f, 0)));
        Assert.True(RotateButton.gameObject.activeSelf && UpDownButton.gameObject.activeSelf);
        Vector2 above = OnScreen(loose.transform.position + new Vector3(0, 1, 0));
        // The two buttons sit 1280 / 25 = 51.2 pixels left and right of the screen point one unit
        // above the block.
        Assert.True(new Vector3(above.x - 1280 / 25f, above.y, 0) == RotateButton.transform.position);
        Assert.True(new Vector3(above.x + 1280 / 25f, above.y, 0) == UpDownButton.transform.position);
        Assert.Equal(Color.white, arrow.rageBlock_r2.GetComponent<RageSpline>().fillColor1);

        RotateButton.onClick.Invoke();
        // 0.6 seconds lets each turn or lift finish before the asserts read the block.
        Engine.Run(0.6f);
        Assert.Equal(90, loose.transform.eulerAngles.y, 2);
        Assert.Equal(Turn, Effects.oneShots.Last());
        UpDownButton.onClick.Invoke();
        Engine.Run(0.6f);
        Assert.Equal(1, loose.transform.position.y, 4);
        Assert.True(Status(loose).blockIsUp);
        // A second press lowers the block back to 0, so the button toggles between up and down.
        UpDownButton.onClick.Invoke();
        Engine.Run(0.6f);
        Assert.Equal(0, loose.transform.position.y, 4);

        Status(loose).rot_colliding = true;
        Tap(OnScreen(loose.transform.position + new Vector3(0, 0.55f, 0)));
        Assert.Equal(Color.red, arrow.rageBlock_r2.GetComponent<RageSpline>().fillColor1);
        RotateButton.onClick.Invoke();
        Engine.Run(0.6f);
        // Still 90, not 180: with rot_colliding set, the arrow turns red and the turn does not
        // happen, though the click reaches the button.
        Assert.Equal(90, loose.transform.eulerAngles.y, 2);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ReleaseABlock()
    {
        BuildLevel(Vector3.zero, new Vector3(-0.5f, 0, 0));
        var blocks = new[] { MakeBlock("B", new Vector3(6, 0, -4)), MakeBlock("D", new Vector3(10, 0, -4)), MakeBlock("E", new Vector3(4, 0, -4)) };
        int released = 0;
        Control.blockDisconnectEvent.AddListener(() => released++);
        Engine.Step();
        // Drops at x = 2, 4 and 6 on z = 0 chain the three blocks out from the tower in order.
        for (int i = 0; i < 3; i++) DragBlock(blocks[i], new Vector3(2 + 2 * i, 0, 0));
        Assert.All(blocks, b => Assert.True(Status(b).isConnected));
        var (middle, last) = (blocks[1], blocks[2]);
        // Only the block snapped last, E, is lastConnected.
        Assert.False(Status(blocks[0]).lastConnected || Status(middle).lastConnected);

        // The first block sits on the tower, with the others linked beyond it.
        Hold(OnScreen(blocks[0].transform.position + new Vector3(0, 0.55f, 0)));
        Assert.Equal(No, Effects.oneShots.Last());
        Hold(OnScreen(middle.transform.position + new Vector3(0, 0.55f, 0)));
        Assert.Equal(No, Effects.oneShots.Last());
        // Holding a block with others linked beyond it, or the tower itself, only plays No and
        // releases nothing.
        Hold(OnScreen(Tower.transform.position + new Vector3(0, 0.55f, 0)));
        Assert.Equal(No, Effects.oneShots.Last());
        Assert.True(Status(middle).isConnected);

        Hold(OnScreen(last.transform.position + new Vector3(0, 0.55f, 0)));
        // Holding the last block unlinks it: Unlock plays, blockDisconnectEvent fires once, its
        // flags clear, its collider is back on, and D becomes the last block.
        Assert.Equal(Unlock, Effects.oneShots.Last());
        Assert.Equal(1, released);
        Assert.False(Status(last).isConnected || Status(last).isLocked || Status(last).lastConnected);
        Assert.True(last.GetComponent<Collider>().enabled);
        Assert.True(Status(middle).lastConnected);

        // E came straight in from in front of D, so it snapped still holding its socket; released, it links again.
        DragBlock(last, new Vector3(6, 0, -4));
        // Two drags: first back out to z = -4, then straight in along z to the same x.
        DragBlock(last, new Vector3(6, 0, 0));
        Assert.True(Status(last).isConnected);
        Assert.Equal(Link, Effects.oneShots.Last());
        AssertNoScriptErrors();
    }
}
