// Stand-in for the Unity engine: the frame loop, script messages, coroutines, prefab copies and scene
// loading, with the time, input, log, resources and scene classes the scripts read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        /// <summary>While above zero (a scene or a copy being built) objects get no messages.</summary>
        internal static int suspended;
        internal static int frameCount;
        internal static float fixedTime;
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static string activeScene = "", pendingScene;

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.inScene).ToList();

        internal static IEnumerable<GameObject> Tree(GameObject root)
            => new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static IEnumerable<MonoBehaviour> Scripts(GameObject go) => go.components.OfType<MonoBehaviour>().ToList();

        internal static void Sync(GameObject root)
        {
            foreach (GameObject g in Tree(root).ToList())
                foreach (MonoBehaviour script in Scripts(g)) script.Sync();
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Calls the script's method of that name, private ones of base classes too; an exception is printed.</summary>
        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            Type type = script.GetType();
            if (!messages.TryGetValue((type, message, args.Length), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[(type, message, args.Length)] = method;
            }
            if (method == null) return;
            try { method.Invoke(script, args); }
            catch (TargetInvocationException e) { Report(e.InnerException, type.Name + "." + message); }
        }

        internal static void Report(Exception e, string where) => Debug.Log(e.GetType().Name + " in " + where + ": " + e.Message);

        // Prefab copies

        /// <summary>
        /// Copies the whole hierarchy: serialized fields (public or [SerializeField]) are copied,
        /// arrays get their own copy, references into the hierarchy point at the copies. An active
        /// copy in the scene gets Awake and OnEnable at once.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root;
            suspended++;
            try
            {
                root = CloneTree(original, parent, map);
                root.name = original.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component).ToList())
                    CopyFields(pair.Key, pair.Value, map);
            }
            finally { suspended--; }
            Sync(root);
            return root;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform.GetType()) { layer = original.layer, activeSelf = original.activeSelf };
            copy.transform.SetParentLocal(parent);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
                map[c] = copy.Attach(c.GetType());
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        /// <summary>
        /// Unlike Unity, which serializes neither fields declared as object nor arrays or lists
        /// nested in arrays or lists, this stub copies both.
        /// </summary>
        static bool Serializable(Type t)
            => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t)
               || (t.IsArray && Serializable(t.GetElementType()))
               || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
               || (t.IsValueType && t.Namespace == "UnityEngine") || t.IsDefined(typeof(SerializableAttribute), false);

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type == typeof(string) || type.IsPrimitive || type.IsEnum) return value;
            // A struct arrives as a fresh box and is filled in place; a class gets a new instance.
            object result = type.IsValueType ? value : Activator.CreateInstance(type);
            CopyFields(value, result, map);
            return result;
        }

        // Coroutines

        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) End(c);
        }

        static void End(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        /// <summary>Runs the coroutine to its next yield and sets what it waits for.</summary>
        static void Resume(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e, c.owner.GetType().Name + " coroutine"); End(c); return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) End(c);
                    continue;
                }
                c.readyFrame = frameCount + 1;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        float until = Time.time + w.seconds;
                        c.wait = () => Time.time >= until;
                        return;
                    case WaitForSecondsRealtime w:
                        float untilReal = Time.realtimeSinceStartup + w.seconds;
                        c.wait = () => Time.realtimeSinceStartup >= untilReal;
                        return;
                    case WaitUntil w:
                        c.wait = w.predicate;
                        return;
                    case Coroutine other:
                        c.wait = () => other.done;
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    default:
                        c.wait = null;
                        return;
                }
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.readyFrame > frameCount) continue;
                bool ready;
                try { ready = c.wait == null || c.wait(); }
                catch (Exception e) { Report(e, c.owner.GetType().Name + " coroutine"); End(c); continue; }
                if (ready) Resume(c);
            }
        }

        // The frame loop

        const float FrameTime = 1 / 60f;

        static IEnumerable<MonoBehaviour> Running() =>
            SceneObjects().SelectMany(Scripts).Where(s => s.isOn && s.started).ToList();

        static void Call(string message)
        {
            foreach (MonoBehaviour s in Running())
                if (s.isOn) Send(s, message);
        }

        /// <summary>One frame, in the engine's order.</summary>
        internal static void Frame()
        {
            LoadPendingScene();
            frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // Real time gains a fixed 1/60 s each frame, ignoring timeScale, whereas Unity reads
            // the clock for realtimeSinceStartup and measures deltaTime between frames.
            Time.realtimeSinceStartup += FrameTime;

            List<MonoBehaviour> toStart;
            while ((toStart = SceneObjects().SelectMany(Scripts).Where(s => s.isOn && !s.started).ToList()).Count > 0)
                foreach (MonoBehaviour s in toStart)
                {
                    s.started = true;
                    Send(s, "Start");
                }

            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Call("FixedUpdate");
                PhysicsStep();
            }
            Call("Update");
            RunCoroutines();
            AnimateAll();
            Call("LateUpdate");

            foreach (GameObject g in doomed.ToList()) Kill(g);
            doomed.Clear();
            Input.EndFrame();
            LoadPendingScene();
        }

        /// <summary>OnDisable for what was live, then the object and its children are gone.</summary>
        static void Kill(GameObject go)
        {
            go.activeSelf = false;
            Sync(go);
            foreach (GameObject g in Tree(go).ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            go.transform.SetParentLocal(null);
        }

        static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            DestroyAll();
            activeScene = name;
            suspended++;
            try { scenes[name](); }
            finally { suspended--; }
            foreach (GameObject g in SceneObjects().Where(g => g.transform.parent is null)) Sync(g);
        }

        /// <summary>Every object goes (scene objects get OnDisable unless suspended), with what they held.</summary>
        static void DestroyAll()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent is null).ToList()) Kill(g);
            coroutines.Clear();
            contacts.Clear();
            contacts2D.Clear();
            resources.Clear();
        }

        internal static void Reset()
        {
            suspended = 1;
            DestroyAll();
            suspended = 0;
            doomed.Clear();
            scenes.Clear();
            LayerMask.names.Clear();
            Array.Clear(ignoredLayers);
            activeScene = "";
            pendingScene = null;
            frameCount = 0;
            fixedTime = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.realtimeSinceStartup = Time.StartupOffset;
            Input.Clear();
            pressed = null;
            Random.InitState(Random.DefaultSeed);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> wait;
        internal int readyFrame;
        internal bool done;
    }

    /// <summary>Waits in scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Waits in unscaled time.</summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    /// <summary>Checked once a frame from the next frame on.</summary>
    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>A fixed frame step of 1/60 s so runs repeat.</summary>
    public static class Time
    {
        /// <summary>Real time starts apart from scaled time, as in the engine.</summary>
        internal const float StartupOffset = 0.25f;

        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Fixed at 0.02 s and read-only here, unlike Unity, where scripts may set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float realtimeSinceStartup { get; internal set; } = StartupOffset;
    }

    /// <summary>
    /// Only seven keys exist here, numbered from 0; Unity's KeyCode has far more members, and in it
    /// Space is 32.
    /// </summary>
    public enum KeyCode { Space, Alpha1, Alpha2, R, U, Y, Mouse0 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            EndFrame();
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Prints to standard output with invariant formatting; Unity's Debug.Log writes to its
        /// console and log file with a stack trace.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(Convert.ToString(message, CultureInfo.InvariantCulture));
    }

    public static class Resources
    {
        /// <summary>A prefab the host registered under this path, or null.</summary>
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object asset) ? asset : null;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Carries only a name, unlike Unity's Scene, which also has buildIndex, path, isLoaded and
    /// more.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        /// <summary>At the end of the frame the scene is destroyed and built again from its registration.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
