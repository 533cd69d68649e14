// Stand-in for the Unity player loop (not part of Unity's API): the host entry that a test or the example
// host drives. Step() runs one frame, Run(seconds) runs frames, Reset() empties the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>Script exceptions caught during frames; logged, never thrown to the host.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Reset()
        {
            foreach (var o in objects.ToArray()) o.DestroyNow();
            objects.Clear();
            pendingAwake.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            Exceptions.Clear();
            Time.Reset();
            Screen.SetResolution(1280, 720, true);
            Application.targetFrameRate = -1;
            PlayerPrefs.DeleteAll();
            Input.Release();
            Random.Reset();
            Physics.Reset();
            SceneManagement.SceneManager.Reset();
            Analytics.Analytics.Events.Clear();
            Social.Reset();
            SocialPlatforms.GameCenter.GameCenterPlatform.BannersShown = 0;
            PaperPlaneTools.RateBox.Instance.ShownCount = 0;
            IT_Gesture.ClearEvents();
        }

        /// <summary>Runs frames until that much unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.unscaledTimeDouble + seconds - 1e-6;
            while (Time.unscaledTimeDouble < end) Step();
        }

        public static void Step()
        {
            Time.Advance();
            RunPending();
            // Physics advances once per frame by deltaTime, before Update; Unity steps it on its
            // fixed timestep, which can be several times or not at all in a frame.
            Physics.Step(Time.deltaTime);
            // Update runs in the order objects and components were added; Unity gives no set order
            // between scripts unless an execution order is configured.
            foreach (var b in Behaviours())
                if (b is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled && !mb.destroyed) Invoke(mb, "Update", null);
            foreach (var b in Behaviours())
                if (!(b is MonoBehaviour) && b.isActiveAndEnabled && !b.destroyed) Guard(b.OnFrame);
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.frame < Time.frameCount && (c.waitFor == null || c.waitFor.done) && Time.timeDouble >= c.waitUntil - 1e-6) Advance(c);
            foreach (var b in Behaviours())
                if (b is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled && !mb.destroyed) Invoke(mb, "LateUpdate", null);
            UI.Graphic.StepAll();
            SceneManagement.SceneManager.LoadPending();
        }

        static Behaviour[] Behaviours() => objects.ToArray().SelectMany(o => o.components.OfType<Behaviour>()).ToArray();

        static void RunPending()
        {
            foreach (var mb in pendingAwake.ToArray())
            {
                if (mb.destroyed) { pendingAwake.Remove(mb); continue; }
                if (mb.gameObject.activeInHierarchy) AwakeNow(mb);
            }
            foreach (var mb in pendingStart.ToArray())
            {
                if (mb.destroyed) { pendingStart.Remove(mb); continue; }
                if (!mb.isActiveAndEnabled) continue;
                pendingStart.Remove(mb);
                mb.started = true;
                Invoke(mb, "Start", null);
            }
        }

        /// <summary>Awake and OnEnable; Start follows before the behaviour's first Update.</summary>
        internal static void AwakeNow(MonoBehaviour mb)
        {
            pendingAwake.Remove(mb);
            mb.awoken = true;
            Invoke(mb, "Awake", null);
            if (mb.isActiveAndEnabled) mb.SetEnabledState(true);
            pendingStart.Add(mb);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Fail(e); }
        }

        internal static void Fail(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Exceptions.Add(e);
            Debug.LogError($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withValue = false)
        {
            if (methods.TryGetValue((type, name, withValue), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).ToList();
                m = all.FirstOrDefault(x => x.GetParameters().Length == (withValue ? 1 : 0)) ?? all.FirstOrDefault();
            }
            return methods[(type, name, withValue)] = m;
        }

        internal static object[] ArgumentsFor(MethodInfo m, object value)
        {
            var ps = m.GetParameters();
            if (ps.Length == 0) return Array.Empty<object>();
            Type pt = ps[0].ParameterType;
            if (value == null || pt.IsInstanceOfType(value)) return new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            return new[] { Convert.ChangeType(value, pt) };
        }

        /// <summary>Calls a script method by name (private ones too), as Unity's messages do; exceptions are logged.</summary>
        internal static void Invoke(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value != null);
            if (m == null) return;
            try { m.Invoke(mb, ArgumentsFor(m, value)); }
            catch (Exception e) { Fail(e); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Fail(e); more = false; }
            if (c.done) return;
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            c.frame = Time.frameCount;
            c.waitUntil = 0;
            c.waitFor = null;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.waitUntil = Time.timeDouble + w.seconds; break;
                case Coroutine inner: c.waitFor = inner; break;
                case IEnumerator nested: c.waitFor = StartCoroutine(c.owner, nested, null); break;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == owner && (name == null || c.name == name)) { c.done = true; coroutines.Remove(c); }
        }
    }
}
