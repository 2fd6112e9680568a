// Stand-in for the Unity engine (not Unity): transforms, sphere colliders with raycasts and collision
// messages, and the camera, light and animator components. Nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        readonly List<Transform> children = new();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        /// <summary>Keeps the local position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position and rotation instead.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // Parent scale is left out here, while Unity scales the local position by it.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles => localRotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
    }

    public class RectTransform : Transform
    {
        public Rect rect;
        public Vector2 anchoredPosition;
    }

    /// <summary>A sphere of <c>radius</c> round its transform.</summary>
    public class Collider : Behaviour
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> contacts = new();

        /// <summary>The nearest enabled collider on the ray, skipping one that holds its origin.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity)
        {
            hit = new RaycastHit { distance = maxDistance };
            foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled))
            {
                Vector3 to = c.transform.position - ray.origin;
                float along = Vector3.Dot(to, ray.direction), r2 = c.radius * c.radius;
                float miss = to.sqrMagnitude - along * along;
                if (to.sqrMagnitude <= r2 || along < 0f || miss > r2)
                    continue;
                float distance = along - System.MathF.Sqrt(r2 - miss);
                if (distance <= hit.distance)
                    hit = new RaycastHit { collider = c, distance = distance };
            }
            return hit.collider != null;
        }

        // Overlapping pairs of enabled colliders, one of them with a Rigidbody, are told on both sides.
        internal static void Contacts()
        {
            Collider[] all = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            HashSet<(Collider, Collider)> now = new();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((all[i].GetComponent<Rigidbody>() != null || all[j].GetComponent<Rigidbody>() != null)
                        && Vector3.Distance(all[i].transform.position, all[j].transform.position) < all[i].radius + all[j].radius)
                        now.Add((all[i], all[j]));
            foreach ((Collider, Collider) pair in now)
                Tell(pair, contacts.Contains(pair) ? "OnCollisionStay" : "OnCollisionEnter");
            foreach ((Collider a, Collider b) pair in contacts)
                if (pair.a && pair.b && !now.Contains(pair))
                    Tell(pair, "OnCollisionExit");
            contacts = now;
        }

        static void Tell((Collider a, Collider b) pair, string message)
        {
            foreach ((Collider self, Collider other) in new[] { pair, (pair.b, pair.a) })
                if (self && other)
                    foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        Engine.Send(m, message, new Collision { collider = other });
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, aspect = 16f / 9f;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            return new Vector3(0.5f + local.x / (half * aspect) / 2f, 0.5f + local.y / half / 2f, local.z);
        }
    }

    public class Light : Behaviour { }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in only: the state last played.</summary>
        public string state;
        public void Play(string stateName) => state = stateName;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
