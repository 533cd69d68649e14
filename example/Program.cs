/*
 * Builds one level with a tower, two loose blocks, a Puz_QC fed by the noListPathsUI event and a
 * chest, then prints where the tower, the blocks, the sockets of connected blocks and the chest
 * appear on screen. It then reads commands until quit or end of input. Each command becomes
 * pointer presses, drags or button clicks, followed by extra frames. After each one it reports
 * either a scene change or the new sounds, the player's position and any change in the socket
 * list.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's start here: a console host that builds one level scene, runs the frame loop and feeds it
/// touches typed one a line (screen pixels, origin bottom left, 1280 x 720).
/// </summary>
public static class Program
{
    const string Usage = "usage: tap x y | hold x y | drag x1 y1 x2 y2 | rotate | updown | wait seconds | quit";

    public static void Main()
    {
        Engine.Reset();
        var level = new LevelScene(new Vector3(-6, 0, 0), new Vector3(-0.5f, 0, 0));
        var blocks = new[] { level.MakeBlock("Block1", new Vector3(-1, 0, -4)), level.MakeBlock("Block2", new Vector3(3, 0, -4)) };
        var qc = LevelScene.Make("PathCount").AddComponent<Puz_QC>();
        (qc.noListPaths, qc.control) = (LevelScene.Make("PathCountText").AddComponent<Text>(), level.Control.transform);
        level.Control.noListPathsUI.AddListener(qc.updateText);
        var chest = level.MakeChest(new Vector3(-1, 1.3f, 0), 1);
        // One frame lets the pending Awake and Start calls run before anything is printed or
        // pressed.
        Engine.Step();

        string Screen(Vector3 world) { Vector2 p = level.OnScreen(world); return $"({p.x:F0}, {p.y:F0})"; }
        // Blocks are 1 high and centred on their position, so 0.55 up lands just above the top
        // face: the tower at (-6, 0, 0) gives (-6, 0.55, 0).
        Console.WriteLine($"Tower top at {Screen(level.Tower.transform.position + Vector3.up * 0.55f)}");
        foreach (var b in blocks)
            Console.WriteLine($"{b.name}: top at {Screen(b.transform.position + Vector3.up * 0.55f)}, drag it from {Screen(LevelScene.Grab(b))}");
        int sockets = 0;
        void PrintSockets()
        {
            var all = GameObject.FindGameObjectsWithTag("fPoint").Where(f => f.transform.parent.GetComponent<BlockStatus>().isConnected).ToArray();
            // Only a change in the number of sockets on connected blocks triggers a reprint, so
            // linking a block lists its two new sockets along with the rest.
            if (all.Length == sockets) return;
            sockets = all.Length;
            foreach (var f in all)
            {
                // The target is the front-face middle of a block placed beside the socket: the
                // tower's fPointA at (-7, 0.5, 0) gets outward (-1, -0.5, -0.5), giving (-8, 0,
                // -0.5), which is what Grab returns for a block centred at x -8.
                Vector3 p = f.transform.position, outward = new Vector3(Math.Sign(p.x - f.transform.parent.position.x), -0.5f, -0.5f);
                Console.WriteLine($"Socket {f.transform.parent.name}/{f.name} at {Screen(p)}: drag a block's front face to {Screen(p + outward)} to link it there");
            }
        }
        PrintSockets();
        Console.WriteLine($"Chest at {Screen(chest.transform.position)}");
        Console.WriteLine(Usage);

        string scene = SceneManager.GetActiveScene().name;
        int heard = 0;
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // Words that are not invariant-culture numbers become NaN, so Has fails for them as
            // well as for a wrong count, and "tap 10" prints the usage.
            var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
            bool Has(int n) => numbers.Length == n && numbers.All(f => !float.IsNaN(f));
            switch (words[0])
            {
                case "tap" when Has(2): LevelScene.Tap(new Vector2(numbers[0], numbers[1])); Engine.Run(0.5f); break;
                case "hold" when Has(2): LevelScene.Hold(new Vector2(numbers[0], numbers[1])); break;
                case "drag" when Has(4): LevelScene.Drag(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[2], numbers[3])); Engine.Run(0.3f); break;
                case "rotate" when Has(0): Click(level.RotateButton); break;
                case "updown" when Has(0): Click(level.UpDownButton); break;
                case "wait" when Has(1): Engine.Run(numbers[0]); break;
                case "quit" when Has(0): return;
                default: Console.WriteLine(Usage); continue;
            }
            // Loading a scene destroys every object of the old one, so after a change only the new
            // name is printed.
            if (SceneManager.GetActiveScene().name != scene)
            {
                scene = SceneManager.GetActiveScene().name;
                Console.WriteLine($"Now in scene {scene}");
            }
            else
            {
                // oneShots only grows, so skipping the clips already printed shows just those
                // played since the last command.
                foreach (var clip in level.Effects.oneShots.Skip(heard)) Console.WriteLine($"Sound: {clip.name}");
                heard = level.Effects.oneShots.Count;
                Console.WriteLine($"Player at {level.Player.position}");
                PrintSockets();
            }
        }
    }

    static void Click(Button button)
    {
        // The click goes straight to the button without pressing Input, so IT_Gesture sees
        // nothing.
        button.OnPointerClick(new PointerEventData(EventSystem.current));
        Engine.Run(0.6f);
    }
}
