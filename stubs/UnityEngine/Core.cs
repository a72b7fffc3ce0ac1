// Engine stand-in (not Unity): objects, components, messages, coroutines and the frame loop that
// the game's scripts call. Written from the callers; the host (example/Player) drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;
        public virtual string name { get { return objName; } set { objName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Clone(original, null, true, position, rotation); }
        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only a flag is set here. Unlike Unity, activation calls no OnEnable or OnDisable, and it
        /// never runs the Awake of behaviours added while the object was inactive, because
        /// Engine.Awake skips inactive objects and is not retried.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Created(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
        public Component GetComponentInChildren(Type type) { return InChildren(type).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return InChildren(typeof(T)).Cast<T>().ToArray(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        IEnumerable<Component> InChildren(Type type)
        {
            if (!activeInHierarchy) yield break;
            foreach (var c in components) if (type.IsInstanceOfType(c)) yield return c;
            foreach (var child in transform.children.ToArray())
                foreach (var c in child.gameObject.InChildren(type)) yield return c;
        }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, true); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, true); }

        /// <summary>
        /// A name containing slashes is compared here as a whole name, while Unity reads it as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }

        /// <summary>Called on a fresh copy made by Instantiate, to give it its own mutable parts.</summary>
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so switching it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

        Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position;
            Quaternion wr = rotation;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; }
        }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
        /// <summary>
        /// Only direct children are matched, and by exact name. Unity's Transform.Find also takes a
        /// path such as "a/b".
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Later { at = Time.time + time, target = this, method = methodName }); }
        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object wait;
        internal int frame;
        internal float until;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public static class Debug
    {
        public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Engine.Output("Error: " + message); }
    }

    public static class Resources
    {
        public static Object Load(string path) { Object o; return Engine.resources.TryGetValue(path, out o) ? o : null; }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.DeltaTime; } }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    /// <summary>
    /// The host side of the stand-in: the program that plays Unity's part registers the scenes and
    /// resources, feeds the devices and calls Step once a frame.
    /// </summary>
    public static partial class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s here, whereas Unity's deltaTime varies from frame to
        /// frame.
        /// </summary>
        public const float DeltaTime = 1f / 60f;
        internal struct Later { public float at; public MonoBehaviour target; public string method; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Later> invokes = new List<Later>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static bool loading;
        static int? pendingScene;
        internal static int sceneIndex;
        internal static readonly List<Texture> drawn = new List<Texture>();

        /// <summary>Scene names in build order, and the builder that makes a scene's objects.</summary>
        public static string[] Scenes = new string[0];
        public static Action<int> Build = i => { };
        public static Action<string> Output = Console.WriteLine;
        public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
        public static bool QuitRequested;
        static int FrameCount;
        /// <summary>The textures drawn by the last OnGUI pass.</summary>
        public static IList<Texture> Drawn { get { return drawn; } }

        public static void Register(string name, Object resource) { resources[name] = resource; }
        /// <summary>Takes an object out of the scene: a prefab, reached through fields or Resources.</summary>
        public static GameObject Asset(GameObject go)
        {
            go.asset = true;
            objects.Remove(go);
            return go;
        }

        /// <summary>Forgets everything: a new run of the program.</summary>
        public static void Reset()
        {
            foreach (var o in objects.ToArray()) o.destroyed = true;
            objects.Clear(); destroys.Clear(); invokes.Clear(); resources.Clear(); routines.Clear();
            awoken.Clear(); started.Clear(); pendingAwake.Clear(); drawn.Clear();
            pendingScene = null; QuitRequested = false; Platform = RuntimePlatform.WindowsPlayer;
            Time.time = 0; Time.timeSinceLevelLoad = 0; FrameCount = 0;
            PlayerPrefs.values.Clear();
            Input.Reset();
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
        }

        /// <summary>Loads a scene at once (the start of the program); scripts use SceneManager.</summary>
        public static void LoadScene(int index)
        {
            if (index < 0 || index >= Scenes.Length)
            {
                // As Unity does: an error line, and the current scene stays.
                Debug.LogError("scene " + index + " is not in the build");
                return;
            }
            foreach (var o in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(o);
            objects.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear(); awoken.Clear(); started.Clear();
            sceneIndex = index;
            Time.timeSinceLevelLoad = 0;
            Output("Scene " + index + " " + Scenes[index] + " loaded");
            loading = true;
            try { Build(index); }
            finally { loading = false; }
            foreach (var b in pendingAwake.ToArray()) if (!b.gameObject.asset) Awake(b);
            pendingAwake.Clear();
        }
        internal static void RequestScene(int index) { pendingScene = index; }

        /// <summary>One frame: Start, physics, FixedUpdate, Update, Invoke, coroutines, OnGUI, destroys, scene load.</summary>
        public static void Step()
        {
            FrameCount++;
            Time.time += DeltaTime;
            Time.timeSinceLevelLoad += DeltaTime;
            Input.BeginFrame();
            foreach (var b in Live())
                if (!started.Contains(b))
                {
                    started.Add(b);
                    var r = Call(b, "Start", null, false);
                    if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r);
                }
            Physics.Step(DeltaTime);
            // FixedUpdate runs exactly once a frame with the same 1/60 step. Unity runs it zero or
            // more times a frame at its own fixed timestep (0.02 s by default) and gives that
            // timestep as deltaTime inside it.
            foreach (var b in Live()) if (started.Contains(b) && Running(b)) Call(b, "FixedUpdate", null, false);
            // LateUpdate is never called in this stub, unlike Unity, which calls it after every
            // Update.
            foreach (var b in Live()) if (started.Contains(b) && Running(b)) Call(b, "Update", null, false);
            foreach (var c in invokes.Where(c => c.at <= Time.time).ToArray())
            {
                invokes.Remove(c);
                if (c.target && c.target.gameObject.activeInHierarchy) Call(c.target, c.method, null, false);
            }
            foreach (var r in routines.ToArray()) if (Ready(r)) Advance(r);
            Event.current = Input.MakeEvent();
            drawn.Clear();
            foreach (var b in Live()) if (started.Contains(b) && Running(b)) Call(b, "OnGUI", null, false);
            foreach (var d in destroys.Where(d => d.Value <= Time.time).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            Input.EndFrame();
            if (pendingScene.HasValue)
            {
                int i = pendingScene.Value;
                pendingScene = null;
                LoadScene(i);
            }
        }

        static MonoBehaviour[] Live()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled).ToArray();
        }
        static bool Running(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

        internal static void Created(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || c.gameObject.asset) return;
            if (loading) pendingAwake.Add(b);
            else Awake(b);
        }
        static void Awake(MonoBehaviour b)
        {
            if (awoken.Contains(b) || !b.gameObject.activeInHierarchy) return;
            awoken.Add(b);
            Call(b, "Awake", null, false);
        }

        static MethodInfo Find(Type t, string name, bool hasArg, object arg)
        {
            for (; t != null && t != typeof(Component); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToArray();
                var one = ms.FirstOrDefault(m => m.GetParameters().Length == 1 && hasArg &&
                    (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
                var none = ms.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (one != null || none != null) return one ?? none;
            }
            return null;
        }

        /// <summary>Calls a method by name, as Unity calls a script; an exception is logged, not thrown.</summary>
        internal static object Call(Component c, string name, object arg, bool hasArg)
        {
            var m = Find(c.GetType(), name, hasArg, arg);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + c.GetType().Name + "." + name); }
            return null;
        }

        internal static void Send(GameObject go, string name, object arg, bool hasArg, bool requireReceiver)
        {
            bool found = false;
            foreach (var c in go.components.ToArray())
            {
                if (Find(c.GetType(), name, hasArg, arg) == null) continue;
                found = true;
                var r = Call(c, name, arg, hasArg);
                if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
            }
            if (!found && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Coroutine { owner = owner };
            r.stack.Push(routine);
            Advance(r);
            if (r.stack.Count > 0) routines.Add(r);
            return r;
        }

        static bool Ready(Coroutine r)
        {
            if (!r.owner || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); return false; }
            if (r.wait is WaitForSeconds) return Time.time >= r.until;
            // A WaitForEndOfFrame resumes here in the next frame's coroutine pass. Unity resumes
            // it at the end of the same frame, after rendering and OnGUI.
            if (r.wait is WaitForEndOfFrame) return true;
            var w = r.wait as WWW;
            if (w != null) { w.Wait(); return w.isDone; }
            return FrameCount > r.frame;
        }

        static void Advance(Coroutine r)
        {
            while (r.stack.Count > 0)
            {
                bool more;
                try { more = r.stack.Peek().MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogError(e.GetType().Name + ": " + e.Message + " in coroutine of " + r.owner.GetType().Name);
                    more = false;
                    r.stack.Clear();
                }
                if (!more) { if (r.stack.Count > 0) r.stack.Pop(); continue; }
                var y = r.stack.Peek().Current;
                if (y is IEnumerator) { r.stack.Push((IEnumerator)y); continue; }
                r.wait = y;
                r.frame = FrameCount;
                if (y is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
            routines.Remove(r);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            var go = o as GameObject;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) Remove(c);
                go.destroyed = true;
                objects.Remove(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (o is Component && !(o is Transform)) { ((Component)o).gameObject.components.Remove((Component)o); Remove((Component)o); }
            else o.destroyed = true;
        }
        static void Remove(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null && awoken.Contains(b)) Call(b, "OnDestroy", null, false);
            c.destroyed = true;
        }

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(src, map);
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)).ToArray())
                foreach (var f in Fields(c.GetType()))
                {
                    var v = f.GetValue(c) as Object;
                    Object n;
                    if (!ReferenceEquals(v, null) && map.TryGetValue(v, out n)) f.SetValue(c, n);
                }
            copy.name = src.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            else { copy.transform.localPosition = src.transform.position; copy.transform.localRotation = src.transform.rotation; }
            if (placed) { copy.transform.position = position; copy.transform.rotation = rotation; }
            foreach (var b in map.Values.OfType<MonoBehaviour>().ToArray()) Awake(b);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.SetActive(src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                // Every instance field is copied, private ones included. Unity's Instantiate
                // carries over only serialized fields and leaves the others at their initial
                // values.
                foreach (var f in Fields(c.GetType())) f.SetValue(n, f.GetValue(c));
                n.gameObject = go;
                n.Cloned();
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
    }
}
