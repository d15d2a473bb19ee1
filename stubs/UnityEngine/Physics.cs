// Stand-in for the Unity engine (not Unity's code): colliders as boxes and Physics.Raycast against them with layer
// masks, and OnCollisionEnter when the colliders of an object with a Rigidbody come to touch others (forces are not
// simulated), written from the callers in src.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float distance;
            bool hit = bounds.IntersectRay(ray, out distance) && distance <= maxDistance;
            hitInfo = hit ? new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = this } : new RaycastHit();
            return hit;
        }

        // The box in world space.
        public virtual Bounds bounds
        {
            get { return new Bounds(Vector3.zero, Vector3.one).ToWorld(transform); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(center, size).ToWorld(transform); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        public override Bounds bounds
        {
            // The height always runs along the local y axis here, while Unity's capsule can also
            // lie along x or z.
            get { return new Bounds(center, new Vector3(radius * 2f, height, radius * 2f)).ToWorld(transform); }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        public override Bounds bounds
        {
            get { return (sharedMesh == null ? new Bounds(Vector3.zero, Vector3.zero) : sharedMesh.bounds).ToWorld(transform); }
        }
    }

    // A box of the RectTransform's size, in its plane.
    public class Collider2D : Behaviour
    {
        public bool OverlapPoint(Vector2 point)
        {
            RectTransform rect = transform as RectTransform;
            Vector3 local = transform.InverseTransformPoint(point);
            // An object without a RectTransform counts every point as inside, unlike Unity, which
            // tests the collider's own shape.
            return rect == null || rect.rect.Contains(local);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    // Gives its object's colliders collisions with the others.
    public class Rigidbody : Component
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }

        internal ContactPoint[] contacts = new ContactPoint[0];

        public ContactPoint GetContact(int index)
        {
            return contacts[index];
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }

        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // After FixedUpdate: each pair of enabled colliders that has come to touch, one of them under a Rigidbody, gets
        // OnCollisionEnter on both objects.
        internal static void Step()
        {
            // Only the first touch of a pair is reported, while Unity also sends OnCollisionStay
            // while the touch lasts and OnCollisionExit when it ends.
            List<Object> bodies = new List<Object>(Engine.FindAll(typeof(Rigidbody)));
            if (bodies.Count == 0)
            {
                touching.Clear();
                return;
            }
            List<(Collider collider, Bounds box)> all = new List<(Collider, Bounds)>();
            foreach (Object o in Engine.FindAll(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.enabled)
                {
                    all.Add((c, c.bounds));
                }
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Object o in bodies)
            {
                Rigidbody body = (Rigidbody)o;
                foreach ((Collider own, Bounds a) in all)
                {
                    if (!Under(own.transform, body.transform))
                    {
                        continue;
                    }
                    foreach ((Collider other, Bounds b) in all)
                    {
                        if (!Under(other.transform, body.transform) && Overlap(a, b) && now.Add((own, other)) && !touching.Contains((own, other)))
                        {
                            // The contact is the centre of the boxes' overlap: x ranges 0..2 and
                            // 1..3 give (max(0,1) + min(2,3)) / 2 = 1.5, while Unity reports
                            // points on the touching surfaces.
                            Vector3 point = new Vector3(Mathf.Max(a.min.x, b.min.x) + Mathf.Min(a.max.x, b.max.x), Mathf.Max(a.min.y, b.min.y) + Mathf.Min(a.max.y, b.max.y), Mathf.Max(a.min.z, b.min.z) + Mathf.Min(a.max.z, b.max.z)) * 0.5f;
                            Enter(own.gameObject, other.gameObject, point);
                            Enter(other.gameObject, own.gameObject, point);
                        }
                    }
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static bool Under(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
            {
                if (t == root)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        private static void Enter(GameObject go, GameObject other, Vector3 point)
        {
            Collision collision = new Collision { gameObject = other, contacts = new[] { new ContactPoint { point = point } } };
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (!b.destroyed && go.activeInHierarchy)
                {
                    Engine.Send(b, "OnCollisionEnter", collision);
                }
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Object o in Engine.FindAll(typeof(Collider)))
            {
                Collider c = (Collider)o;
                RaycastHit hit;
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = hit;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity, ~(1 << 2));
        }
    }
}
