// Small replacement for the IT_Gesture touch-gesture plug-in. A component that the scene holds: each frame it
// reads the touch stand-in (Input.mousePosition, Input.GetMouseButton(0)) and raises the static gesture events
// that the scripts subscribe to. Thresholds: a drag once a press moves more than 10 px (then onDraggingE each
// frame until the release), a long tap once a still press is held 0.8 s, a swipe when a move of at least 30 px
// is released within 0.5 s.
using System;
using UnityEngine;

public class Tap
{
    public Vector2 pos;
    public int count = 1;
    public Tap(Vector2 pos) { this.pos = pos; }
}

public class DragInfo
{
    public Vector2 pos, delta;
    public DragInfo(Vector2 pos, Vector2 delta) { this.pos = pos; this.delta = delta; }
}

public class SwipeInfo
{
    public Vector2 startPoint, endPoint;
    /// <summary>Degrees 0..360, 0 to the right, counter-clockwise.</summary>
    public float angle;
    public float duration;
}

public class IT_Gesture : MonoBehaviour
{
    public delegate void MultiTapHandler(Tap tap);
    public delegate void LongTapHandler(Tap tap);
    public delegate void DraggingHandler(DragInfo dragInfo);
    public delegate void SwipeHandler(SwipeInfo swipeInfo);

    public static event MultiTapHandler onMultiTapE;
    public static event LongTapHandler onLongTapE;
    public static event DraggingHandler onDraggingStartE, onDraggingE, onDraggingEndE;
    public static event SwipeHandler onSwipeE, onSwipeEndE;

    const float DragPixels = 10, SwipePixels = 30, LongTapSeconds = 0.8f, SwipeSeconds = 0.5f;
    bool down, dragging, longTapped;
    Vector2 start, last;
    float startTime;

    internal static void ClearEvents()
    {
        onMultiTapE = null; onLongTapE = null;
        onDraggingStartE = null; onDraggingE = null; onDraggingEndE = null;
        onSwipeE = null; onSwipeEndE = null;
    }

    static void Raise<T>(Delegate handlers, T info)
    {
        if (handlers == null) return;
        foreach (var h in handlers.GetInvocationList()) Engine.Guard(() => h.DynamicInvoke(info));
    }

    void Update()
    {
        Vector2 pos = Input.mousePosition;
        float now = Time.unscaledTime;
        if (Input.GetMouseButton(0))
        {
            if (!down)
            {
                down = true; dragging = false; longTapped = false;
                start = last = pos; startTime = now;
                return;
            }
            if (!dragging && !longTapped && Vector2.Distance(pos, start) > DragPixels)
            {
                dragging = true;
                Raise(onDraggingStartE, new DragInfo(start, Vector2.zero));
            }
            if (dragging) Raise(onDraggingE, new DragInfo(pos, pos - last));
            if (!dragging && !longTapped && now - startTime >= LongTapSeconds - 1e-4f)
            {
                longTapped = true;
                Raise(onLongTapE, new Tap(pos));
            }
            last = pos;
        }
        else if (down)
        {
            down = false;
            float duration = now - startTime;
            if (dragging)
            {
                Vector2 d = pos - start;
                if (d.magnitude >= SwipePixels && duration <= SwipeSeconds)
                {
                    float angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
                    var sw = new SwipeInfo { startPoint = start, endPoint = pos, angle = angle < 0 ? angle + 360 : angle, duration = duration };
                    Raise(onSwipeE, sw);
                    Raise(onSwipeEndE, sw);
                }
                Raise(onDraggingEndE, new DragInfo(pos, Vector2.zero));
            }
            else if (!longTapped) Raise(onMultiTapE, new Tap(pos));
        }
    }
}
