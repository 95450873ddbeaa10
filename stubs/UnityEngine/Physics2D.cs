// Stand-in for Unity's Physics2D, RaycastHit2D and CapsuleDirection2D: the physics step, contact messages and circle sweeps.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CapsuleDirection2D { Vertical }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        // Sweeps a circle of radius max(size)/2 from origin along direction; the nearest hit on an enabled collider
        // of an active object in layerMask. A cast starting inside a collider hits it at distance 0 with the surface
        // normal pointing at the origin; a collider centred on the origin (the caster's own) is left out.
        public static RaycastHit2D CapsuleCast(Vector2 origin, Vector2 size, CapsuleDirection2D capsuleDirection, float angle,
            Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            // The capsule is swept as a circle, and capsuleDirection and angle are ignored,
            // whereas Unity sweeps a real capsule turned by angle.
            float r = Mathf.Max(size.x, size.y) / 2;
            var d = direction.normalized;
            var best = new RaycastHit2D { distance = Mathf.Infinity };
            foreach (var col in Engine.colliders)
            {
                if (!col.Usable || ((1 << col.go.layer) & layerMask) == 0) continue;
                if ((col.Center - origin).sqrMagnitude < 1e-8f) continue;
                if (Sweep(col, origin, r, d, out float t, out var n, out var p) && t <= distance && t < best.distance)
                    best = new RaycastHit2D { collider = col, distance = t, normal = n, point = p };
            }
            return best.collider == null ? default : best;
        }

        static bool Sweep(Collider2D col, Vector2 o, float r, Vector2 d, out float t, out Vector2 n, out Vector2 p)
        {
            t = Mathf.Infinity; n = default; p = default;
            if (col is CircleCollider2D cc)
            {
                var c = cc.Center;
                float R = cc.WorldRadius;
                var m = o - c;
                if (m.sqrMagnitude < (r + R) * (r + R))
                {
                    t = 0; n = m.normalized; p = c + n * R;
                    return true;
                }
                if (!RayCircle(o, d, c, r + R, out t)) return false;
                n = (o + d * t - c).normalized;
                p = c + n * R;
                return true;
            }
            col.GetAabb(out var min, out var max);
            var q = new Vector2(Mathf.Clamp(o.x, min.x, max.x), Mathf.Clamp(o.y, min.y, max.y));
            if ((o - q).sqrMagnitude < r * r)
            {
                t = 0; p = q;
                if (o != q) n = (o - q).normalized;
                else
                {
                    float l = o.x - min.x, rt = max.x - o.x, b = o.y - min.y, tp = max.y - o.y, least = Mathf.Min(Mathf.Min(l, rt), Mathf.Min(b, tp));
                    n = least == l ? Vector2.left : least == rt ? Vector2.right : least == b ? Vector2.down : Vector2.up;
                }
                return true;
            }
            float tt;
            if (d.x > 0 && InRange(tt = (min.x - r - o.x) / d.x, o.y + tt * d.y, min.y, max.y, t)) { t = tt; n = Vector2.left; }
            if (d.x < 0 && InRange(tt = (max.x + r - o.x) / d.x, o.y + tt * d.y, min.y, max.y, t)) { t = tt; n = Vector2.right; }
            if (d.y > 0 && InRange(tt = (min.y - r - o.y) / d.y, o.x + tt * d.x, min.x, max.x, t)) { t = tt; n = Vector2.down; }
            if (d.y < 0 && InRange(tt = (max.y + r - o.y) / d.y, o.x + tt * d.x, min.x, max.x, t)) { t = tt; n = Vector2.up; }
            foreach (var k in new[] { min, max, new Vector2(min.x, max.y), new Vector2(max.x, min.y) })
                if (RayCircle(o, d, k, r, out tt) && tt < t) { t = tt; n = (o + d * tt - k) / r; }
            if (float.IsInfinity(t)) return false;
            p = o + d * t - n * r;
            return true;
        }

        static bool InRange(float t, float v, float lo, float hi, float best) => t >= 0 && t < best && v >= lo && v <= hi;

        static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float radius, out float t)
        {
            t = 0;
            if (d == Vector2.zero) return false;
            var m = o - c;
            float b = Vector2.Dot(m, d), disc = b * b - (m.sqrMagnitude - radius * radius);
            if (disc < 0) return false;
            t = -b - Mathf.Sqrt(disc);
            return t >= 0;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is BoxCollider2D && b is CircleCollider2D) (a, b) = (b, a);
            if (a is CircleCollider2D ca)
            {
                float ra = ca.WorldRadius;
                var c = ca.Center;
                if (b is CircleCollider2D cb) return (c - cb.Center).sqrMagnitude < (ra + cb.WorldRadius) * (ra + cb.WorldRadius);
                b.GetAabb(out var min, out var max);
                var q = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
                return (c - q).sqrMagnitude < ra * ra;
            }
            a.GetAabb(out var amin, out var amax);
            b.GetAabb(out var bmin, out var bmax);
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y;
        }

        // One physics step: move the bodies, then OnCollisionEnter2D/OnCollisionExit2D for pairs that start/stop overlapping.
        internal static void Step(float dt)
        {
            Engine.bodies.RemoveAll(b => b.destroyed);
            // A dynamic body moves on its own, as in Unity: its world pose is not carried by a moving parent's body.
            var moving = Engine.bodies.FindAll(b => b.go.activeInHierarchy && !b.go.IsPrefab);
            var poses = moving.ConvertAll(b => (b.transform.position, b.transform.WorldAngle));
            for (int i = 0; i < moving.Count; i++) moving[i].Step(dt, poses[i].position, poses[i].WorldAngle);

            Engine.colliders.RemoveAll(c => c.destroyed);
            var cols = new List<(Collider2D c, Vector2 min, Vector2 max, Rigidbody2D rb)>();
            foreach (var c in Engine.colliders)
                if (c.Usable)
                {
                    c.GetAabb(out var min, out var max);
                    cols.Add((c, min, max, c.attachedRigidbody));
                }
            cols.Sort((x, y) => x.min.x.CompareTo(y.min.x));
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count && cols[j].min.x < cols[i].max.x; j++)
                {
                    var (a, amin, amax, ra) = cols[i];
                    var (b, bmin, bmax, rb) = cols[j];
                    if (amin.y >= bmax.y || bmin.y >= amax.y || ra == rb) continue;
                    if (Overlap(a, b)) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            var old = contacts;
            contacts = now;
            // Only enter and exit are sent, whereas Unity also sends OnCollisionStay2D on each
            // step while a pair keeps touching.
            foreach (var pair in now) if (!old.Contains(pair)) Notify(pair, "OnCollisionEnter2D");
            foreach (var pair in old) if (!now.Contains(pair)) Notify(pair, "OnCollisionExit2D");
        }

        static void Notify((Collider2D a, Collider2D b) pair, string message)
        {
            Notify(pair.a, pair.b, message);
            Notify(pair.b, pair.a, message);
        }

        // Sends to the scripts on 'self's object and, as Unity does, on its rigidbody's object.
        static void Notify(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed || !self.go.activeInHierarchy) return;
            var info = new Collision2D { collider = other };
            var targets = new List<GameObject> { self.go };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.go != self.go) targets.Add(rb.go);
            foreach (var go in targets)
                foreach (var c in go.comps.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Engine.Send(mb, message, info);
        }

        // The collider under a screen pixel for OnMouseDown (nearest to the camera first, then the latest made).
        internal static Collider2D TopmostAt(Vector2 pixel)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            var w = (Vector2)cam.ScreenToWorldPoint(pixel);
            Collider2D best = null;
            foreach (var c in Engine.colliders)
                if (c.Usable && c.go.layer != 2 && c.Contains(w) && (best == null || c.transform.position.z <= best.transform.position.z))
                    best = c;
            return best;
        }
    }
}
