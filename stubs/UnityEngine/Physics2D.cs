// Stand-in for Unity's 2D physics: not Unity itself. Colliders are boxes and circles at their
// object's world position; Raycast along Vector3.forward (no direction in 2D) is a point query, and
// each frame colliders that begin to overlap get OnTriggerEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        // Layer names by number; the host fills in its own.
        public static readonly string[] layerNames = new string[32];
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
        public static int NameToLayer(string layerName) => Array.IndexOf(layerNames, layerName);
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal Vector2 Center => (Vector2)transform.position + offset;
        // The point of this shape nearest to p: p itself when p is inside.
        internal abstract Vector2 Closest(Vector2 p);
        public bool OverlapPoint(Vector2 p) => Closest(p) == p;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Closest(Vector2 p) => new Vector2(
            Math.Clamp(p.x, Center.x - size.x / 2, Center.x + size.x / 2),
            Math.Clamp(p.y, Center.y - size.y / 2, Center.y + size.y / 2));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Closest(Vector2 p)
        {
            var d = p - Center;
            return d.magnitude <= radius ? p : Center + d * (radius / d.magnitude);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Live() => GameObject.all.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            new RaycastHit2D { collider = Live().FirstOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.OverlapPoint(origin)) };

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca) return (b.Closest(ca.Center) - ca.Center).magnitude <= ca.radius;
            if (b is CircleCollider2D) return Overlap(b, a);
            var (sa, sb) = (((BoxCollider2D)a).size, ((BoxCollider2D)b).size);
            return Math.Abs(a.Center.x - b.Center.x) <= (sa.x + sb.x) / 2 && Math.Abs(a.Center.y - b.Center.y) <= (sa.y + sb.y) / 2;
        }

        internal static void Step()
        {
            var cols = Live();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var pair = (cols[i], cols[j]);
                    if (!Overlap(cols[i], cols[j])) continue;
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    Enter(cols[i], cols[j]);
                    Enter(cols[j], cols[i]);
                }
            touching = now;
        }

        static void Enter(Collider2D self, Collider2D other)
        {
            foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b.isOn) b.Send("OnTriggerEnter2D", other);
        }
    }
}
