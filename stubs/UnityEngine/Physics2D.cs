// Stand-in for Unity's 2D physics: bodies keep their velocity and settings (nothing moves by itself), queries
// test the real shapes of the scene's colliders, and contacts are sent by the host through Physics2D.Touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyInterpolation2D { None, Interpolate }
    /// <summary>
    /// Only None and FreezeRotation exist here; Unity also has FreezePositionX (1), FreezePositionY
    /// (2) and their combinations, and this stub never enforces any constraint.
    /// </summary>
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f, mass = 1f;
        public RigidbodyInterpolation2D interpolation;
        public RigidbodyConstraints2D constraints;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            // Velocity changes at once in either mode, while Unity applies both modes during the
            // next physics step, so there a velocity read right after the call still holds the old
            // value.
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 centre { get { return transform.TransformPoint(offset); } }

        // The point of the outline nearest to p, the outward normal there; true when p is inside.
        internal virtual bool Outline(Vector2 p, out Vector2 point, out Vector2 normal)
        {
            point = centre;
            normal = (p - point).normalized;
            return false;
        }
        // Distance along the unit direction d from o (outside the shape) to the outline, and the normal there.
        internal virtual bool Cast(Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = default(Vector2);
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        void Frame(out Vector2 c, out Vector2 ax, out Vector2 ay, out Vector2 h)
        {
            Vector3 s = transform.lossyScale;
            c = centre;
            ax = ((Vector2)transform.TransformDirection(Vector3.right)).normalized;
            ay = ((Vector2)transform.TransformDirection(Vector3.up)).normalized;
            h = new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2f;
        }

        internal override bool Outline(Vector2 p, out Vector2 point, out Vector2 normal)
        {
            Frame(out Vector2 c, out Vector2 ax, out Vector2 ay, out Vector2 h);
            Vector2 q = new Vector2(Vector2.Dot(p - c, ax), Vector2.Dot(p - c, ay));
            bool inside = Mathf.Abs(q.x) <= h.x && Mathf.Abs(q.y) <= h.y;
            if (!inside)
            {
                point = c + ax * Mathf.Clamp(q.x, -h.x, h.x) + ay * Mathf.Clamp(q.y, -h.y, h.y);
                normal = (p - point).normalized;
            }
            else if (h.x - Mathf.Abs(q.x) < h.y - Mathf.Abs(q.y))
            {
                normal = ax * Mathf.Sign(q.x);
                point = c + normal * h.x + ay * q.y;
            }
            else
            {
                normal = ay * Mathf.Sign(q.y);
                point = c + normal * h.y + ax * q.x;
            }
            return inside;
        }

        internal override bool Cast(Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            Frame(out Vector2 c, out Vector2 ax, out Vector2 ay, out Vector2 h);
            Vector2[] axes = { ax, ay };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            normal = default(Vector2);
            for (int i = 0; i < 2; i++)
            {
                float po = Vector2.Dot(o - c, axes[i]), pd = Vector2.Dot(d, axes[i]);
                if (Mathf.Abs(pd) < 1e-9f)
                {
                    if (Mathf.Abs(po) > h[i]) { t = 0f; return false; }
                    continue;
                }
                float entry = (-h[i] * Mathf.Sign(pd) - po) / pd;
                if (entry > near) { near = entry; normal = -axes[i] * Mathf.Sign(pd); }
                far = Mathf.Min(far, (h[i] * Mathf.Sign(pd) - po) / pd);
            }
            t = Mathf.Max(near, 0f);
            return near <= far && far >= 0f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }

        internal override bool Outline(Vector2 p, out Vector2 point, out Vector2 normal)
        {
            Vector2 c = centre;
            normal = p == c ? Vector2.up : (p - c).normalized;
            point = c + normal * worldRadius;
            return (p - c).sqrMagnitude <= worldRadius * worldRadius;
        }

        internal override bool Cast(Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            Vector2 m = o - centre;
            float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - worldRadius * worldRadius);
            t = disc < 0f ? -1f : -b - Mathf.Sqrt(disc);
            normal = (m + d * t).normalized;
            return t >= 0f;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        // Unity's DefaultRaycastLayers: every layer but "Ignore Raycast".
        const int DefaultLayers = ~(1 << 2);

        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            foreach (GameObject go in Engine.SceneObjects)
                if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                    foreach (Collider2D c in go.GetComponents<Collider2D>())
                        if (c.enabled) yield return c;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultLayers)
        {
            RaycastHit2D best = default(RaycastHit2D);
            Vector2 d = direction.normalized;
            if (d == Vector2.zero || distance < 0f) return best;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t;
                Vector2 normal;
                // A ray that starts inside a shape hits it at distance 0, as Unity does while
                // queriesStartInColliders is on (its default); this stub has no such setting and
                // always does so.
                if (c.Outline(origin, out _, out _)) { t = 0f; normal = -d; }
                else if (!c.Cast(origin, d, out t, out normal)) continue;
                if (t > distance || best.collider != null && t >= best.distance) continue;
                best = new RaycastHit2D { collider = c, point = origin + d * t, normal = normal, distance = t };
            }
            return best;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultLayers)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultLayers)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
                if (c.Outline(point, out Vector2 near, out _) || (near - point).sqrMagnitude <= radius * radius) found.Add(c);
            return found.ToArray();
        }

        /// <summary>Host only: A and B come into contact; each gets OnTriggerEnter2D or OnCollisionEnter2D.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            if (a == null || b == null || !a.activeInHierarchy || !b.activeInHierarchy) return;
            Collider2D ca = FirstCollider(a), cb = FirstCollider(b);
            if (ca == null || cb == null) { Debug.LogWarning("Touch: " + (ca == null ? a : b).name + " has no enabled Collider2D"); return; }
            // Messages go out whether or not either object has a Rigidbody2D, while Unity reports
            // trigger and collision contacts only when at least one of the two has a body.
            if (ca.isTrigger || cb.isTrigger)
            {
                Send(ca, "OnTriggerEnter2D", cb);
                Send(cb, "OnTriggerEnter2D", ca);
                return;
            }
            Send(ca, "OnCollisionEnter2D", Contact(ca, cb));
            Send(cb, "OnCollisionEnter2D", Contact(cb, ca));
        }

        static Collider2D FirstCollider(GameObject go)
        {
            foreach (Collider2D c in go.GetComponents<Collider2D>()) if (c.enabled) return c;
            foreach (Collider2D c in go.GetComponentsInChildren<Collider2D>()) if (c.enabled) return c;
            return null;
        }

        // What `self` is told about touching `other`.
        static Collision2D Contact(Collider2D self, Collider2D other)
        {
            // There is only one contact point, the point on other's outline nearest self's centre;
            // Unity reports the points where the shapes actually meet, up to two per contact.
            other.Outline(self.centre, out Vector2 point, out _);
            return new Collision2D { collider = other, rigidbody = other.attachedRigidbody, contacts = new[] { new ContactPoint2D { point = point } } };
        }

        // As Unity: to every script (disabled ones too) on the collider's object and on its body's object.
        static void Send(Collider2D self, string message, object arg)
        {
            Rigidbody2D body = self.attachedRigidbody;
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    Engine.Call(mb, message, arg);
        }
    }
}
