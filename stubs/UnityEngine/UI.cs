// Stand-in for Unity's UI (UnityEngine.UI, EventSystems, Canvas, CanvasGroup, CanvasRenderer,
// RectTransformUtility). Nothing is drawn: a Graphic keeps its alpha and the quad it would build.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasRenderer
    {
        float alpha = 1;
        public float GetAlpha() => alpha;
        public void SetAlpha(float value) => alpha = value;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    /// <summary>A screen-space overlay canvas: its rect is the screen, in pixels.</summary>
    public class Canvas : Behaviour
    {
        internal override void OnAdded()
        {
            var rt = (RectTransform)transform;
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = screenPoint;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                new Plane(rect.forward, rect.position).Raycast(ray, out float enter);
                world = ray.GetPoint(enter);
            }
            localPoint = rect.InverseTransformPoint(world);
            // Always true here; Unity's returns false when the camera ray misses the rectangle's
            // plane.
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => Engine.objects.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponent<EventSystem>()).FirstOrDefault(e => e != null && e.enabled);

        /// <summary>Every active raycast-target graphic whose rect holds the point.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Results stay in FindObjectsOfType order, while Unity's EventSystem sorts them front
            // to back and finds graphics only through raycaster components.
            foreach (var g in Object.FindObjectsOfType<UI.Graphic>())
                if (g.enabled && g.raycastTarget && g.Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
        }

        public bool IsPointerOverGameObject()
        {
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public int currentVertCount => verts.Count;
        public void AddVert(UIVertex v) => verts.Add(v);
        public void AddTriangle(int a, int b, int c) => indices.AddRange(new[] { a, b, c });
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;
        public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(indices.Select(i => verts[i])); }
        internal UIVertex[] ToArray() => verts.ToArray();
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();
        protected virtual void OnEnable() => graphic?.SetVerticesDirty();
        protected virtual void OnDisable() => graphic?.SetVerticesDirty();
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>The quad as last rebuilt, after the mesh effects (stand-in only: the renderer would take it).</summary>
        public UIVertex[] vertices { get; private set; } = new UIVertex[0];
        bool dirty = true, fading, unscaled;
        float fadeFrom, fadeTo, fadeTime, fadeElapsed;

        public void SetVerticesDirty() => dirty = true;

        /// <summary>Fades the canvasRenderer's alpha over the duration; at once when it is 0 or the object is inactive.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fading = duration > 0 && gameObject.activeInHierarchy;
            if (!fading) { canvasRenderer.SetAlpha(alpha); return; }
            fadeFrom = canvasRenderer.GetAlpha(); fadeTo = alpha; fadeTime = duration; fadeElapsed = 0; unscaled = ignoreTimeScale;
        }

        internal bool Contains(Vector2 screenPoint)
        {
            Rect r = rectTransform.rect;
            Vector3 a = transform.TransformPoint(new Vector3(r.xMin, r.yMin)), b = transform.TransformPoint(new Vector3(r.xMax, r.yMax));
            return screenPoint.x >= Mathf.Min(a.x, b.x) && screenPoint.x <= Mathf.Max(a.x, b.x) && screenPoint.y >= Mathf.Min(a.y, b.y) && screenPoint.y <= Mathf.Max(a.y, b.y);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            foreach (var (x, y) in new[] { (r.xMin, r.yMin), (r.xMin, r.yMax), (r.xMax, r.yMax), (r.xMax, r.yMin) })
                vh.AddVert(new UIVertex { position = new Vector3(x, y), color = color });
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>The frame's UI pass: advances fades and rebuilds dirty quads through the mesh effects.</summary>
        internal static void StepAll()
        {
            foreach (var g in Engine.objects.ToArray().SelectMany(o => o.GetComponents<Graphic>()))
            {
                if (!g.gameObject.activeInHierarchy) { g.fading = false; continue; }
                if (g.fading)
                {
                    g.fadeElapsed += g.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                    g.fading = g.fadeElapsed < g.fadeTime - 1e-4f;
                    g.canvasRenderer.SetAlpha(g.fading ? Mathf.Lerp(g.fadeFrom, g.fadeTo, g.fadeElapsed / g.fadeTime) : g.fadeTo);
                }
                if (g.dirty && g.enabled)
                {
                    g.dirty = false;
                    var vh = new VertexHelper();
                    Engine.Guard(() =>
                    {
                        g.OnPopulateMesh(vh);
                        foreach (var effect in g.GetComponents<BaseMeshEffect>().Where(e => e.isActiveAndEnabled)) effect.ModifyMesh(vh);
                    });
                    g.vertices = vh.ToArray();
                }
            }
        }
    }

    public class Image : Graphic { }

    /// <summary>
    /// Text builds the one plain quad every Graphic builds here, with no glyphs, while Unity's Text
    /// meshes each character.
    /// </summary>
    public class Text : Graphic
    {
        string value = "";
        public string text { get => value; set { this.value = value; SetVerticesDirty(); } }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>Invokes onClick only while the button is interactable and active.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button also ignores clicks other than the left button and clicks under a
            // non-interactable CanvasGroup; neither is checked here.
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
