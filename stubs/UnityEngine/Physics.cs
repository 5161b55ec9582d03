// Stand-in for Unity's 2D/3D physics as the scripts use it: Rigidbody2D moves, 2D and 3D box trigger overlaps, point raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each Physics2D step moves active Rigidbody2D bodies, then compares every pair of active
    /// circle or box colliders. It keeps the set of touching pairs from one step to the next, which
    /// decides whether a pair gets trigger Enter, Stay or Exit. Physics compares enabled
    /// BoxColliders pairwise in the same way but sends only Enter and Exit. Both Raycast methods
    /// test only the ray's origin point.
    /// </summary>
    public enum CollisionDetectionMode2D { Continuous }
    public enum RigidbodyInterpolation2D { Interpolate }
    public enum RigidbodyType2D { Dynamic, Static }

    public class PhysicsMaterial2D : Object
    {
    }

    public class Rigidbody2D : Component
    {
        internal Vector2? moveTo;
        internal float? turnTo;

        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public RigidbodyInterpolation2D interpolation { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        public void MovePosition(Vector2 p) { moveTo = p; }
        public void MoveRotation(float angle) { turnTo = angle; }

        // One physics step: a pending MovePosition wins, otherwise the velocity moves the body.
        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { moveTo = null; turnTo = null; return; }
            if (bodyType == RigidbodyType2D.Dynamic)
                velocity += Physics2D.gravity * gravityScale * dt;
            if (moveTo.HasValue) position = moveTo.Value;
            else if (velocity != Vector2.zero) position = position + velocity * dt;
            if (turnTo.HasValue) rotation = turnTo.Value;
            moveTo = null;
            turnTo = null;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }

        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }
        internal virtual bool Contains(Vector2 p) { return false; }

    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
        internal override bool Contains(Vector2 p)
        {
            float r = WorldRadius;
            return (p - WorldCenter).sqrMagnitude <= r * r;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal Vector2 WorldHalf
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f); }
        }
        internal override bool Contains(Vector2 p)
        {
            Vector2 c = WorldCenter, h = WorldHalf;
            return Math.Abs(p.x - c.x) <= h.x && Math.Abs(p.y - c.y) <= h.y;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> pairs = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        internal static void ResetState()
        {
            gravity = new Vector2(0f, -9.81f);
            touching.Clear();
            pairs.Clear();
        }

        static List<T> Active<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var o in Engine.Live(typeof(T)))
            {
                var c = (T)o;
                if (c is Behaviour b && !b.enabled) continue;
                list.Add(c);
            }
            return list;
        }

        // A collider's world shape this step: a circle (radius > 0) or an axis-aligned box (half size).
        struct Shape
        {
            public Vector2 c, h;
            public float r;
        }

        static Shape ShapeOf(Collider2D col)
        {
            var s = new Shape { c = col.WorldCenter };
            if (col is CircleCollider2D cc) s.r = cc.WorldRadius;
            else if (col is BoxCollider2D bc) s.h = bc.WorldHalf;
            return s;
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.r <= 0f && b.r > 0f) { var t = a; a = b; b = t; }
            if (a.r > 0f)
            {
                if (b.r > 0f)
                {
                    float rr = a.r + b.r;
                    return (a.c - b.c).sqrMagnitude < rr * rr;
                }
                var near = new Vector2(Mathf.Clamp(a.c.x, b.c.x - b.h.x, b.c.x + b.h.x), Mathf.Clamp(a.c.y, b.c.y - b.h.y, b.c.y + b.h.y));
                return (a.c - near).sqrMagnitude < a.r * a.r;
            }
            return Math.Abs(a.c.x - b.c.x) < a.h.x + b.h.x && Math.Abs(a.c.y - b.c.y) < a.h.y + b.h.y;
        }

        // Rigidbodies move, then trigger Enter/Stay/Exit go to both sides of each pair where one side has a body.
        internal static void Step(float dt)
        {
            foreach (var rb in Active<Rigidbody2D>())
                rb.Step(dt);

            var cols = Active<Collider2D>();
            var bodies = new Rigidbody2D[cols.Count];
            var shapes = new Shape[cols.Count];
            for (int i = 0; i < cols.Count; i++)
            {
                bodies[i] = cols[i].attachedRigidbody;
                shapes[i] = ShapeOf(cols[i]);
            }
            var now = new HashSet<long>();
            var entered = new List<long>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    // isTrigger is never checked, so overlapping solid colliders also get trigger
                    // messages and nothing pushes them apart, whereas in Unity only pairs with a
                    // trigger get OnTriggerEnter2D and solid pairs collide.
                    if (bodies[i] == null && bodies[j] == null) continue;
                    if ((object)bodies[i] == bodies[j]) continue;
                    if (!Overlap(shapes[i], shapes[j])) continue;
                    Collider2D a = cols[i], b = cols[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) { var t = a; a = b; b = t; }
                    long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                    now.Add(key);
                    pairs[key] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    if (!touching.Contains(key)) entered.Add(key);
                }
            var old = touching;
            touching = now;
            foreach (long key in entered) Send(key, m => m.OnTriggerEnter2D);
            foreach (long key in now)
                if (old.Contains(key)) Send(key, m => m.OnTriggerStay2D);
            foreach (long key in old)
                if (!now.Contains(key))
                {
                    var p = pairs[key];
                    if (p.Key != null && p.Value != null) Send(key, m => m.OnTriggerExit2D);
                }
            var stale = new List<long>();
            foreach (long key in pairs.Keys)
                if (!now.Contains(key)) stale.Add(key);
            foreach (long key in stale) pairs.Remove(key);
        }

        static void Send(long key, Func<Messages, System.Reflection.MethodInfo> pick)
        {
            var p = pairs[key];
            SendTo(p.Key, p.Value, pick);
            SendTo(p.Value, p.Key, pick);
        }

        static void SendTo(Collider2D me, Collider2D other, Func<Messages, System.Reflection.MethodInfo> pick)
        {
            if (me.destroyed) return;
            Engine.SendTrigger(me.gameObject, pick, other);
            var rb = me.attachedRigidbody;
            if (rb != null && rb.gameObject != me.gameObject) Engine.SendTrigger(rb.gameObject, pick, other);
        }

        // The collider under a point (direction zero), the one nearest the camera first.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // direction is never read, so even a nonzero direction only tests the origin point,
            // whereas Unity casts along it. The distance is always 0.
            Collider2D best = null;
            foreach (var c in Active<Collider2D>())
                if (c.Contains(origin) && (best == null || c.transform.position.z < best.transform.position.z))
                    best = c;
            return new RaycastHit2D { collider = best, point = origin, distance = 0f };
        }

    }

    public class Collider : Component
    {
        bool on = true;
        public bool enabled { get { return on; } set { on = value; } }
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal Vector3 WorldHalf
        {
            get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2f; }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        static HashSet<(BoxCollider, BoxCollider)> overlapping = new HashSet<(BoxCollider, BoxCollider)>();

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.WorldCenter - b.WorldCenter, h = a.WorldHalf + b.WorldHalf;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
        }

        // Trigger Enter and Exit go to both sides of each pair of enabled box colliders, one a trigger, that starts or stops overlapping.
        internal static void Step()
        {
            var boxes = new List<BoxCollider>();
            foreach (var o in Engine.Live(typeof(BoxCollider)))
                if (((BoxCollider)o).enabled) boxes.Add((BoxCollider)o);
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            // No Rigidbody is needed on either side here, unlike Unity, where a trigger pair needs
            // one on at least one side. Boxes are also treated as axis-aligned, ignoring rotation.
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && Overlap(boxes[i], boxes[j])) now.Add((boxes[i], boxes[j]));
            foreach (var p in now)
                if (!overlapping.Contains(p)) Send(p, m => m.OnTriggerEnter);
            foreach (var p in overlapping)
                if (!now.Contains(p) && p.Item1 != null && p.Item2 != null) Send(p, m => m.OnTriggerExit);
            overlapping = now;
        }

        static void Send((BoxCollider, BoxCollider) p, Func<Messages, System.Reflection.MethodInfo> pick)
        {
            Engine.SendTrigger(p.Item1.gameObject, pick, p.Item2);
            Engine.SendTrigger(p.Item2.gameObject, pick, p.Item1);
        }

        // Hits the enabled BoxCollider whose world x/y extent holds the ray's origin, the nearest along z.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // ray.direction is never read: the ray is taken to point along +z. A box that already
            // holds the origin is hit at distance 0, unlike Unity, which casts along the direction
            // and misses colliders the ray starts inside.
            hitInfo = new RaycastHit();
            float bestDist = float.MaxValue;
            foreach (var o in Engine.Live(typeof(BoxCollider)))
            {
                var b = (BoxCollider)o;
                if (!b.enabled) continue;
                Vector3 c = b.WorldCenter, h = b.WorldHalf;
                if (Math.Abs(ray.origin.x - c.x) > h.x || Math.Abs(ray.origin.y - c.y) > h.y) continue;
                if (c.z + h.z < ray.origin.z) continue;
                float d = Math.Max(0f, c.z - h.z - ray.origin.z);
                if (d > maxDistance || d >= bestDist) continue;
                bestDist = d;
                hitInfo = new RaycastHit { collider = b, distance = d, point = new Vector3(ray.origin.x, ray.origin.y, ray.origin.z + d) };
            }
            return hitInfo.collider != null;
        }
    }
}
