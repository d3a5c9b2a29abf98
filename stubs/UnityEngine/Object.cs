// A plain stand-in for the Unity engine: objects, components, behaviours and the transform
// hierarchy, with only the members that src/ calls and what the example needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // The copy is active, with copies of the prefab's components; Awake then OnEnable run at once.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Only components are copied, not children, and the rotation argument is ignored;
            // Unity copies the whole hierarchy, applies the rotation and keeps the original's
            // active state.
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.transform.localPosition = position;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                copy.components.Add(component.CopyTo(copy));
            }
            foreach (Component component in copy.components.ToList())
            {
                Send(component, "Awake");
                Send(component, "OnEnable");
            }
            return copy;
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.localPosition, Quaternion.identity);
        }

        // The object is removed at the end of the frame.
        public static void Destroy(GameObject obj)
        {
            PlayerLoop.destroyed.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return GameObject.Active().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        // Calls a message such as Update on a component, whether it is public or private.
        internal static void Send(Component component, string message, params object[] args)
        {
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(component, args);
            }
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool destroyed;
        bool activeSelf = true;

        public string name;
        public string tag = "Untagged";
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity sends OnEnable or OnDisable to the object's behaviours,
            // and this stub sends nothing.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity sends Awake and OnEnable to a new behaviour on an active object at once; this
            // stub sends neither.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal static List<GameObject> Active()
        {
            return all.Where(g => g.activeInHierarchy).ToList();
        }

        /// <summary>
        /// Unity's Find also takes a path such as a/b; here only an exact name matches.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Active().FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Active().FirstOrDefault(g => g.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Active().Where(g => g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        // Quaternion.identity is the only rotation there is, so setting one clears the angles.
        public Quaternion localRotation { set { localEulerAngles = new Vector3(0, 0, 0); } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Keeps the local position, scale and rotation.
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            // Unity's SetParent keeps the world position by default and accepts null; this one
            // keeps local values and throws on null.
            newParent.children.Add(this);
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        internal float lossyScale { get { return localScale.x * (parent == null ? 1 : parent.lossyScale); } }

        // Scales, turns by the yaw and moves a local point.
        Vector3 TransformPoint(Vector3 point)
        {
            return position + Turn(new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z), localEulerAngles.y);
        }

        Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 turned = Turn(point - position, -localEulerAngles.y);
            return new Vector3(turned.x / localScale.x, turned.y / localScale.y, turned.z / localScale.z);
        }

        // Turns about y as Unity does: (0, 0, 1) goes to (sin y, 0, cos y).
        static Vector3 Turn(Vector3 v, float degrees)
        {
            float yaw = degrees * Mathf.PI / 180;
            return new Vector3(v.x * Mathf.Cos(yaw) + v.z * Mathf.Sin(yaw), v.y, v.z * Mathf.Cos(yaw) - v.x * Mathf.Sin(yaw));
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs the routine to its first yield at once; each yield waits for the next physics step.
        public void StartCoroutine(IEnumerator routine)
        {
            // Any yielded value waits one physics step here; in Unity, yield return null waits for
            // the next Update instead.
            if (routine.MoveNext())
            {
                PlayerLoop.coroutines.Add((this, routine));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Does nothing here; Unity adds the named component when the script is added.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public class WaitForFixedUpdate
    {
    }

    // Steps the scene one frame of a fixed 1/60 s, as the engine's player loop does.
    public static class PlayerLoop
    {
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

        public static void Frame()
        {
            Send("FixedUpdate");
            Physics.Step();
            List<(MonoBehaviour owner, IEnumerator routine)> waiting = coroutines;
            coroutines = new List<(MonoBehaviour, IEnumerator)>();
            foreach ((MonoBehaviour owner, IEnumerator routine) in waiting)
            {
                if (!owner.gameObject.destroyed && routine.MoveNext())
                {
                    coroutines.Add((owner, routine));
                }
            }
            Send("Update");
            foreach (GameObject obj in destroyed)
            {
                Remove(obj);
            }
            destroyed.Clear();
            Input.keysDown.Clear();
            Input.mouseDown = false;
        }

        // Empties the scene, as loading another one does.
        public static void Clear()
        {
            GameObject.all.ForEach(g => g.destroyed = true);
            GameObject.all.Clear();
            destroyed.Clear();
            coroutines.Clear();
            Physics.contacts.Clear();
        }

        // Calls Start on behaviours that have not started, before their first message.
        static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in GameObject.Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Object.Send(behaviour, "Start");
                }
                Object.Send(behaviour, message);
            }
        }

        static void Remove(GameObject obj)
        {
            obj.transform.parent?.children.Remove(obj.transform);
            GameObject.all.Remove(obj);
            // No OnDestroy is sent, unlike Unity.
            obj.destroyed = true;
            foreach (Transform child in obj.transform.children.ToList())
            {
                Remove(child.gameObject);
            }
        }
    }
}
