// A plain stand-in for the Unity engine's physics: bodies move by their velocity, and spheres that
// begin to overlap get OnCollisionEnter, with no bounce or other response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class SphereCollider : Component
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        internal static HashSet<(SphereCollider, SphereCollider)> contacts = new HashSet<(SphereCollider, SphereCollider)>();

        // One step of 1/60 s.
        internal static void Step()
        {
            List<GameObject> active = GameObject.Active();
            foreach (GameObject obj in active.Where(g => g.GetComponent<Rigidbody>() != null))
            {
                // Gravity is never added, unlike Unity, where a Rigidbody falls by default.
                obj.transform.position = obj.transform.position + obj.GetComponent<Rigidbody>().velocity / 60;
            }
            List<SphereCollider> spheres = active.Select(g => g.GetComponent<SphereCollider>()).Where(c => c != null).ToList();
            HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < spheres.Count; i++)
            {
                for (int j = i + 1; j < spheres.Count; j++)
                {
                    SphereCollider a = spheres[i], b = spheres[j];
                    // Only the x scale counts; Unity scales a sphere's radius by the largest of
                    // its three axes.
                    float reach = a.radius * a.transform.lossyScale + b.radius * b.transform.lossyScale;
                    bool moving = a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null;
                    if (moving && (a.transform.position - b.transform.position).magnitude < reach)
                    {
                        touching.Add((a, b));
                    }
                }
            }
            foreach ((SphereCollider a, SphereCollider b) in touching.Where(pair => !contacts.Contains(pair)).ToList())
            {
                Collide(a.gameObject, b.gameObject);
                Collide(b.gameObject, a.gameObject);
            }
            contacts = touching;
        }

        static void Collide(GameObject obj, GameObject other)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToList())
            {
                Object.Send(behaviour, "OnCollisionEnter", new Collision { gameObject = other });
            }
        }
    }
}
