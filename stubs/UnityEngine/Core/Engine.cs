// The stand-in's own frame loop, in place of the Unity engine's player loop. It is the host's
// small public surface: register scenes and Resources assets, build objects, hold keys, run
// frames, reset the world. Each frame: Start for new scripts, FixedUpdate and the plain physics
// on a fixed 0.02 s step, Update, coroutines and Invoke, animation/particle/audio state,
// LateUpdate, OnGUI, end-of-frame coroutines, destroys, then scene loads. Exceptions thrown by
// the game's scripts are logged and the frame goes on, as in Unity. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Engine components whose state moves with time (animation states, particles, audio).
    internal interface IEngineTick { void EngineTick(float dt); }

    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Component> ticking = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, bool>> sceneQueue = new List<KeyValuePair<string, bool>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<Component> wakeQueue = new List<Component>();
        static int building, objectCount;
        internal static int buildingAssets;
        static float fixedAccumulator;

        /// <summary>Keys the host holds down for the next frames ("left", "x", "return", ...).</summary>
        public static readonly HashSet<string> Keys = new HashSet<string>();
        /// <summary>Mouse button 0 (or a touch) held at MousePosition, in screen pixels.</summary>
        public static bool MouseDown;
        public static Vector3 MousePosition;
        public static bool Touching;
        /// <summary>Everything the game logged since the last Reset.</summary>
        public static readonly List<string> Logs = new List<string>();
        /// <summary>Exceptions the game's scripts threw since the last Reset.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Labels that OnGUI drew in the last frame.</summary>
        public static readonly List<string> GuiLabels = new List<string>();
        public static Action<string> Output = Console.WriteLine;
        public static float FrameTime = 1f / 60f;
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; } = "";

        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); ticking.Clear(); coroutines.Clear(); destroyQueue.Clear();
            sceneQueue.Clear(); scenes.Clear(); sceneOrder.Clear(); resources.Clear(); wakeQueue.Clear();
            Keys.Clear(); Logs.Clear(); Errors.Clear(); GuiLabels.Clear();
            MouseDown = false; Touching = false; MousePosition = Vector3.zero;
            building = 0; buildingAssets = 0; fixedAccumulator = 0f; objectCount = 0;
            QuitRequested = false; ActiveScene = "";
            Time.Reset(); Input.Reset(); PlayerPrefs.Reload(); Physics.Reset();
        }

        public static void RegisterScene(string name, Action build) { if (!scenes.ContainsKey(name)) sceneOrder.Add(name); scenes[name] = build; }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        internal static Object Resource(string path) { return resources.TryGetValue(path, out Object o) ? o : null; }
        internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }

        /// <summary>Builds a prefab: objects made inside are assets, outside the scene, never woken.</summary>
        public static GameObject Asset(Func<GameObject> make)
        {
            buildingAssets++;
            try { return make(); } finally { buildingAssets--; }
        }

        /// <summary>Fills an object a scene holds (an array element of a script) as Unity's serializer
        /// does for a new script: null strings, arrays and lists empty, serializable classes made.</summary>
        public static T Serialized<T>(T obj) { GameObject.FillSerialized(obj, 0); return obj; }

        /// <summary>Builds scene objects as a scene load does: fields are set before Awake and OnEnable.</summary>
        public static void Build(Action make)
        {
            building++;
            try { make(); }
            finally
            {
                if (--building == 0)
                {
                    Component[] queued = wakeQueue.ToArray();
                    wakeQueue.Clear();
                    foreach (Component c in queued) if (!c.destroyed && c.gameObject.activeInHierarchy) WakeComponent(c);
                }
            }
        }

        /// <summary>Runs frames; stops early when the game quits.</summary>
        public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }

        public static void Step()
        {
            // Each frame advances game time by the fixed FrameTime, not by the real elapsed time
            // that Unity measures.
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            GuiLabels.Clear();
            StartPending();
            fixedAccumulator += Time.deltaTime;
            // Fixed steps catch up on all the accumulated time, with no limit per frame. Unity
            // caps this with its maximum allowed timestep.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Call("FixedUpdate");
                Safe(() => Physics.Simulate(Time.fixedDeltaTime));
                Resume(typeof(WaitForFixedUpdate));
                Time.inFixedStep = false;
                StartPending();
            }
            Call("Update");
            Resume(null);
            RunInvokes();
            foreach (Component c in ticking.ToArray())
                if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
                    Safe(() => ((IEngineTick)c).EngineTick(Time.deltaTime));
            StartPending();
            Call("LateUpdate");
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, for layout
            // and repaint, and again for each input event.
            Call("OnGUI");
            Resume(typeof(WaitForEndOfFrame));
            FlushDestroys();
            LoadPendingScenes();
        }

        // ---- objects and lifecycle ----
        internal static void Add(GameObject go) { go.order = objectCount++; objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.destroyed && !go.isAsset) yield return go;
            }
        }

        internal static void Register(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
            if (c is IEngineTick) ticking.Add(c);
        }

        internal static void Wake(GameObject root)
        {
            foreach (Component c in Tree(root)) if (c.gameObject.activeInHierarchy) WakeComponent(c);
        }

        static IEnumerable<Component> Tree(GameObject root)
        {
            foreach (Component c in root.components.ToArray()) yield return c;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (Component c in Tree(child.gameObject)) yield return c;
        }

        internal static void WakeComponent(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed) return;
            if (building > 0) { if (!wakeQueue.Contains(c)) wakeQueue.Add(c); return; }
            if (!b.awoken) { b.awoken = true; Invoke(b, "Awake"); }
            if (!c.destroyed && b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy) { b.enabledCalled = true; Invoke(b, "OnEnable"); }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (Component c in Tree(go))
            {
                if (!(c is Behaviour b) || c.destroyed) continue;
                if (now && c.gameObject.activeInHierarchy) WakeComponent(c);
                else if (!now && b.enabledCalled) Disable(b);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) WakeComponent(b);
            else if (b.enabledCalled) { b.enabledCalled = false; Invoke(b, "OnDisable"); }
        }

        static void Disable(Behaviour b)
        {
            b.enabledCalled = false;
            if (b is MonoBehaviour mb) mb.StopAllCoroutines();
            Invoke(b, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        static void FlushDestroys()
        {
            var due = destroyQueue.Where(d => d.Value <= Time.time + 1e-6f).ToList();
            destroyQueue.RemoveAll(d => due.Contains(d));
            foreach (var d in due) if (!d.Key.destroyed) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) EndComponent(c);
                go.transform.SetParentRaw(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here. Unity refuses that
                // call and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                EndComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void EndComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enabledCalled) Disable(b);
                if (b.awoken) Invoke(b, "OnDestroy");
                behaviours.Remove(b);
                if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.invokes.Clear(); }
            }
            ticking.Remove(c);
            c.destroyed = true;
        }

        // ---- scenes ----
        internal static void QueueScene(string name, bool additive) { sceneQueue.Add(new KeyValuePair<string, bool>(name, additive)); }

        static void LoadPendingScenes()
        {
            while (sceneQueue.Count > 0)
            {
                var load = sceneQueue[0];
                sceneQueue.RemoveAt(0);
                LoadScene(load.Key, load.Value);
            }
        }

        /// <summary>Loads a registered scene now (the host's first load); the game's loads wait for the end of the frame.</summary>
        public static void LoadScene(string name, bool additive = false)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (!additive)
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && !go.isAsset && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
                destroyQueue.RemoveAll(d => d.Key.destroyed);
                ActiveScene = name;
                Time.LevelLoaded();
            }
            Build(build);
            if (!additive)
                foreach (Behaviour b in behaviours.ToArray())
                    if (!b.destroyed && b.gameObject.activeInHierarchy) Invoke(b, "OnLevelWasLoaded", SceneIndex(name));
        }

        internal static void Quit()
        {
            foreach (Behaviour b in behaviours.ToArray()) if (!b.destroyed) Invoke(b, "OnApplicationQuit");
            // Quitting only sends OnApplicationQuit and stops Run after the current frame. Unity
            // also disables and destroys every object, which calls OnDisable and OnDestroy.
            QuitRequested = true;
        }

        // ---- script calls ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        static void Call(string method)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Invoke(b, method);
        }

        static void StartPending()
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (!b.started && b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Invoke(b, "Start");
                }
        }

        // Calls a script's message by name; true when the script has it.
        internal static bool Invoke(Component target, string name, object arg = null, bool withArg = false)
        {
            if (!(target is MonoBehaviour mb)) return false;
            MethodInfo[] ms = Methods(target.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (withArg || arg != null ? 1 : 0)) ?? ms[0];
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                object a = arg;
                if (a != null && !pt.IsInstanceOfType(a) && a is IConvertible && (pt.IsPrimitive || pt == typeof(string))) a = Convert.ChangeType(a, pt);
                else if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
                else if (a != null && !pt.IsInstanceOfType(a)) return false;
                args = new[] { a };
            }
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static bool Invoke(Component target, string name, int arg) { return Invoke(target, name, (object)arg, true); }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && c is MonoBehaviour) any |= Invoke(c, name, arg, arg != null);
            return any;
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Print(string line) { Logs.Add(line); Output?.Invoke(line); }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); more = false; co.stack.Clear(); }
                if (!more) { if (co.stack.Count > 0) co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                co.waitFor = y;
                co.frame = Time.frameCount;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
            co.owner.coroutines.Remove(co);
        }

        static void Resume(Type phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) continue;
                object w = co.waitFor;
                bool ready;
                if (phase != null) ready = w != null && w.GetType() == phase;
                else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt - 1e-6f;
                else if (w is Coroutine inner) ready = inner.done;
                else ready = !(w is WaitForEndOfFrame || w is WaitForFixedUpdate) && co.frame < Time.frameCount;
                if (ready) Advance(co);
            }
        }

        static void RunInvokes()
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!(b is MonoBehaviour mb) || mb.invokes.Count == 0 || mb.destroyed) continue;
                foreach (var inv in mb.invokes.ToArray())
                    if (inv.Value <= Time.time + 1e-6f && mb.invokes.Remove(inv)) Invoke(mb, inv.Key);
            }
        }
    }
}
