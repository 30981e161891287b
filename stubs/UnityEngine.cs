// Stand-in for the Unity engine (a plain stand-in, not the engine): a scene of root GameObjects,
// transforms with parents, components with Awake/Start/Update, coroutines over simulated time,
// Destroy at the end of the frame, Resources.Load from the project's Resources folder (one text
// line per prefab node: "path/of/node | x y z | rx ry rz | Component ..."), Instantiate and
// SceneManager. EngineLoop.Step runs one frame of what the player loop runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Scene objects here get Awake, Start, Update and LateUpdate but never OnEnable, OnDisable or
    /// OnDestroy, which Unity sends. Coroutines resume after LateUpdate, while Unity resumes them
    /// after Update and before LateUpdate.
    /// </summary>
    public class Object
    {
        private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal bool destroyed;

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!a && !b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                EngineLoop.destroyQueue.Add(obj);
            }
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.transform.parent = null;
                EngineLoop.roots.Remove(go);
                go.destroyTree();
            }
            else
            {
                // Destroying a component here removes it and flags it but leaves a MonoBehaviour's
                // coroutines running, while Unity stops them when the component is destroyed.
                Component c = (Component)obj;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            // cloneTree builds each copied component afresh with its type's constructor, so none
            // of the original's field values reach the clone, unlike Unity's Instantiate, which
            // copies serialized fields.
            GameObject clone = original.cloneTree(parent);
            clone.name = original.name + "(Clone)";
            if (clone.activeInHierarchy)
            {
                clone.awakeTree();
            }
            return clone;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        private bool active = true;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            EngineLoop.roots.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && ((object)transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                awakeTree();
            }
            else if (was && !activeInHierarchy)
            {
                stopTreeCoroutines();
            }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (inScene && activeInHierarchy)
            {
                c.awake();
            }
            return c;
        }

        public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            List<T> found = new List<T>();
            if (activeInHierarchy)
            {
                found.AddRange(components.OfType<T>());
                foreach (Transform child in transform.children)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return found.ToArray();
        }

        /// <summary>A name, or an "a/b/c" path from a root; active objects only.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in EngineLoop.roots.ToArray())
            {
                if (!root.inScene || !root.activeSelf || root.destroyed)
                {
                    continue;
                }
                if (name.Contains("/"))
                {
                    int cut = name.IndexOf('/');
                    if (root.name == name.Substring(0, cut))
                    {
                        Transform t = root.transform.Find(name.Substring(cut + 1));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                else
                {
                    GameObject found = root.findActive(name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private GameObject findActive(string name)
        {
            if (!activeSelf)
            {
                return null;
            }
            if (this.name == name)
            {
                return this;
            }
            foreach (Transform child in transform.children)
            {
                GameObject found = child.gameObject.findActive(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal void awakeTree()
        {
            if (!inScene || !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                c.awake();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.awakeTree();
            }
        }

        private void stopTreeCoroutines()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>())
            {
                b.StopAllCoroutines();
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.stopTreeCoroutines();
            }
        }

        internal void destroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.destroyTree();
            }
            foreach (Component c in components)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    b.StopAllCoroutines();
                }
                c.destroyed = true;
            }
            destroyed = true;
        }

        internal GameObject cloneTree(Transform parent)
        {
            GameObject clone = new GameObject(name);
            clone.active = active;
            clone.layer = layer;
            clone.tag = tag;
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            foreach (Component c in components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.cloneTree(clone.transform);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        internal bool awoken;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }

        internal virtual void awake() { awoken = true; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        internal float waitUntil;
        internal int frame;
        internal Coroutine waitFor;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool started;

        internal void send(string message)
        {
            MethodInfo m;
            string key = GetType().FullName + ":" + message;
            if (!messages.TryGetValue(key, out m))
            {
                for (Type t = GetType(); t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = m;
            }
            if (m != null)
            {
                try
                {
                    m.Invoke(this, null);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal override void awake()
        {
            if (!awoken)
            {
                awoken = true;
                EngineLoop.behaviours.Add(this);
                send("Awake");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.routines.Push(routine);
            coroutines.Add(c);
            EngineLoop.advance(this, c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if ((object)_parent != null)
                {
                    _parent.children.Remove(this);
                }
                else
                {
                    EngineLoop.roots.Remove(gameObject);
                }
                bool wasActive = gameObject.activeInHierarchy;
                _parent = value;
                if ((object)value != null)
                {
                    value.children.Add(this);
                    gameObject.inScene = value.gameObject.inScene;
                }
                else
                {
                    EngineLoop.roots.Add(gameObject);
                }
                position = p;
                rotation = r;
                if (!wasActive && gameObject.activeInHierarchy)
                {
                    gameObject.awakeTree();
                }
            }
        }

        public Vector3 lossyScale { get { return (object)_parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return (object)_parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)_parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
        public void LookAt(Transform target) { LookAt(target.position); }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A relative path of child names; inactive children too.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720 here, while Unity reports the real window or
        /// display size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Warnings go to the console as plain log lines, without the warning level that Unity
        /// gives them.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
    }

    public static class RenderSettings
    {
        public static bool fog = true;
    }

    public static class LayerMask
    {
        private static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// An unknown name is added as a new layer and gets that index, while Unity returns -1 for
        /// a layer name that is not defined.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!layers.Contains(name))
            {
                layers.Add(name);
            }
            return layers.IndexOf(name);
        }
    }

    public static class SortingLayer
    {
        public static int NameToID(string name) { return name == "Default" ? 0 : StringComparer.Ordinal.GetHashCode(name) & 0xffff; }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Combine does nothing here, while Unity merges the static meshes under root for static
        /// batching.
        /// </summary>
        public static void Combine(GameObject root) { }
    }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static Dictionary<string, Type> componentTypes;

        /// <summary>The prefab at path (its text file under the Resources folder), null where none.</summary>
        public static Object Load(string path)
        {
            // Each call builds a new prefab from the text file, while Unity hands back the same
            // loaded asset on repeated loads.
            string file = Path.Combine(root, path + ".txt");
            if (!File.Exists(file))
            {
                return null;
            }
            GameObject prefab = new GameObject(Path.GetFileName(path));
            EngineLoop.roots.Remove(prefab);
            prefab.inScene = false;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.Split('|');
                Transform node = prefab.transform;
                if (parts[0].Trim() != ".")
                {
                    foreach (string name in parts[0].Trim().Split('/'))
                    {
                        Transform child = node.Find(name);
                        if (child == null)
                        {
                            GameObject go = new GameObject(name);
                            go.transform.parent = node;
                            child = go.transform;
                        }
                        node = child;
                    }
                }
                if (parts.Length > 1 && parts[1].Trim().Length > 0)
                {
                    node.localPosition = vector(parts[1]);
                }
                if (parts.Length > 2 && parts[2].Trim().Length > 0)
                {
                    node.localRotation = Quaternion.Euler(vector(parts[2]));
                }
                if (parts.Length > 3)
                {
                    foreach (string type in parts[3].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        node.gameObject.AddComponent(componentType(type));
                    }
                }
            }
            return prefab;
        }

        private static Vector3 vector(string text)
        {
            float[] v = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }

        private static Type componentType(string name)
        {
            if (componentTypes == null)
            {
                componentTypes = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract))
                    {
                        componentTypes[t.Name] = t;
                    }
                }
            }
            Type type;
            if (!componentTypes.TryGetValue(name, out type))
            {
                throw new InvalidDataException("no component type " + name);
            }
            return type;
        }

        /// <summary>
        /// Unloading does nothing here, while Unity frees assets that are no longer referenced and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    /// <summary>The player loop: EngineLoop.Step runs one frame.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();

        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] live = behaviours.ToArray();
            foreach (MonoBehaviour b in live)
            {
                if (b && b.enabled && b.gameObject.activeInHierarchy && !b.started)
                {
                    b.started = true;
                    b.send("Start");
                }
            }
            foreach (string message in new[] { "Update", "LateUpdate" })
            {
                foreach (MonoBehaviour b in live)
                {
                    if (b && b.enabled && b.started && b.gameObject.activeInHierarchy)
                    {
                        b.send(message);
                    }
                }
            }
            foreach (MonoBehaviour b in live)
            {
                foreach (Coroutine c in b.coroutines.ToArray())
                {
                    if (b && !c.done && (c.waitFor == null || c.waitFor.done) && Time.time + 1e-4f >= c.waitUntil && Time.frameCount > c.frame)
                    {
                        advance(b, c);
                    }
                }
            }
            Object[] dead = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in dead)
            {
                Object.DestroyImmediate(o);
            }
        }

        internal static void advance(MonoBehaviour owner, Coroutine c)
        {
            c.waitFor = null;
            while (!c.done)
            {
                IEnumerator routine = c.routines.Peek();
                if (!routine.MoveNext())
                {
                    c.routines.Pop();
                    if (c.routines.Count == 0)
                    {
                        c.done = true;
                        owner.coroutines.Remove(c);
                    }
                    continue;
                }
                object current = routine.Current;
                WaitForSeconds wait = current as WaitForSeconds;
                if (current is IEnumerator)
                {
                    c.routines.Push((IEnumerator)current);
                    continue;
                }
                c.waitFor = current as Coroutine;
                c.waitUntil = wait != null ? Time.time + wait.seconds : 0f;
                c.frame = Time.frameCount;
                return;
            }
        }

        /// <summary>Destroys every object of the scene at once and resets the clock.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
            {
                Object.DestroyImmediate(root);
            }
            roots.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            Time.time = 0;
            Time.frameCount = 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { name = "" };

        public static Scene GetActiveScene() { return active; }

        /// <summary>Destroys the old scene and makes name the active one.</summary>
        public static void LoadScene(string name)
        {
            // The scene is replaced at once and any name is accepted, while Unity's LoadScene
            // finishes the load in the next frame and only loads scenes listed in the build
            // settings.
            EngineLoop.Reset();
            // Fog is set back to true on every load, while Unity takes it from the loaded scene's
            // lighting settings.
            RenderSettings.fog = true;
            active = new Scene { name = name };
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        /// <summary>
        /// Only Off and On exist here, while Unity also has TwoSided and ShadowsOnly.
        /// </summary>
        Off = 0,
        On = 1,
    }
}
