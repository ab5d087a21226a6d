// Stand-in for Unity's Physics 2D, so that the game's scripts run outside the engine: box colliders,
// line and ray casts, box overlaps, rigidbodies that move by their velocity (no gravity, no push-out)
// and OnCollisionEnter2D when two colliders begin to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        internal abstract Vector2 Min { get; }
        internal abstract Vector2 Max { get; }
    }

    /// <summary>An axis-aligned box centred on its transform's world position plus offset.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        internal override Vector2 Min => (Vector2)transform.position + offset - size / 2f;
        internal override Vector2 Max => (Vector2)transform.position + offset + size / 2f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float angularVelocity;
        public bool simulated = true;
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) => collider = other;

        /// <summary>The other collider of the contact.</summary>
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D hit) => collider = hit;

        /// <summary>What was hit, or null for nothing.</summary>
        public Collider2D collider { get; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The nearest collider in the mask that the segment touches; one that holds start
        /// counts, at distance 0.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Collider2D nearest = null;
            float best = float.PositiveInfinity;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float at = Enter(start, end - start, c.Min, c.Max);
                if (at < best) (best, nearest) = (at, c);
            }
            return new RaycastHit2D(nearest);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            Linecast(origin, origin + direction.normalized * distance, layerMask);

        /// <summary>Every collider in the mask that overlaps the box; only a cast of distance 0 is served.</summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            Vector2 min = origin - size / 2f, max = origin + size / 2f;
            return Colliders(layerMask).Where(c => Overlap(min, max, c.Min, c.Max)).Select(c => new RaycastHit2D(c)).ToArray();
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ignore) ignored.Add((collider1, collider2));
            else ignored.ExceptWith(new[] { (collider1, collider2), (collider2, collider1) });
        }

        internal static void Clear()
        {
            ignored.Clear();
            touching.Clear();
        }

        /// <summary>Moves the simulated bodies, then reports the contacts that began in this frame.</summary>
        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody2D body in Engine.scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(Moving).ToList())
            {
                body.transform.position += (Vector3)(body.linearVelocity * deltaTime);
            }
            List<Collider2D> all = Colliders(~0);
            var now = new HashSet<(Collider2D, Collider2D)>();
            var began = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !Overlap(a.Min, a.Max, b.Min, b.Max)) continue;
                    now.Add((a, b));
                    bool known = touching.Contains((a, b)) || touching.Contains((b, a));
                    bool skip = ignored.Contains((a, b)) || ignored.Contains((b, a));
                    if (!known && !skip && (Moving(a.GetComponent<Rigidbody2D>()) || Moving(b.GetComponent<Rigidbody2D>()))) began.Add((a, b));
                }
            }
            touching = now;
            foreach (var (a, b) in began)
            {
                foreach (MonoBehaviour m in a.GetComponents<MonoBehaviour>()) m.Send("OnCollisionEnter2D", new Collision2D(b));
                foreach (MonoBehaviour m in b.GetComponents<MonoBehaviour>()) m.Send("OnCollisionEnter2D", new Collision2D(a));
            }
        }

        static bool Moving(Rigidbody2D body) => !(body is null) && body.simulated;

        static List<Collider2D> Colliders(int layerMask) =>
            Engine.scene.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        static bool Overlap(Vector2 minA, Vector2 maxA, Vector2 minB, Vector2 maxB) =>
            minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y;

        /// <summary>The fraction of the segment from p along d at which it first touches the box,
        /// or infinity when it does not.</summary>
        static float Enter(Vector2 p, Vector2 d, Vector2 min, Vector2 max)
        {
            float first = 0f, last = 1f;
            foreach (var (from, along, lo, hi) in new[] { (p.x, d.x, min.x, max.x), (p.y, d.y, min.y, max.y) })
            {
                if (along == 0f)
                {
                    if (from < lo || from > hi) return float.PositiveInfinity;
                    continue;
                }
                float a = (lo - from) / along, b = (hi - from) / along;
                first = Math.Max(first, Math.Min(a, b));
                last = Math.Min(last, Math.Max(a, b));
            }
            return first <= last ? first : float.PositiveInfinity;
        }
    }
}
