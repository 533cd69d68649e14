// Stand-in for Unity's Time, Screen, Application, Debug, Gizmos, PlayerPrefs, Input (fed by the host
// through Press/Move/Release), AddComponentMenu and UnityEvent. The renderer is not here: screenshots are
// blank PNGs of the screen's size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeDouble, unscaledTimeDouble, levelStart;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1;
        public static int frameCount { get; private set; }
        public static int captureFramerate;
        public static float time => (float)timeDouble;
        public static float unscaledTime => (float)unscaledTimeDouble;
        public static float timeSinceLevelLoad => (float)(timeDouble - levelStart);

        internal static void Advance()
        {
            // Each frame adds 1/60 s of unscaled time unless captureFramerate is set; Unity
            // measures the real elapsed time instead.
            double dt = captureFramerate > 0 ? 1.0 / captureFramerate : 1.0 / 60;
            unscaledDeltaTime = (float)dt;
            deltaTime = (float)(dt * timeScale);
            unscaledTimeDouble += dt;
            timeDouble += dt * timeScale;
            frameCount++;
        }

        internal static void Reset()
        {
            timeDouble = unscaledTimeDouble = levelStart = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
            captureFramerate = 0;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "Puz");

        /// <summary>Writes a blank PNG of the screen's size: the renderer is a stand-in.</summary>
        public static void CaptureScreenshot(string filename)
        {
            // The file is written during the call; Unity's CaptureScreenshot writes it after the
            // frame has rendered.
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, BlankPng(Screen.width, Screen.height));
        }

        static byte[] BlankPng(int w, int h)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            WriteInt(ihdr, 0, w); WriteInt(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void WriteInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in new ArraySegment<byte>(head, 4, 4)) crc = Crc(crc, b);
            foreach (byte b in data) crc = Crc(crc, b);
            var tail = new byte[4];
            WriteInt(tail, 0, (int)~crc);
            s.Write(tail);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Nothing is drawn here; Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Editor drawing: draws nothing here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process; Unity's PlayerPrefs are kept between runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>The touch stand-in: one pointer that the host presses, moves and releases.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; private set; }
        static bool held;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static void Press(Vector2 pos) { mousePosition = pos; held = true; }
        public static void Move(Vector2 pos) { mousePosition = pos; }
        public static void Release() { held = false; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        /// <summary>Calls each listener; an exception is logged and the others still run.</summary>
        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) Engine.Guard(() => l());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        static string pending;
        /// <summary>Fires after a load; the host builds the new scene's objects here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Until a LoadScene completes, the active scene is the default struct, whose name is null;
        /// in Unity the first scene is already active and named.
        /// </summary>
        public static Scene GetActiveScene() => active;
        /// <summary>Loads at the end of the frame: the old scene's objects are destroyed first.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (var o in Engine.objects.ToArray()) o.DestroyNow();
            active = new Scene { name = name };
            Time.levelStart = Time.timeDouble;
            Debug.Log($"Scene loaded: {name}");
            foreach (var h in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
                Engine.Guard(() => ((Action<Scene, LoadSceneMode>)h)(active, LoadSceneMode.Single));
        }

        internal static void Reset()
        {
            active = default;
            pending = null;
            sceneLoaded = null;
        }
    }
}
