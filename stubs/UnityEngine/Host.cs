// Stand-in for the engine's player loop: the host side (scene table, frames, input, prefabs) and the
// internal engine state that runs messages, coroutines, deferred destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.Hosting
{
    public static class Host
    {
        /// <summary>
        /// Every frame advances Time.deltaTime and game time by exactly 1/30 s here, whereas
        /// Unity's deltaTime follows real frame duration, so timings in game seconds are
        /// deterministic.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        internal static int exceptionCount;
        internal static readonly List<string> exceptions = new List<string>();
        public static int ExceptionCount => exceptionCount;
        public static List<string> Exceptions => exceptions;

        public static void Reset(string persistentDataPath, params Assembly[] scriptAssemblies)
        {
            foreach (var go in Engine.objects) { go.destroyed = true; foreach (var c in go.comps) c.destroyed = true; }
            Engine.objects.Clear();
            foreach (var co in Engine.coroutines) co.done = true;
            Engine.coroutines.Clear();
            Engine.pendingDestroys.Clear();
            Engine.animEvents.Clear();
            Engine.scenes.Clear();
            Engine.pendingLoad = null;
            Engine.activeScene = default;
            Engine.time = 0; Engine.frame = 0; Engine.building = false; Engine.suppress = 0;
            Time.deltaTime = 0;
            exceptionCount = 0; exceptions.Clear();
            iTween.tweens.Clear();
            WWW.ResetAll();
            Input.keysDown.Clear(); Input.mousePosition = Vector3.zero;
            Screen.width = 1080; Screen.height = 1920; Screen.sleepTimeout = 0;
            Random.rng = new System.Random();
            Application.ResetAll(persistentDataPath);
            PlayerPrefs.Load();
            BazaarPlugin.BazaarIAB.ResetAll();
            GameAnalyticsSDK.GameAnalytics.events.Clear();
            LocalNotification.scheduled.Clear(); LocalNotification.clearCount = 0;
            AndroidJavaObject.calls.Clear();
            VideoAdManager.instance = null;
            foreach (var asm in scriptAssemblies)
            {
                if (asm == typeof(Host).Assembly) continue;
                foreach (var t in asm.GetTypes())
                {
                    if (t.ContainsGenericParameters) continue;
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly)
                            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    RerunStaticInitializer(t);
                }
            }
        }

        // TypeInitializer.Invoke does nothing once a type is initialised, so the .cctor body is called directly.
        static void RerunStaticInitializer(Type t)
        {
            var cctor = t.TypeInitializer;
            if (cctor == null) return;
            var dm = new DynamicMethod("rerun_cctor", null, Type.EmptyTypes, t.Module, true);
            var il = dm.GetILGenerator();
            il.Emit(OpCodes.Call, cctor);
            il.Emit(OpCodes.Ret);
            ((Action)dm.CreateDelegate(typeof(Action)))();
        }

        public static void RegisterScene(int buildIndex, string name, Action build) => Engine.scenes[buildIndex] = (name, build);
        public static void LoadScene(int buildIndex) => Engine.ProcessLoad(buildIndex);
        public static void Frame() => Engine.Frame();

        public static void RunFor(float seconds)
        {
            double end = Engine.time + seconds;
            while (Engine.time < end - 1e-6) Engine.Frame();
        }

        public static bool RunUntil(Func<bool> condition, float maxGameSeconds = 30)
        {
            double start = Engine.time;
            while (!condition())
            {
                if (Engine.time - start >= maxGameSeconds - 1e-6) return false;
                Engine.Frame();
            }
            return true;
        }

        public static int PendingRequests => WWW.pending;

        public static void RunUntilIdle(float maxRealSeconds = 20)
        {
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < maxRealSeconds)
            {
                Engine.Frame();
                if (PendingRequests == 0)
                {
                    Engine.Frame();
                    if (PendingRequests == 0) return;
                }
                Thread.Sleep(2);
            }
        }

        public static GameObject CreatePrefab(string name) => new GameObject(name) { assetRoot = true };

        /// <summary>
        /// The mouse messages go straight to every component of the given active object with no
        /// raycast or collider check, whereas Unity raises OnMouseDown, OnMouseDrag and OnMouseUp
        /// only for objects hit through a Collider.
        /// </summary>
        public static void MouseDown(GameObject go) => Engine.SendAll(go, "OnMouseDown");
        public static void MouseDrag(GameObject go, Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
            Engine.SendAll(go, "OnMouseDrag");
        }
        public static void MouseUp(GameObject go) => Engine.SendAll(go, "OnMouseUp");
        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        public static IEnumerable<GameObject> SceneObjects => Engine.objects.Where(g => !g.destroyed && !g.IsAsset).ToList();
    }
}

namespace UnityEngine
{
    using UnityEngine.Hosting;

    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        internal static readonly List<(Animator animator, Action action, double at)> animEvents = new List<(Animator, Action, double)>();
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static int? pendingLoad;
        internal static Scene activeScene;
        internal static double time;
        internal static int frame;
        internal static int suppress;
        internal static bool building, inEndOfFrame;
        static long seqCounter;
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        internal static long NextSeq() => Interlocked.Increment(ref seqCounter);
        internal static bool Due(double at) => time >= at - 1e-6;

        internal static void ReportException(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Host.exceptionCount++;
            Host.exceptions.Add(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
            Debug.LogException(e);
        }

        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { ReportException(e); }
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return messageCache[(type, name)] = m;
        }

        internal static void Send(Component c, string message)
        {
            if (!(c is MonoBehaviour mb)) return;
            var m = FindMessage(c.GetType(), message);
            if (m == null) return;
            object result;
            try { result = m.Invoke(c, null); }
            catch (Exception e) { ReportException(e); return; }
            if (result is IEnumerator routine && !mb.destroyed) mb.StartCoroutine(routine);
        }

