// Stand-in for the Unity player loop, driven by the host: scenes registered by name, the life cycle
// (Awake, OnEnable, Start, FixedUpdate, Update, coroutines, Invokes, LateUpdate, destroys, scene loads),
// Time, Debug's log and Application. It keeps state only; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static List<GameObject> live = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingScene;
        internal static bool loading, buildingAsset;
        static double fixedAccumulator;

        /// <summary>Every message logged, in order, as "Log: …", "Warning: …", "Error: …" or "Exception: …".</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Where log lines are printed as they happen (the host's console); null prints nothing.</summary>
        public static Action<string> Output;
        /// <summary>Called at the start of each frame, before any script runs (the input layer advances here).</summary>
        public static event Action FrameStarting;
        /// <summary>Called by Reset, so the other stand-ins clear their own state.</summary>
        public static event Action Resetting;
        public static bool QuitRequested { get; internal set; }

        public static IEnumerable<string> Errors
        {
            get { foreach (string l in Log) if (l.StartsWith("Error") || l.StartsWith("Exception")) yield return l; }
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!builders.ContainsKey(name)) sceneOrder.Add(name);
            builders[name] = build;
        }
        public static IEnumerable<string> SceneNames { get { return sceneOrder; } }

        /// <summary>Builds objects as assets (prefabs): they are in no scene, get no messages and outlive scene loads.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            try { return build(); } finally { buildingAsset = was; }
        }

        /// <summary>Drops every object and all engine state, for a fresh start (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in live) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            live = new List<GameObject>();
            toDestroy.Clear();
            delayedDestroys.Clear();
            pendingScene = null;
            loading = false;
            fixedAccumulator = 0;
            Log.Clear();
            QuitRequested = false;
            Time.Reset();
            SceneManager.Reset();
            Resetting?.Invoke();
        }

        /// <summary>Loads the first scene at once, as the player does at start-up.</summary>
        public static void Boot(string scene) { LoadNow(scene); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance();
            FrameStarting?.Invoke();
            foreach (MonoBehaviour mb in Running(false))
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }

            if (Time.timeScale > 0f && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator += Time.deltaTime;
                // At most 8 fixed steps run per frame, and any remainder waits in
                // fixedAccumulator; Unity bounds catch-up by Time.maximumDeltaTime instead. With
                // the defaults of 1/60 s frames against 0.02 s steps, five of every six frames run
                // one step and one runs none.
                for (int steps = 0; fixedAccumulator >= Time.fixedDeltaTime && steps < 8; steps++)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    foreach (MonoBehaviour mb in Running(true)) Call(mb, "FixedUpdate");
                    Time.inFixedStep = false;
                }
            }
            foreach (MonoBehaviour mb in Running(true)) Call(mb, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour mb in Running(true)) Call(mb, "LateUpdate");

            for (int i = delayedDestroys.Count - 1; i >= 0; i--)
                if (delayedDestroys[i].Value <= Time.timeD) { toDestroy.Add(delayedDestroys[i].Key); delayedDestroys.RemoveAt(i); }
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        internal static IEnumerable<GameObject> Live() { return live.ToArray(); }
        public static IEnumerable<GameObject> SceneObjects { get { return Live(); } }

        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        static int Order(MonoBehaviour mb)
        {
            Type t = mb.GetType();
            if (!orders.TryGetValue(t, out int order))
                orders[t] = order = t.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
            return order;
        }

        /// <summary>The active, enabled scripts in execution order, then in creation order.</summary>
        static List<MonoBehaviour> Running(bool startedOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in live)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed && (!startedOnly || mb.started)) list.Add(mb);
            }
            return list.Select((mb, i) => (mb, i)).OrderBy(p => Order(p.mb)).ThenBy(p => p.i).Select(p => p.mb).ToList();
        }

        static void RunInvokes()
        {
            foreach (GameObject go in Live())
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.invokes.Count == 0) continue;
                    foreach (KeyValuePair<string, float> inv in mb.invokes.ToArray())
                    {
                        if (inv.Value > Time.time || mb.destroyed) continue;
                        mb.invokes.Remove(inv);
                        if (!Call(mb, inv.Key))
                            Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.Key + " couldn't be called.");
                    }
                }
        }

        static void RunCoroutines()
        {
            foreach (GameObject go in Live())
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.coroutines.Count == 0) continue;
                    foreach (Coroutine co in mb.coroutines.ToArray())
                    {
                        if (mb.destroyed || !mb.coroutines.Contains(co) || co.frame >= Time.frameCount) continue;
                        bool ready = co.waitFor is Coroutine other ? other.done
                            : co.scaled ? Time.timeD >= co.until : Time.realtimeD >= co.until;
                        if (ready) Step(co);
                    }
                }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            mb.coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.waitFor = null;
            co.scaled = false;
            co.until = 0;
            co.frame = Time.frameCount;
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Finish(co); Debug.LogException(e); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds ws) { co.scaled = true; co.until = Time.timeD + ws.seconds; return; }
                if (y is WaitForSecondsRealtime wr) { co.until = Time.realtimeD + wr.seconds; return; }
                if (y is Coroutine other) { co.waitFor = other; return; }
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                // Any other yielded value, such as null, WaitForEndOfFrame or WaitForFixedUpdate,
                // resumes after the next frame's Update and Invokes here. Unity resumes
                // WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate after a
                // physics step.
                return;
            }
        }
        static void Finish(Coroutine co) { co.done = true; co.owner.coroutines.Remove(co); }

        // ---- messages

        static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod) { found = m; break; }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a script's method by name (private ones too), with no argument or one; logs what it throws.</summary>
        internal static bool Call(Component target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null ? 1 : 0) ?? Find(target.GetType(), name, arg != null ? 0 : 1);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message whose method returns IEnumerator is started as a coroutine here,
                // Update and Awake included; Unity treats only some messages, such as Start, that
                // way.
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        // ---- life cycle

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) live.Add(go);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && !loading && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void WakeTree(IEnumerable<GameObject> objects)
        {
            foreach (GameObject go in objects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb) Wake(mb);
        }

        static void Subtree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray()) Subtree(child, list);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || loading || go.destroyed || go.activeInHierarchy == wasActive) return;
            List<GameObject> tree = new List<GameObject>();
            Subtree(go.transform, tree);
            if (go.activeInHierarchy)
            {
                foreach (GameObject g in tree)
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Component c in g.components.ToArray())
                    {
                        if (!(c is MonoBehaviour mb)) continue;
                        if (!mb.awoken) Wake(mb);
                        else if (mb.enabled && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
                    }
                }
            }
            else
            {
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb)
                        {
                            mb.coroutines.Clear();
                            if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                        }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!mb.enabled && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed."); return; }
            if (delay > 0f) { delayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay)); return; }
            if (obj.destroyPending) return;
            obj.destroyPending = true;
            toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Subtree(go.transform, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) { mb.coroutines.Clear(); mb.invokes.Clear(); } }
                    live.Remove(g);
                }
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            }
            else if (obj is Component comp && !(obj is Transform))
            {
                if (comp is MonoBehaviour mb)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                    mb.coroutines.Clear();
                    mb.invokes.Clear();
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        // ---- scenes

        internal static void RequestScene(string name)
        {
            if (!builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            pendingScene = name;
        }

        static void LoadNow(string name)
        {
            if (!builders.ContainsKey(name)) { RequestScene(name); return; }
            foreach (GameObject go in Live())
                if (!go.destroyed && go.transform.parentTransform == null && !go.keep) DestroyNow(go);
            SceneManager.SetActive(name);
            int first = live.Count;
            loading = true;
            try { builders[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { loading = false; }
            WakeTree(live.GetRange(first, live.Count - first));
            SceneManager.RaiseLoaded();
        }

        // ---- Instantiate

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<GameObject> sources = new List<GameObject>();
            Subtree(source.transform, sources);
            bool asset = buildingAsset;
            List<GameObject> copies = new List<GameObject>();
            foreach (GameObject s in sources)
            {
                GameObject c = new GameObject(s == source ? s.name + "(Clone)" : s.name, s.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
                c.tag = s.tag;
                c.layer = s.layer;
                c.SetActiveQuiet(s.activeSelf);
                map[s] = c;
                map[s.transform] = c.transform;
                copies.Add(c);
            }
            foreach (GameObject s in sources)
            {
                GameObject c = (GameObject)map[s];
                foreach (Component sc in s.components)
                {
                    if (sc is Transform || sc.destroyed) continue;
                    Component cc = (Component)Activator.CreateInstance(sc.GetType(), true);
                    cc.gameObject = c;
                    c.components.Add(cc);
                    map[sc] = cc;
                }
            }
            foreach (GameObject s in sources)
            {
                GameObject c = (GameObject)map[s];
                Transform ct = c.transform;
                if (s != source)
                {
                    ct.parentTransform = (Transform)map[s.transform.parentTransform];
                    ct.parentTransform.children.Add(ct);
                }
                foreach (Component sc in s.components)
                    if (map.TryGetValue(sc, out object cc)) CopyFields(sc, cc, map);
            }
            GameObject root = (GameObject)map[source];
            Transform rt = root.transform;
            if (parent != null)
            {
                rt.parentTransform = parent;
                parent.children.Add(rt);
                if (worldPositionStays) { rt.position = source.transform.position; rt.rotation = source.transform.rotation; }
            }
            else
            {
                rt.localPosition = source.transform.position;
                rt.localRotation = source.transform.rotation;
            }
            if (!loading && !asset) WakeTree(copies);
            return original is GameObject ? root : (Object)map[original];
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool stubLevel = t.Assembly == typeof(Engine).Assembly;
                if (t == typeof(Object) || t == typeof(Component)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !stubLevel) continue;
                    if (!stubLevel && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object value = CopyValue(f.GetValue(from), map, stubLevel);
                    if (value != Skip) f.SetValue(to, value);
                }
            }
        }

        static readonly object Skip = new object();

        static object CopyValue(object value, Dictionary<object, object> map, bool stubLevel)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            Type type = value.GetType();
            // Delegate fields are copied to the clone by reference here. Unity does not serialize
            // delegates, so a real Instantiate leaves such a field as a new instance would have
            // it.
            if (value is Object || value is string || type.IsPrimitive || type.IsEnum || value is Delegate) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, true), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map, true));
                return copy;
            }
            if (type.IsValueType) return value;
            bool own = type.Assembly == typeof(Engine).Assembly || type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
            if (!own) return stubLevel ? value : Skip;
            object clone = Activator.CreateInstance(type, true);
            CopyFields(value, clone, map);
            return clone;
        }
    }

    public static class Time
    {
        internal static double timeD, realtimeD, unscaledD;
        internal static bool inFixedStep;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// deltaTime is always 1/60 s times timeScale, or fixedDeltaTime inside a fixed step; Unity
        /// measures the real length of each frame.
        /// </summary>
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : Engine.FrameTime * timeScale; } }
        /// <summary>
        /// Always 1/60 s here, unlike Unity, which reports the measured frame time.
        /// </summary>
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float time { get { return (float)timeD; } }

        internal static void Advance()
        {
            frameCount++;
            timeD += Engine.FrameTime * timeScale;
            unscaledD += Engine.FrameTime;
            // Real time also moves by the fixed frame length and never by the clock, so
            // WaitForSecondsRealtime counts simulated frames. It still advances when timeScale is
            // 0.
            realtimeD += Engine.FrameTime;
        }
        internal static void Reset()
        {
            timeD = realtimeD = unscaledD = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here; in Unity it is true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }
        static void Write(string kind, object message)
        {
            string line = kind + ": " + message;
            Engine.Log.Add(line);
            Engine.Output?.Invoke(line);
        }
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
        /// <summary>
        /// Does nothing here; in the Unity editor it pauses play mode.
        /// </summary>
        public static void Break() { }
        /// <summary>
        /// Draws nothing here; Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        /// <summary>The folder for saved files; the host sets it.</summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
        /// <summary>
        /// Always false here, whereas Unity returns true when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Only sets QuitRequested, which stops Run. Unity closes the player, and ignores Quit in
        /// the editor.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        /// <summary>
        /// Only the name is kept here; Unity's Scene also exposes build index, path, loaded state
        /// and root objects.
        /// </summary>
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        internal static void SetActive(string name)
        {
            active = new Scene { name = name };
        }
        internal static void RaiseLoaded()
        {
            if (sceneLoaded == null) return;
            foreach (Events.UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(active, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
        internal static void Reset() { active = default(Scene); sceneLoaded = null; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in listeners.ToArray())
            {
                try { a(arg0); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
