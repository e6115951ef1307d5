// Stand-in for Unity's physics queries: colliders as world-space boxes, ray, box and sphere casts, trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { value = intVal };
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // The world box of a local box, as the axis-aligned box around its eight transformed corners.
        protected Bounds WorldBox(Vector3 center, Vector3 size)
        {
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBox(center, size); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        public override Bounds bounds
        {
            // Unlike Unity, which tests the capsule's real shape, this stub treats a capsule as
            // the axis-aligned box around it, so rays can hit near its corners.
            get { return WorldBox(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
        }
    }

    public class CharacterController : CapsuleCollider
    {
        /// <summary>
        /// Unity's SimpleMove applies gravity, collides with the scene and returns whether the
        /// controller is grounded; this stub only shifts the position horizontally and always
        /// returns true.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;

        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        private static List<Collider> Colliders(int layerMask)
        {
            return Engine.ActiveComponents().OfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, Vector3.zero, direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Hits(origin, Vector3.zero, direction, maxDistance, DefaultRaycastLayers).ToArray();
        }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance, int layerMask)
        {
            // Unity sweeps the rotated box itself, but this stub sweeps the axis-aligned box that
            // encloses it, so a rotated box reaches a little further.
            var box = new Bounds(center, Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                box.Encapsulate(center + orientation * new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z));
            }
            return Cast(center, box.extents, direction, out hitInfo, maxDistance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Unlike Unity, which tests each collider's real shape, this stub tests the sphere
            // against each collider's axis-aligned bounds.
            return Colliders(AllLayers).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
        }

        private static bool Cast(Vector3 origin, Vector3 extents, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = Hits(origin, extents, direction, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        // A box swept along the ray hits what the ray hits against each collider's box grown by the box's
        // extents. As in Unity, a collider that already holds the start of the cast is not hit.
        private static IEnumerable<RaycastHit> Hits(Vector3 origin, Vector3 extents, Vector3 direction, float maxDistance, int layerMask)
        {
            var ray = new Ray(origin, direction);
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                b.size += extents * 2f;
                if (!b.Contains(origin) && b.IntersectRay(ray, out float distance) && distance <= maxDistance)
                {
                    yield return new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) };
                }
            }
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;
        }

        /// <summary>
        /// Unity sends trigger messages only when at least one of the two objects has a Rigidbody,
        /// but this stub needs none, so any trigger overlapping another collider counts.
        /// </summary>
        internal static void UpdateTriggers()
        {
            List<Collider> all = Colliders(AllLayers);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(all[i].bounds, all[j].bounds))
                    {
                        now.Add((all[i], all[j]));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(a, b, message);
            }
            foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p)).ToList())
            {
                if (a && b)
                {
                    Send(a, b, "OnTriggerExit");
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Send(Collider a, Collider b, string message)
        {
            foreach ((Collider to, Collider other) in new[] { (a, b), (b, a) })
            {
                if (to && other)
                {
                    foreach (MonoBehaviour mb in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (Engine.FindMessage(mb.GetType(), message, 1) != null && mb)
                        {
                            try
                            {
                                Engine.Call(mb, message, other);
                            }
                            catch (System.Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                    }
                }
            }
        }

        internal static void ClearTriggers()
        {
            touching.Clear();
        }
    }
}