        internal static void SendAll(GameObject go, string message)
        {
            if (go == null || !go.activeInHierarchy || go.IsAsset) return;
            foreach (var c in go.comps.ToArray()) if (!c.destroyed) Send(c, message);
        }

        // Brings a component's message state in line with its object: Awake once, OnEnable/OnDisable on change.
        internal static void Refresh(Component c)
        {
            var go = c._go;
            if (go == null || c.destroyed || go.destroyed || suppress > 0 || building || go.IsAsset) return;
            if (!go.activeInHierarchy && c is MonoBehaviour mb) StopCoroutines(mb);
            if (go.activeInHierarchy && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || go.destroyed) return;
            }
            bool shouldLive = go.activeInHierarchy && c.awoken && (!(c is Behaviour b) || b.enabled);
            if (shouldLive && !c.live)
            {
                c.live = true;
                Send(c, "OnEnable");
                if (c is Animator a && a.entryState != null) a.Play(a.entryState);
                if (c is AudioSource audio && audio.playOnAwake && audio.clip != null) audio.Play();
            }
            else if (!shouldLive && c.live)
            {
                c.live = false;
                Send(c, "OnDisable");
            }
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
                foreach (var ch in list[i].transform.children) list.Add(ch.gameObject);
            return list;
        }

        internal static void RefreshTree(GameObject go)
        {
            if (suppress > 0 || building) return;
            foreach (var g in Subtree(go))
                foreach (var c in g.comps.ToArray()) Refresh(c);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, mb)) { co.done = true; coroutines.Remove(co); }
        }

        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { co.done = true; coroutines.Remove(co); ReportException(e); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); return; }
                    continue;
                }
                var y = top.Current;
                co.waitUntil = null; co.endOfFrame = false; co.readyTime = 0; co.readyFrame = frame + 1;
                switch (y)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case Coroutine other: co.waitUntil = () => other.done; break;
                    case WaitForSeconds w: co.readyTime = time + w.seconds; break;
                    case WaitForEndOfFrame _: co.endOfFrame = true; co.readyFrame = inEndOfFrame ? frame + 1 : frame; break;
                    case WWW www: co.waitUntil = () => www.isDone; break;
                }
                return;
            }
        }

        static bool Ready(Coroutine co) => frame >= co.readyFrame && Due(co.readyTime) && (co.waitUntil == null || co.waitUntil());

        static List<MonoBehaviour> LiveScripts() =>
            objects.Where(g => !g.destroyed).SelectMany(g => g.comps).OfType<MonoBehaviour>()
                .Where(m => m.live).OrderBy(m => m.seq).ToList();

        internal static void Frame()
        {
            frame++;
            Time.deltaTime = Host.FrameTime;
            time += Host.FrameTime;
            foreach (var mb in LiveScripts())
                if (!mb.started && mb.live && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in LiveScripts())
                if (mb.started && mb.live && !mb.destroyed) Send(mb, "Update");
            BazaarPlugin.BazaarIAB.RaiseDue();
            foreach (var co in coroutines.ToArray())
                if (!co.done && !co.endOfFrame && Ready(co)) Step(co);
            iTween.Advance();
            foreach (var ev in animEvents.ToArray())
            {
                if (!Due(ev.at)) continue;
                animEvents.Remove(ev);
                if (ev.animator && ev.animator.gameObject) Guard(ev.action);
            }
            inEndOfFrame = true;
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.endOfFrame && Ready(co)) Step(co);
            inEndOfFrame = false;
            // Deferred destroys are flushed only after the end-of-frame coroutines have stepped,
            // whereas Unity finishes deferred destruction before rendering and so before
            // WaitForEndOfFrame resumes.
            FlushDestroys();
            if (pendingLoad is int index) ProcessLoad(index);
            Input.keysDown.Clear();
        }

        internal static void FlushDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroys.Where(p => Due(p.at)).ToList();
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => Due(p.at));
                foreach (var p in due) DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go: DestroyTree(go); break;
                // Destroying a Transform is ignored without a message here, whereas Unity refuses
                // it and logs an error.
                case Transform _: break;
                case Component c:
                    if (c.live) { c.live = false; Send(c, "OnDisable"); }
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                    if (c.awoken) Send(c, "OnDestroy");
                    c.destroyed = true;
                    c._go?.comps.Remove(c);
                    break;
                default: o.destroyed = true; break;
            }
        }

        static void DestroyTree(GameObject root)
        {
            var tree = Subtree(root);
            foreach (var g in tree)
                foreach (var c in g.comps.ToArray())
                    if (c.live) { c.live = false; Send(c, "OnDisable"); }
            foreach (var g in tree)
                foreach (var c in g.comps.ToArray())
                {
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                    if (c.awoken) Send(c, "OnDestroy");
                    c.destroyed = true;
                }
            foreach (var g in tree) g.destroyed = true;
            root.transform._parent?.children.Remove(root.transform);
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void ProcessLoad(int index)
        {
            pendingLoad = null;
            if (!scenes.TryGetValue(index, out var scene))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded: it is not registered.");
                return;
            }
            FlushDestroys();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform._parent == null && !go.dontDestroy && !go.assetRoot) DestroyTree(go);
            activeScene = new Scene(index, scene.name);
            building = true;
            try { scene.build(); }
            finally { building = false; }
            var fresh = objects.Where(g => !g.destroyed && !g.IsAsset).SelectMany(g => g.comps)
                .Where(c => !c.awoken).OrderBy(c => c.seq).ToList();
            foreach (var c in fresh)
                if (!c.destroyed && c._go.activeInHierarchy) Refresh(c);
        }
    }
}
