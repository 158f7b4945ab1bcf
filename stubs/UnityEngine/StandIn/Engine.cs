// The engine stand-in's core, what the Unity player does between the scripts: scenes, the lifecycle
// messages found by reflection, the frame loop, coroutines, Invoke and deferred Destroy. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        public static TextWriter Out = Console.Out;
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; } = "";

        internal static bool loading;
        static bool inFrame;
        static float fixedAccumulator;
        static string pendingScene;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        /// <summary>What steps in a component's Update of its own (GoKit's tweens), before the coroutines resume.</summary>
        internal static readonly List<Action> tickers = new List<Action>();
        static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();

        public static void Log(string line) { Out.WriteLine(line); }

        /// <summary>Runs an action in the next frame, as an answer that comes over the network would arrive.</summary>
        public static void NextFrame(Action action) { later.Add(new KeyValuePair<int, Action>(Time.frameCount, action)); }

        public static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // Only the first non-empty line of the stack trace is kept, so each exception takes
            // one output line. Unity's LogException prints the whole trace.
            var frame = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => l.Trim().Length > 0) ?? "";
            Log("exception: " + e.GetType().Name + ": " + e.Message + " " + frame.Trim());
        }

        // ---- scenes and objects ----

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Runs a builder with the lifecycle held back, as a scene file or prefab is read.</summary>
        public static void Build(Action build)
        {
            bool was = loading;
            loading = true;
            try { build(); } finally { loading = was; }
        }

        /// <summary>A prefab-like asset: outside the scene, never active, cloned by Instantiate.</summary>
        public static GameObject NewAsset(string name)
        {
            var go = new GameObject(name) { isAssetRoot = true };
            roots.Remove(go);
            return go;
        }

        internal static void AddRoot(GameObject go) { if (!go.isAssetRoot && !roots.Contains(go)) roots.Add(go); }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        public static GameObject[] Roots() { return roots.ToArray(); }

        internal static IEnumerable<Object> SceneObjects(Type type, bool includeInactive)
        {
            foreach (var root in roots.ToArray())
                foreach (var c in root.GetComponentsInChildren<Component>(includeInactive))
                {
                    if (type == typeof(GameObject)) { if (c is Transform) yield return c.gameObject; }
                    else if (type.IsInstanceOfType(c)) yield return c;
                }
        }

        internal static void RequestLoad(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Log("error: Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // During RunFrame the load waits for the end of that same frame, after the
            // end-of-frame coroutines and the deferred destroys. Unity loads a scene requested
            // this way in the next frame. Outside a frame the load happens at once.
            if (inFrame) pendingScene = name; else LoadNow(name);
        }

        static void LoadNow(string name)
        {
            pendingScene = null;
            foreach (var root in roots.ToArray()) if (!root.dontDestroyOnLoad) DestroyNow(root);
            ActiveScene = name;
            var before = new HashSet<GameObject>(roots);
            Build(() =>
            {
                try { scenes[name](); } catch (Exception e) { LogException(e); }
            });
            var added = roots.Where(r => !before.Contains(r)).ToList();
            Build(() =>
            {
                foreach (var root in added)
                    foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true)) Serialization.ApplyDefaults(mb);
            });
            foreach (var root in added) ActivateTree(root);
        }

        // ---- lifecycle ----

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (!loading && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Activate(mb);
            foreach (var child in go.transform.children.ToArray()) ActivateTree(child.gameObject);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabledField && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
                if (!mb.started) pendingStart.Add(mb);
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (loading) return;
            if (nowActive) { ActivateTree(go); return; }
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Deactivate(mb);
                StopCoroutines(mb, null, null);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (loading || !mb.awoken) return;
            if (mb.enabledField) Activate(mb); else Deactivate(mb);
        }

        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            methods[key] = found;
            return found;
        }

        /// <summary>Sends a message as Unity does: the method may be private, and its parameters are optional.</summary>
        public static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            var call = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) call[i] = i < args.Length ? args[i] : null;
            try
            {
                var result = m.Invoke(mb, call);
                // Any message whose method returns an IEnumerator is started as a coroutine,
                // Update and FixedUpdate included. Unity rejects coroutine versions of those with
                // an error.
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (Exception e) { LogException(e); }
        }

        static void CallAll(string name)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && FindMethod(mb.GetType(), name) != null) Send(mb, name);
        }

        public static void SendToAll(string name, params object[] args)
        {
            foreach (var mb in behaviours.ToArray()) if (!mb.destroyed && mb.isActiveAndEnabled) Send(mb, name, args);
        }

        /// <summary>The app goes to the background for that much real time, in which no frame runs, and comes back.</summary>
        public static void Background(float seconds)
        {
            SendToAll("OnApplicationPause", true);
            Time.Suspend(seconds);
            SendToAll("OnApplicationPause", false);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var mb in list)
                    if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start"); }
            }
        }

        // ---- the frame ----

        public static void RunFrame()
        {
            inFrame = true;
            try
            {
                Time.NextFrame();
                RunStarts();
                fixedAccumulator += Time.deltaTime;
                // Every fixed step owed by the accumulated time runs here, with a 1e-5 tolerance,
                // and nothing limits how many run. Unity caps the time one frame may add through
                // Time.maximumDeltaTime. Example: fixedDeltaTime 0.02 and deltaTime 0.05 give two
                // steps and carry 0.01 into the next frame.
                while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    Time.FixedStep();
                    Time.inFixedStep = true;
                    try { CallAll("FixedUpdate"); BoxCollider2D.StepTriggers(); }
                    finally { Time.inFixedStep = false; }
                }
                RunStarts();
                CallAll("Update");
                foreach (var tick in tickers.ToArray()) tick();
                RunInvokes();
                RunCoroutines(false);
                foreach (var item in later.ToArray())
                    if (item.Key < Time.frameCount)
                    {
                        later.Remove(item);
                        try { item.Value(); } catch (Exception e) { LogException(e); }
                    }
                CallAll("LateUpdate");
                FlushDestroy();
                RunCoroutines(true);
                if (pendingScene != null) LoadNow(pendingScene);
            }
            finally { inFrame = false; }
            PlayerPrefs.Save();
        }

        // ---- coroutines ----

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public Coroutine handle;
            public object waitFor;
            public float resumeAt;
            public int yieldFrame;
        }

        static readonly List<Routine> routines = new List<Routine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (body == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Log("error: Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, body = body, handle = new Coroutine() };
            Step(r);
            if (!r.handle.done) routines.Add(r);
            return r.handle;
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { r.handle.done = true; return; }
            object y = r.body.Current;
            r.yieldFrame = Time.frameCount;
            r.waitFor = y is IEnumerator nested ? StartCoroutine(r.owner, nested) : y;
            if (y is WaitForSeconds ws) r.resumeAt = Time.time + ws.seconds;
            else if (y is WaitForSecondsRealtime wr) r.resumeAt = Time.realtimeSinceStartup + wr.seconds;
        }

        static bool Ready(Routine r)
        {
            switch (r.waitFor)
            {
                case Coroutine c: return c.done;
                case WaitForSeconds _: return Time.time >= r.resumeAt - 1e-5f && Time.frameCount > r.yieldFrame;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= r.resumeAt - 1e-5f;
                case AsyncOperation op: return op.isDone && Time.frameCount > r.yieldFrame;
                default: return Time.frameCount > r.yieldFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var r in routines.ToArray())
            {
                if (r.handle.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                {
                    r.handle.done = true;
                    routines.Remove(r);
                    continue;
                }
                // A WaitForEndOfFrame falls to the default case of Ready, which asks for a later
                // frame. So one yielded during frame N resumes at the end of frame N+1, where
                // Unity resumes it at the end of frame N.
                if ((r.waitFor is WaitForEndOfFrame) != endOfFrame || !Ready(r)) continue;
                Step(r);
                if (r.handle.done) routines.Remove(r);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator body, Coroutine handle)
        {
            foreach (var r in routines.ToArray())
                if (r.owner == owner && (body == null || r.body == body) && (handle == null || r.handle == handle))
                {
                    r.handle.done = true;
                    routines.Remove(r);
                }
        }

        // ---- Invoke ----

        class PendingInvoke { public MonoBehaviour owner; public string method; public float due, repeat; }

        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, due = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.due - 1e-5f) continue;
                if (i.repeat >= 0) i.due += Math.Max(i.repeat, 1e-4f); else invokes.Remove(i);
                var m = FindMethod(i.owner.GetType(), i.method);
                if (m == null) Log("error: Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Send(i.owner, i.method);
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj == null) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void FlushDestroy()
        {
            foreach (var item in destroyQueue.ToArray())
                if (Time.time >= item.Value - 1e-5f)
                {
                    destroyQueue.Remove(item);
                    DestroyNow(item.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<MonoBehaviour>(true);
                foreach (var mb in all) Deactivate(mb);
                foreach (var mb in all) if (mb.awoken) Send(mb, "OnDestroy");
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform); else roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    Deactivate(mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                    Forget(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) Forget(mb);
            }
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void Forget(MonoBehaviour mb)
        {
            behaviours.Remove(mb);
            StopCoroutines(mb, null, null);
            invokes.RemoveAll(i => i.owner == mb);
        }

        internal static void Quit() { QuitRequested = true; }
    }
}
