// Stand-in for the Unity engine, so that the game's scripts run outside it: objects, components,
// the frame loop and the messages it sends by name. Written from its callers in src/ and example/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Object
    {
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Engine.Clone(original, null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Wake(Engine.Tree(clone));
            return clone;
        }
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject clone = Engine.Clone(original, parent);
            Engine.Wake(Engine.Tree(clone));
            return clone;
        }
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here: a component fails the cast with
            // InvalidCastException, whereas Unity removes the component.
            Engine.destroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }
        public GameObject gameObject => this;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (T found in t.gameObject.GetComponents<T>())
                    return found;
            return default;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class StateMachineBehaviour { }

    // What the engine does between the scripts: the host registers scenes, presses keys, reports
    // contacts and runs frames through these members.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        // Drops the current scene's objects and builds the one SceneManager.LoadScene asked for.
        public static void LoadScene(int buildIndex)
        {
            // Old objects are dropped without the OnDisable and OnDestroy that Unity would send.
            objects.Clear();
            destroyed.Clear();
            awoken.Clear();
            started.Clear();
            SceneManager.active = buildIndex;
            scenes[buildIndex]();
            Begin();
        }

        // A prefab is kept out of the scene: it takes part in no frame, only its copies do.
        public static void MakePrefab(GameObject prefab)
        {
            foreach (GameObject g in Tree(prefab))
                objects.Remove(g);
        }

        public static void Press(KeyCode key) => keysDown.Add(key);

        // The physics reports that two colliders begin or stop touching; a trigger on either side
        // makes it a trigger message.
        public static void Contact(Collider2D a, Collider2D b, bool begin)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + (begin ? "Enter2D" : "Exit2D");
            Send(a.gameObject, message, trigger ? b : new Collision2D(b));
            Send(b.gameObject, message, trigger ? a : new Collision2D(a));
        }

        public static void Frame()
        {
            Begin();
            // FixedUpdate runs exactly once per frame here, while Unity may run it zero or several
            // times depending on frame time.
            Each("FixedUpdate");
            foreach (Rigidbody2D body in objects.SelectMany(g => g.GetComponents<Rigidbody2D>()))
                body.Step(Time.deltaTime);
            Each("Update");
            Each("LateUpdate");
            Time.time += Time.deltaTime;
            // Destroyed objects get no OnDisable or OnDestroy here, unlike Unity.
            foreach (GameObject g in destroyed)
            {
                g.transform.parent = null;
                foreach (GameObject d in Tree(g))
                    objects.Remove(d);
            }
            destroyed.Clear();
            keysDown.Clear();
            if (SceneManager.pending >= 0)
            {
                LoadScene(SceneManager.pending);
                SceneManager.pending = -1;
            }
        }

        // Calls a message on every script of the object that has it, with the argument when it
        // takes one, as SendMessage does.
        internal static void Send(GameObject target, string message, object argument = null)
        {
            foreach (MonoBehaviour m in target.GetComponents<MonoBehaviour>())
                Send(m, message, argument);
        }

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.SelectMany(child => Tree(child.gameObject)));

        internal static void Wake(IEnumerable<GameObject> gameObjects)
        {
            foreach (MonoBehaviour m in Scripts(gameObjects))
                if (awoken.Add(m))
                {
                    Send(m, "Awake");
                    if (m.enabled)
                        Send(m, "OnEnable");
                }
        }

        // Awake, OnEnable and Start for the scripts that have not had them yet.
        static void Begin()
        {
            Wake(objects);
            foreach (MonoBehaviour m in Scripts(objects))
                if (m.enabled && started.Add(m))
                    Send(m, "Start");
        }

        static List<MonoBehaviour> Scripts(IEnumerable<GameObject> gameObjects) =>
            gameObjects.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();

        static void Each(string message)
        {
            foreach (MonoBehaviour m in Scripts(objects))
                if (m.enabled && started.Contains(m))
                    Send(m, message);
        }

        // As in Unity, an exception in one script is logged and the others go on.
        static void Send(MonoBehaviour m, string message, object argument = null)
        {
            MethodInfo method = m.GetType().GetMethod(message, Members);
            if (method == null)
                return;
            try
            {
                method.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        // Instantiate: the object with its children and components, serialized fields copied and
        // references inside the copied tree pointed at the copies.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            // A field holding a class instance or a dictionary ends up shared between the original
            // and the clone, where Unity would copy a serializable class and leave a dictionary
            // unset; only arrays and generic lists get new containers.
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = Copy(original, parent, map);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component from)
                    for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                            if ((f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField)))
                                f.SetValue(pair.Value, Remap(f.GetValue(from), map));
            return root;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.transform.parent = parent;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip(1))
            {
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in original.transform)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (map.TryGetValue(value, out object mapped))
                return mapped;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds per frame, unlike Unity's measured frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Numbered from 0 in this order, so the values differ from Unity's KeyCode, where A is 97; the
    /// names parse the same.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        public static bool anyKeyDown => Engine.keysDown.Count > 0;
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // Set by Quit; the host ends when it sees it.
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }
}
