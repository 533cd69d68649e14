// Small replacement for the iTween tweening plug-in, written from the scripts' calls. Each tween is a
// component on the tweened object, so it runs on scaled time and only while that object is active. A tween
// with no time (and no delay) lands at once. A new MoveTo/RotateTo/ScaleTo/LookTo replaces one of the same
// kind running on that object; MoveAdd and RotateAdd add their amount step by step, so several add up.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { Move, Rotate, Scale, Value, Look }

    Kind kind;
    bool add, local, world, paused, begun, reverse, isColor;
    Hashtable args;
    float delay, duration, elapsed, waited, lastEase;
    /// <summary>
    /// Real iTween's default easetype is easeOutExpo; a tween given none runs linearly here.
    /// </summary>
    string ease = "linear", loop = "none";
    Vector3 from, to;
    Color colorFrom, colorTo;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, false);
    public static void MoveAdd(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, true);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, false);
    public static void RotateAdd(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, true);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, false);
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value, false);
    public static void LookTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Look, false);

    public static void Stop(GameObject target) { foreach (var t in target.GetComponents<iTween>()) Destroy(t); }
    public static void Pause(GameObject target) { foreach (var t in target.GetComponents<iTween>()) t.paused = true; }
    public static void Resume(GameObject target) { foreach (var t in target.GetComponents<iTween>()) t.paused = false; }
    /// <summary>Editor gizmo: draws nothing here.</summary>
    public static void DrawPath(Transform[] path, Color color) { }

    static float Float(Hashtable args, string key, float fallback) => args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;

    static void Launch(GameObject target, Hashtable args, Kind kind, bool add)
    {
        if (!add && kind != Kind.Value)
            foreach (var running in target.GetComponents<iTween>())
                if (running.kind == kind && !running.add) Destroy(running);
        var t = target.AddComponent<iTween>();
        (t.kind, t.add, t.args) = (kind, add, args);
        t.delay = Float(args, "delay", 0);
        t.local = args.Contains("islocal") && (bool)args["islocal"];
        t.world = args.Contains("space") && args["space"].ToString().ToLowerInvariant() == "world";
        if (args.Contains("easetype")) t.ease = args["easetype"].ToString();
        if (args.Contains("looptype")) t.loop = args["looptype"].ToString();
        if (t.delay > 0) return;
        t.Begin();
        if (t.duration <= 0) { t.Apply(1); t.Complete(); }
    }

    Vector3 Current()
    {
        switch (kind)
        {
            case Kind.Move: return local ? transform.localPosition : transform.position;
            case Kind.Scale: return transform.localScale;
            default: return local ? transform.localEulerAngles : transform.eulerAngles;
        }
    }

    Vector3 Axes(Vector3 v)
    {
        foreach (var (key, i) in new[] { ("x", 0), ("y", 1), ("z", 2) })
            if (args.Contains(key)) v[i] = Convert.ToSingle(args[key]);
        return v;
    }

    Vector3 Point(object o, bool scale) => o is Transform tr ? (scale ? tr.localScale : local ? tr.localPosition : tr.position) : (Vector3)o;

    // Resolves where the tween goes from and to, when it starts (after its delay).
    void Begin()
    {
        begun = true;
        float distance;
        if (kind == Kind.Value)
        {
            isColor = args["from"] is Color;
            if (isColor) { colorFrom = (Color)args["from"]; colorTo = (Color)args["to"]; distance = 1; }
            else { from.x = Convert.ToSingle(args["from"]); to.x = Convert.ToSingle(args["to"]); distance = Math.Abs(to.x - from.x); }
        }
        else if (add)
        {
            to = args.Contains("amount") ? (Vector3)args["amount"] : Axes(Vector3.zero);
            distance = to.magnitude;
        }
        else
        {
            from = Current();
            if (kind == Kind.Move && args.Contains("position")) to = Point(args["position"], false);
            else if (kind == Kind.Scale && args.Contains("scale")) to = Point(args["scale"], true);
            else if (kind == Kind.Look) to = LookAngles();
            else to = Axes(from);
            if (kind == Kind.Rotate || kind == Kind.Look)
                for (int i = 0; i < 3; i++) to[i] = from[i] + Mathf.DeltaAngle(from[i], to[i]);
            distance = (to - from).magnitude;
        }
        duration = args.Contains("speed") ? distance / Float(args, "speed", 1) : Float(args, "time", 1);
    }

    Vector3 LookAngles()
    {
        object target = args["looktarget"];
        Vector3 dir = (target is Transform tr ? tr.position : (Vector3)target) - transform.position;
        if (dir.magnitude < 1e-5f) return from;
        Vector3 look = Quaternion.LookRotation(dir).eulerAngles;
        if (!args.Contains("axis")) return look;
        int axis = "xyz".IndexOf(args["axis"].ToString());
        Vector3 result = from;
        result[axis] = look[axis];
        return result;
    }

    float Ease(float p)
    {
        switch (ease.ToLowerInvariant())
        {
            case "easeinquad": return p * p;
            case "easeoutquad": return -p * (p - 2);
            case "easeinoutquad": return p < 0.5f ? 2 * p * p : -1 + (4 - 2 * p) * p;
            case "spring": return 1 - (float)(Math.Cos(p * Math.PI * 2.5) * Math.Pow(1 - p, 2.2));
            // Any other name falls back to linear here, including the many easetypes real iTween
            // has beyond these four.
            default: return p;
        }
    }

    void Apply(float p)
    {
        float e = Ease(reverse ? 1 - p : p);
        if (add)
        {
            Vector3 step = to * (e - lastEase);
            lastEase = e;
            if (kind == Kind.Move) transform.Translate(step, world ? Space.World : Space.Self);
            else transform.Rotate(step, world ? Space.World : Space.Self);
            return;
        }
        Vector3 v = e == 1 ? to : Vector3.LerpUnclamped(from, to, e);
        switch (kind)
        {
            case Kind.Move: if (local) transform.localPosition = v; else transform.position = v; break;
            case Kind.Scale: transform.localScale = v; break;
            case Kind.Value:
                object value = isColor ? (object)new Color(colorFrom.r + (colorTo.r - colorFrom.r) * e, colorFrom.g + (colorTo.g - colorFrom.g) * e,
                    colorFrom.b + (colorTo.b - colorFrom.b) * e, colorFrom.a + (colorTo.a - colorFrom.a) * e) : v.x;
                if (args.Contains("onupdate")) Target("onupdatetarget").SendMessage(args["onupdate"].ToString(), value);
                break;
            default: if (local) transform.localEulerAngles = v; else transform.eulerAngles = v; break;
        }
    }

    GameObject Target(string key) => args.Contains(key) && args[key] is GameObject go ? go : gameObject;

    void Complete()
    {
        Destroy(this);
        // Real iTween passes oncompleteparams along with this message; that key is not read here.
        if (args.Contains("oncomplete")) Target("oncompletetarget").SendMessage(args["oncomplete"].ToString());
    }

    void Update()
    {
        if (paused) return;
        if (!begun)
        {
            waited += Time.deltaTime;
            if (waited < delay - 1e-5f) return;
            Begin();
            if (duration <= 0) { Apply(1); Complete(); return; }
        }
        // Always scaled time, as is the delay count above: the ignoretimescale argument real
        // iTween reads is not looked at.
        elapsed += Time.deltaTime;
        float p = elapsed / duration > 1 - 1e-5f ? 1 : elapsed / duration;
        Apply(p);
        if (p < 1) return;
        if (loop == "loop" || loop == "pingpong")
        {
            elapsed -= duration;
            if (loop == "pingpong") reverse = !reverse;
            else if (add) lastEase = 0;
            return;
        }
        Complete();
    }
}
