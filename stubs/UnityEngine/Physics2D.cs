// Stand-in for Unity's UnityEngine (Collider2D, Physics2D): box colliders as world rectangles, trigger enter/exit by overlap, no bodies.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Trigger messages reach any overlapping pair on different GameObjects that has a trigger on
    /// either side, whereas Unity also needs a Rigidbody2D on one of the two.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Rect Local => new Rect(-0.5f, -0.5f, 1, 1);

        public Bounds bounds
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return new Bounds();
                Rect r = Local;
                Vector3 s = transform.lossyScale, p = transform.position;
                Vector3 a = p + Vector3.Scale(new Vector2(r.x, r.y) + offset, s), b = p + Vector3.Scale(new Vector2(r.x + r.width, r.y + r.height) + offset, s);
                var result = new Bounds();
                result.SetMinMax(Vector3.Min(a, b), Vector3.Max(a, b));
                return result;
            }
        }

        /// <summary>
        /// Tested on the current bounds at call time, whereas Unity uses the contacts from the last
        /// physics step.
        /// </summary>
        public bool IsTouching(Collider2D other) => on && other != null && other.on && Physics2D.Overlap(bounds, other.bounds);

        void OnEnable() => Physics2D.colliders.Add(this);
        void OnDisable() => Physics2D.colliders.Remove(this);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Rect Local => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        /// <summary>
        /// A polygon acts as the rectangle around its points, so hits inside that box but outside
        /// the shape still count, unlike Unity.
        /// </summary>
        internal override Rect Local
        {
            get
            {
                if (points.Length == 0) return base.Local;
                var b = new Bounds(points[0], Vector3.zero);
                foreach (Vector2 p in points) b.Encapsulate(p);
                return new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
            }
        }
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static Dictionary<(int, int), (Collider2D a, Collider2D b)> contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        internal static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        internal static bool Contains(Bounds b, Vector2 p) => p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;

        internal static void Step()
        {
            Collider2D[] all = colliders.ToArray();
            var now = new Dictionary<(int, int), (Collider2D a, Collider2D b)>();
            if (System.Array.Exists(all, c => c.isTrigger))
            {
                var box = System.Array.ConvertAll(all, c => c.bounds);
                for (int i = 0; i < all.Length; i++)
                    if (all[i].isTrigger)
                        for (int j = 0; j < all.Length; j++)
                            if (all[i].gameObject != all[j].gameObject && Overlap(box[i], box[j]))
                            {
                                Collider2D a = all[i], b = all[j];
                                if (a.GetInstanceID() > b.GetInstanceID()) (a, b) = (b, a);
                                now[(a.GetInstanceID(), b.GetInstanceID())] = (a, b);
                            }
            }
            if (now.Count == 0 && contacts.Count == 0) return;
            var old = contacts;
            contacts = now;
            foreach (var pair in old)
                if (!now.ContainsKey(pair.Key)) Message("OnTriggerExit2D", pair.Value.a, pair.Value.b);
            foreach (var pair in now)
                if (!old.ContainsKey(pair.Key)) Message("OnTriggerEnter2D", pair.Value.a, pair.Value.b);
        }

        static void Message(string name, Collider2D a, Collider2D b)
        {
            Engine.Send(a.gameObject, name, b);
            Engine.Send(b.gameObject, name, a);
        }

        internal static Collider2D FrontColliderAt(Vector2 point)
        {
            Collider2D best = null;
            float bestZ = 0, bestArea = 0;
            foreach (Collider2D c in colliders)
            {
                Bounds b = c.bounds;
                if (!Contains(b, point)) continue;
                float z = c.transform.position.z, area = b.size.x * b.size.y;
                if (best == null || z < bestZ || z == bestZ && area < bestArea) (best, bestZ, bestArea) = (c, z, area);
            }
            return best;
        }

        internal static void Clear() => contacts.Clear();
    }
}
