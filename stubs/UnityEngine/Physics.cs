// Stand-in for Unity's physics and camera, plain: box colliders, raycasts, trigger and collision messages,
// rigidbodies that move by velocity (no gravity, no collision response), and an orthographic camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box: center and size in the object's local space.</summary>
    public class Collider : Component
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    Vector3 p = transform.TransformPoint(center + Vector3.Scale(corner, size));
                    min = Vector3.Min(min, p); max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        internal bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tNear = float.MinValue, tFar = float.MaxValue;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tNear) { tNear = t1; axis = i; }
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar) return false;
            }
            if (tNear < 0 || axis < 0) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1 : 1;
            hit = new RaycastHit { collider = this, distance = tNear, point = ray.GetPoint(tNear), normal = (transform.rotation * n).normalized };
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
    }

    public class Rigidbody : Component
    {
        bool kinematic;
        Vector3 force;
        public Vector3 velocity;
        public float mass = 1;
        /// <summary>Setting it zeroes the velocity.</summary>
        public bool isKinematic { get => kinematic; set { kinematic = value; velocity = Vector3.zero; force = Vector3.zero; } }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>Changes the velocity by force / mass at the next physics step.</summary>
        public void AddForce(Vector3 f) { if (!kinematic) force += f; }
        internal void Step(float dt)
        {
            if (kinematic) return;
            // Unlike Unity, whose default ForceMode.Force changes velocity by force / mass times
            // the step time, this adds force / mass whole at the next step; and no gravity is ever
            // added, though Unity bodies use gravity by default.
            velocity += force / mass;
            force = Vector3.zero;
            transform.position += velocity * dt;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void Reset() { triggers.Clear(); contacts.Clear(); }

        static IEnumerable<Collider> Live() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider>()).Where(c => c.enabled);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        /// <summary>The nearest enabled collider on an active object.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            foreach (var c in Live().ToArray())
                if (c.Raycast(ray, out var h) && h.distance <= maxDistance && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
            return found;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            const float e = 1e-4f;
            return a.min.x < b.max.x - e && a.max.x > b.min.x + e && a.min.y < b.max.y - e && a.max.y > b.min.y + e && a.min.z < b.max.z - e && a.max.z > b.min.z + e;
        }

        static void Send(Collider to, string message, object arg)
        {
            to.gameObject.SendMessage(message, arg);
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) body.gameObject.SendMessage(message, arg);
        }

        /// <summary>Moves the bodies, then sends trigger and collision messages for the overlaps.</summary>
        internal static void Step(float dt)
        {
            foreach (var r in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody>()).ToArray()) r.Step(dt);
            var live = Live().ToArray();
            var nowTriggers = new HashSet<(Collider, Collider)>();
            var nowContacts = new HashSet<(Collider, Collider)>();
            var events = new List<Action>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb) || !Overlap(a.bounds, b.bounds)) continue;
                    var pair = (a, b);
                    // Unity sends trigger messages only when one collider of the pair has a
                    // Rigidbody; here any overlapping pair with a trigger gets them.
                    if (a.isTrigger || b.isTrigger)
                    {
                        nowTriggers.Add(pair);
                        string m = triggers.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                        events.Add(() => { Send(a, m, b); Send(b, m, a); });
                    }
                    else if (contacts.Contains(pair)) nowContacts.Add(pair);
                    else if ((ra != null && !ra.isKinematic && ra.velocity != Vector3.zero) || (rb != null && !rb.isKinematic && rb.velocity != Vector3.zero))
                    {
                        // Only OnCollisionEnter is ever sent here, while Unity also sends
                        // OnCollisionStay and OnCollisionExit; nor does this stub push overlapping
                        // bodies apart as Unity's collision response does.
                        nowContacts.Add(pair);
                        events.Add(() => { Send(a, "OnCollisionEnter", new Collision { collider = b }); Send(b, "OnCollisionEnter", new Collision { collider = a }); });
                    }
                }
            foreach (var (a, b) in triggers)
                if (!nowTriggers.Contains((a, b)) && live.Contains(a) && live.Contains(b))
                    events.Add(() => { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); });
            triggers = nowTriggers;
            contacts = nowContacts;
            foreach (var e in events) e();
        }
    }

    /// <summary>An orthographic camera; the main one is the first enabled camera tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Always orthographic here, whereas a Unity camera is perspective unless set otherwise.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float h = orthographicSize, w = h * aspect;
            Vector3 origin = transform.position
                + transform.right * ((pos.x / Screen.width * 2 - 1) * w)
                + transform.up * ((pos.y / Screen.height * 2 - 1) * h);
            return new Ray(origin, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            Vector3 d = p - transform.position;
            return new Vector3((Vector3.Dot(d, transform.right) / w + 1) / 2 * Screen.width,
                (Vector3.Dot(d, transform.up) / h + 1) / 2 * Screen.height,
                Vector3.Dot(d, transform.forward));
        }
    }
}
