// Stand-in for UnityEngine physics: not Unity's code. Sphere and world-aligned box colliders,
// nearest-hit raycasts, sphere overlaps, trigger enter/exit messages each physics step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        internal virtual Vector3 Center => transform.position;
        internal bool Usable => this && enabled && gameObject.activeInHierarchy && !gameObject.IsPrefab;
        internal float MaxScale { get { var s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Center => transform.TransformPoint(center);
        internal float Radius => radius * MaxScale;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center => transform.TransformPoint(center);
        internal Vector3 Half { get { var s = transform.lossyScale; return new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) / 2; } }
        internal Vector3 Closest(Vector3 p)
        {
            Vector3 c = Center, h = Half;
            return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
        }
    }

    /// <summary>Only a component here: it takes no part in physics.</summary>
    public class CharacterController : Component { }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Sets the transform at once, unlike Unity, where MovePosition moves the body during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string name)
        {
            // A name not in the table gets a new layer number, at least 8, and keeps it from then
            // on; Unity instead returns -1 for a layer name that is not defined.
            if (!layers.TryGetValue(name, out int layer)) layers[name] = layer = System.Math.Max(8, layers.Values.Max() + 1);
            return layer;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> All() => Engine.components.OfType<Collider>().Where(c => c.Usable).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray.origin, ray.direction, out hit, maxDistance, ~(1 << 2));
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (var c in All().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float t = Enter(c, origin, d);
                if (t >= 0 && t <= best) { best = t; hit = new RaycastHit { collider = c, distance = t, point = origin + d * t }; }
            }
            return hit.collider != null;
        }

        /// <summary>Distance along the ray where it enters the collider; -1 for a miss or a ray starting inside.</summary>
        static float Enter(Collider c, Vector3 o, Vector3 d)
        {
            if (c is SphereCollider s)
            {
                Vector3 m = o - s.Center;
                float r = s.Radius, b = Vector3.Dot(m, d), q = m.sqrMagnitude - r * r, disc = b * b - q;
                if (q <= 0 || disc < 0) return -1;
                float t = -b - Mathf.Sqrt(disc);
                return t >= 0 ? t : -1;
            }
            if (c is BoxCollider box)
            {
                Vector3 lo = box.Center - box.Half, hi = box.Center + box.Half;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(ds[i]) < 1e-9f) { if (os[i] < los[i] || os[i] > his[i]) return -1; continue; }
                    float a = (los[i] - os[i]) / ds[i], b = (his[i] - os[i]) / ds[i];
                    tmin = Mathf.Max(tmin, Mathf.Min(a, b));
                    tmax = Mathf.Min(tmax, Mathf.Max(a, b));
                }
                return tmin <= tmax && tmin >= 0 ? tmin : -1;
            }
            return -1;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => All().Where(c => Distance(c, position) <= radius).ToArray();

        static float Distance(Collider c, Vector3 p) => c switch
        {
            SphereCollider s => Mathf.Max(0, Vector3.Distance(s.Center, p) - s.Radius),
            BoxCollider b => Vector3.Distance(b.Closest(p), p),
            _ => float.MaxValue,
        };

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider s) return Distance(b, s.Center) <= s.Radius;
            if (b is SphereCollider) return Overlap(b, a);
            if (a is BoxCollider x && b is BoxCollider y)
            {
                Vector3 d = x.Center - y.Center, h = x.Half + y.Half;
                return Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y && Mathf.Abs(d.z) <= h.z;
            }
            return false;
        }

        /// <summary>Sends OnTriggerEnter/OnTriggerExit (disabled scripts too, as Unity does) to both objects of each pair, one a trigger, that starts or stops touching.</summary>
        internal static void Step()
        {
            var all = All();
            var now = new HashSet<(Collider, Collider)>();
            // Pairs here need no Rigidbody, though Unity sends trigger messages only when one of
            // the two objects has one; this stub also never sends OnTriggerStay.
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j]))
                        now.Add((all[i], all[j]));
            var before = touching;
            touching = now;
            foreach (var p in now.Where(p => !before.Contains(p))) Notify(p, "OnTriggerEnter");
            foreach (var p in before.Where(p => !now.Contains(p) && p.Item1.Usable && p.Item2.Usable)) Notify(p, "OnTriggerExit");
        }

        static void Notify((Collider a, Collider b) p, string message)
        {
            foreach (var c in p.a.GetComponents<MonoBehaviour>()) Engine.Send(c, message, p.b);
            foreach (var c in p.b.GetComponents<MonoBehaviour>()) Engine.Send(c, message, p.a);
        }
    }
}
