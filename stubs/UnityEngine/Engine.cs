// Stand-in for the Unity engine's player loop: scenes, the message life cycle (Awake, OnEnable,
// Start, Update, LateUpdate, OnGUI, OnWillRenderObject, OnDisable, OnDestroy), coroutines, deferred
// Destroy and frames with a fixed game time step. The host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Runs a simulated player for the host and tests. Registered scene builders fill a list of
    /// root objects, and AsyncOperation, Coroutine and SceneManager feed into that loop. Each Step
    /// takes one snapshot of live behaviours and calls its messages through cached reflection
    /// lookups. Coroutines resume after Update and again at the end of the frame. The destroy queue
    /// empties at both ends of a Step, and any requested scene is switched to last. Cloner builds
    /// deep copies of object trees, remapping references inside the tree to their copies, and wakes
    /// the result when it lands in the scene.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances game time by exactly this step, so Time after n frames is n/30; in
        /// Unity, Time.deltaTime varies with real frame time.
        /// </summary>
        public const float DeltaTime = 1f / 30f;

        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> asyncOperations = new List<AsyncOperation>();
        internal static readonly List<Task> pendingRequests = new List<Task>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static int assetDepth;
        static bool loading;
        static string pendingScene;

        /// <summary>Exceptions thrown by the app's scripts, logged as Unity logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Where Debug.Log writes; null drops the log.</summary>
        public static TextWriter Log;
        public static string ActiveSceneName { get; private set; } = "";
        public static int FrameCount { get; private set; }
        public static float Time { get; private set; }
        public static bool QuitRequested { get; set; }
        /// <summary>What the camera sees: the screen that ReadPixels and Render copy.</summary>
        public static Texture2D ScreenImage;

        internal static bool CreatingAsset { get { return assetDepth > 0; } }

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
            prefabs.Remove(path);
        }

        /// <summary>Builds objects that are assets (prefabs): they are in no scene and never wake.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            assetDepth++;
            try { return build(); }
            finally { assetDepth--; }
        }

        internal static GameObject LoadPrefab(string path)
        {
            if (!prefabs.TryGetValue(path, out GameObject go) || go == null)
            {
                if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
                go = BuildAsset(build);
                prefabs[path] = go;
            }
            return go;
        }

        /// <summary>Forgets every object, scene, coroutine and error: a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            asyncOperations.Clear();
            pendingRequests.Clear();
            prefabs.Clear();
            Errors.Clear();
            pendingScene = null;
            ActiveSceneName = "";
            FrameCount = 0;
            Time = 0;
            QuitRequested = false;
            Input.Clear();
            PlayerPrefs.Load();
        }

        public static void LoadFirstScene(string name) { SwitchScene(name); }

        internal static void RequestScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("no scene " + name + " is registered");
                return;
            }
            pendingScene = name;
        }

        internal static AsyncOperation RequestSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation(name);
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("no scene " + name + " is registered");
                return op;
            }
            asyncOperations.Add(op);
            return op;
        }

        static void SwitchScene(string name)
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            destroyQueue.Clear();
            coroutines.RemoveAll(c => c.owner.destroyed);
            ActiveSceneName = name;
            loading = true;
            try { sceneBuilders[name](); }
            finally { loading = false; }
            foreach (GameObject go in roots.ToArray())
            {
                if (go.activeInHierarchy) Activate(go);
            }
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            EmptyDestroyQueue();   // what a host command destroyed, in the frame before this one
            FrameCount++;
            Time += DeltaTime;
            WaitForRequests();

            List<Behaviour> live = LiveBehaviours();
            foreach (Behaviour b in live)
            {
                if (b.awoken && !b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Invoke(b, "Start", null);
                }
            }
            foreach (Behaviour b in live) RunIfLive(b, "Update");

            foreach (AsyncOperation op in asyncOperations.ToArray())
            {
                op.Advance();
                if (op.isDone)
                {
                    asyncOperations.Remove(op);
                    pendingScene = op.sceneName;
                }
            }
            ResumeCoroutines(false);
            foreach (Behaviour b in live) RunIfLive(b, "LateUpdate");
            // OnGUI gets one call per frame here, and it comes before OnWillRenderObject. Unity
            // calls OnGUI several times per frame (layout, repaint and input events) and calls it
            // after rendering callbacks such as OnWillRenderObject.
            foreach (Behaviour b in live) RunIfLive(b, "OnGUI");
            foreach (Behaviour b in live)
            {
                if (b.GetComponent<Renderer>() != null) RunIfLive(b, "OnWillRenderObject");
            }
            GUI.EndFrame();
            ResumeCoroutines(true);
            Input.EndFrame();

            EmptyDestroyQueue();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                SwitchScene(name);
            }
        }

        static void EmptyDestroyQueue()
        {
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / DeltaTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        static void WaitForRequests()
        {
            Task[] tasks;
            lock (pendingRequests)
            {
                tasks = pendingRequests.ToArray();
                pendingRequests.Clear();
            }
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(30));
        }

        static void RunIfLive(Behaviour b, string message)
        {
            if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Invoke(b, message, null);
        }

        static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in AllSceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b) list.Add(b);
                }
            }
            return list;
        }

        /// <summary>Every object of the active scene, parents before children, in sibling order.</summary>
        public static IEnumerable<GameObject> AllSceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) AddTree(root, list);
            return list;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            if (go.destroyed) return;
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray()) AddTree(child.gameObject, list);
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parentValue; t != null; t = t.parentValue) path = t.gameObject.name + "/" + path;
            return path;
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go)) roots.Add(go);
        }

        internal static void Detach(Transform t)
        {
            if (t.parentValue != null) t.parentValue.children.Remove(t);
            else roots.Remove(t.gameObject);
            t.parentValue = null;
        }

        static bool IsLive(GameObject go)
        {
            if (go.isAsset || loading) return false;
            Transform t = go.transform;
            while (t.parentValue != null) t = t.parentValue;
            return roots.Contains(t.gameObject) && !t.gameObject.isAsset;
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!IsLive(go)) return;
            if (nowActive) Activate(go);
            else Deactivate(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (IsLive(c.gameObject) && c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || !b.gameObject.activeInHierarchy || !IsLive(b.gameObject)) return;
            if (b.enabled && !b.enableNotified)
            {
                b.enableNotified = true;
                Invoke(b, "OnEnable", null);
            }
            else if (!b.enabled && b.enableNotified)
            {
                b.enableNotified = false;
                Invoke(b, "OnDisable", null);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Activate(child.gameObject);
            }
        }

        static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Invoke(c, "Awake", null);
            }
            if (c is Behaviour b && b.enabled && !b.enableNotified && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableNotified = true;
                Invoke(b, "OnEnable", null);
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enableNotified)
                {
                    b.enableNotified = false;
                    Invoke(b, "OnDisable", null);
                }
                if (c is MonoBehaviour m) StopCoroutines(m);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) Unhook(c);
                Detach(go.transform);
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Unhook(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Unhook(Component c)
        {
            if (c is Behaviour b && b.enableNotified)
            {
                b.enableNotified = false;
                Invoke(b, "OnDisable", null);
            }
            if (c.awoken && !c.destroyed) Invoke(c, "OnDestroy", null);
            if (c is MonoBehaviour m) StopCoroutines(m);
            c.destroyed = true;
        }

        /// <summary>Calls a message by name: the most-derived method, public or not, once.</summary>
        internal static void Invoke(Component target, string message, object argument)
        {
            MethodInfo m = FindMessage(target.GetType(), message, argument != null);
            if (m == null) return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (ArgumentException)
            {
                // a message whose parameter type does not take this argument is not that message
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e.StackTrace);
        }

        static MethodInfo FindMessage(Type type, string name, bool withArgument)
        {
            (Type, string) key = (type, name + (withArgument ? "/1" : "/0"));
            if (messageCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethod) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || (withArgument && n == 1)) { found = m; break; }
                }
                if (found != null) break;
            }
            messageCache[key] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError(owner.name + " is inactive: no coroutine starts on it");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            MoveOn(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)owner) co.done = true;
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void MoveOn(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = current;
                co.waitFrame = FrameCount;
                if (current is WaitForSeconds w) co.resumeTime = Time + w.seconds - 1e-4f;
                return;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { co.done = true; continue; }
                object w = co.waitingOn;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame && co.waitFrame <= FrameCount;
                else if (endOfFrame || co.waitFrame >= FrameCount) ready = false;
                else if (w is WaitForSeconds) ready = Time >= co.resumeTime;
                else if (w is WWW www) ready = www.isDone;
                else if (w is AsyncOperation op) ready = op.isDone;
                else if (w is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) MoveOn(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    /// <summary>Deep copy of an object tree, as Instantiate does with prefabs.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (Object.IsNull(original)) throw new ArgumentException("nothing to instantiate");
            if (original is Component comp)
            {
                GameObject goClone = (GameObject)Clone(comp.gameObject);
                int index = comp.gameObject.components.IndexOf(comp);
                return goClone.components[index];
            }
            if (!(original is GameObject source))
            {
                return (Object)CopyPlain(original, new Dictionary<object, object>());
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            if (!Engine.CreatingAsset) Engine.AddRoot(root);
            if (root.activeInHierarchy) Engine.ActivationChanged(root, true);
            return root;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, Engine.CreatingAsset);
            go.activeSelfValue = source.activeSelfValue;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            Transform t = go.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source.transform] = t;
            if (parent != null)
            {
                t.parentValue = parent;
                parent.children.Add(t);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectValue = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // All instance fields are copied, private ones included, except readonly and
                    // [NonSerialized] ones, and delegates are kept. Unity's Instantiate copies
                    // only serialized fields, so a private field without [SerializeField] reverts
                    // to its default there.
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object || value is string || value.GetType().IsValueType) return value;
            if (value is Delegate d)
            {
                if (d.Target != null && map.TryGetValue(d.Target, out object target)) return Delegate.CreateDelegate(d.GetType(), target, d.Method);
                return d;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value.GetType().GetCustomAttribute<SerializableAttribute>() != null && !(value is IEnumerable))
            {
                object copy = CopyPlain(value, map);
                return copy;
            }
            return value;
        }

        static object CopyPlain(object value, Dictionary<object, object> map)
        {
            object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
            for (Type t = value.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(copy, Remap(f.GetValue(value), map));
                }
            }
            return copy;
        }
    }
}

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int waitFrame;
        internal float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal readonly string sceneName;
        int frames;

        internal AsyncOperation(string sceneName) { this.sceneName = sceneName; }

        public float progress { get; private set; }
        public bool isDone { get; private set; }

        /// <summary>Loading climbs to 0.9 over a few frames, then the scene activates and progress is 1.</summary>
        internal void Advance()
        {
            frames++;
            // Progress always goes 0.3, 0.6, 0.9 over three frames, and the fourth Advance
            // finishes the load. In Unity, loading time depends on the scene, and
            // allowSceneActivation can hold progress at 0.9; this stub has no such property.
            if (frames <= 3) progress = 0.3f * frames;
            else
            {
                progress = 1f;
                isDone = true;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// This stub's Scene carries only a name, unlike Unity's Scene, which also exposes members such
    /// as buildIndex, path and isLoaded.
    /// </summary>
    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(StandIn.Engine.ActiveSceneName); }
        public static void LoadScene(string sceneName) { StandIn.Engine.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return StandIn.Engine.RequestSceneAsync(sceneName); }
    }
}
