// Stand-in for the Unity player loop (host API, not a Unity type): scenes, the frame loop, messages, lifecycle and destruction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    /// <summary>
    /// Each Frame advances time by the fixed Time.Step, not by real elapsed time as in Unity.
    /// </summary>
    public static class Engine
    {
        internal sealed class Invocation { public MonoBehaviour owner; public string name; public float due, rate; }

        internal static readonly List<GameObject> objects = new();
        internal static readonly List<(Object obj, float due)> doomed = new();
        internal static readonly List<Invocation> invokes = new();
        internal static readonly List<Coroutine> coroutines = new();
        static readonly Dictionary<string, Action> scenes = new();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();
        internal static string sceneName = "", pendingScene;
        internal static AsyncOperation loading;
        internal static bool inFrame;
        static int building;

        internal static bool Due(float due, float now) => due <= now + 1e-4f;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static GameObject NewTemplate(string name) => new GameObject(name) { template = true };

        // Runs the [RuntimeInitializeOnLoadMethod] methods around loading the first scene; runs no frame.
        public static void Run(string firstScene)
        {
            var inits = Scripts().SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>())).Where(x => x.a != null).ToList();
            RunAll(inits.Where(x => x.a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad).Select(x => x.m));
            Load(firstScene);
            RunAll(inits.Where(x => x.a.loadType != RuntimeInitializeLoadType.BeforeSceneLoad).Select(x => x.m));
        }

        // Unity leaves the order within a group open: a method that throws is run again once after the others.
        static void RunAll(IEnumerable<MethodInfo> group)
        {
            var failed = new List<MethodInfo>();
            foreach (var m in group)
                try { m.Invoke(null, null); }
                catch (TargetInvocationException) { failed.Add(m); }
            // Unity does not retry an initializer that throws; this stub runs it once more.
            foreach (var m in failed) Invoke(m, null);
        }

        // The loaded assemblies that reference the engine, and (transitively) the ones they reference, loaded if needed.
        static List<Assembly> Scripts()
        {
            var seen = new HashSet<string>();
            var found = new List<Assembly>();
            void Visit(Assembly a)
            {
                if (!seen.Add(a.FullName) || !a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")) return;
                found.Add(a);
                foreach (var r in a.GetReferencedAssemblies())
                    if (!seen.Contains(r.FullName))
                        try { Visit(Assembly.Load(r)); } catch (Exception) { }
            }
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) Visit(a);
            return found;
        }


        public static void Frame()
        {
            Time.unscaledDeltaTime = Time.Step;
            Time.realtimeSinceStartup = Time.unscaledTime += Time.Step;
            Time.deltaTime = Time.Step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.Advance();
            inFrame = true;
            for (var todo = Running(false); todo.Count > 0; todo = Running(false))
                foreach (var m in todo)
                    if (!m.started && Runs(m)) { m.started = true; Call(m, "Start"); }
            // FixedUpdate and the physics step run exactly once per frame here, while Unity runs
            // them zero or more times per frame to keep up with accumulated time.
            if (Time.timeScale > 0)
            {
                Phase("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            NavMeshAgent.StepAll(Time.deltaTime);
            Phase("Update");
            foreach (var i in invokes.Where(i => Due(i.due, Time.time)).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.rate < 0 || !i.owner) invokes.Remove(i);
                else i.due += i.rate;
                if (i.owner) Call(i.owner, i.name);
            }
            foreach (var c in coroutines.ToList())
                if (!c.done && c.owner && c.Ready) c.Step();
            coroutines.RemoveAll(c => c.done || !c.owner);
            Animator.Fire();
            Phase("LateUpdate");
            // OnGUI is called once per frame here; Unity calls it once per GUI event, so usually
            // several times a frame.
            Phase("OnGUI");
            for (int i = 0; i < doomed.Count; i++)
                if (Due(doomed[i].due, Time.time)) { var o = doomed[i].obj; doomed.RemoveAt(i--); Kill(o); }
            inFrame = false;
            // Loading takes a fixed four frames, whatever the scene holds, unlike Unity's
            // progress, which follows the real work. Progress reads 0.3, 0.6 and 0.9 on the first
            // three frames, and the fourth marks it done at 1 and loads the scene in that same
            // frame.
            if (loading != null && ++loading.frames < 4) loading.progress = 0.3f * loading.frames;
            else if (loading != null) { loading.isDone = true; loading.progress = 1; pendingScene = loading.scene; }
            if (pendingScene != null) Load(pendingScene);
        }

        // Enabled behaviours on active scene objects: started ones (for the update phases) or those still to start.
        static List<MonoBehaviour> Running(bool started) => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps)
            .OfType<MonoBehaviour>().Where(m => m.enabled && m.started == started).ToList();

        static bool Runs(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;

        static void Phase(string message)
        {
            foreach (var m in Running(true)) if (Runs(m)) Call(m, message);
        }

        // Destroys the loaded scene (OnDisable/OnDestroy run) and builds the named one; Awake/OnEnable wait for the builder.
        internal static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Console.Error.WriteLine($"Scene '{name}' couldn't be loaded: no builder is registered for it.");
                pendingScene = null;
                return;
            }
            Wipe(true);
            sceneName = name;
            building++;
            try { build(); }
            finally { building--; }
            foreach (var g in objects.ToList()) if (!g.transform._parent) Refresh(g);
        }

        static void Wipe(bool messages)
        {
            if (messages) foreach (var g in objects.ToList()) if (!g.transform._parent) Kill(g);
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear();
            doomed.Clear();
            invokes.Clear();
            coroutines.Clear();
            Animator.pending.Clear();
            Animator.moving.Clear();
            NavMesh.Area = null;
            pendingScene = null;
            loading = null;
        }

        // For tests: forgets every object, timer and input; the registered scene builders stay.
        public static void Reset()
        {
            Wipe(false);
            sceneName = "";
            inFrame = false;
            building = 0;
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = 0;
            Time.deltaTime = Time.unscaledDeltaTime = Time.Step;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.Clear();
            Application.HasQuit = false;
        }

        public static IEnumerable<T> Live<T>()
        {
            var list = new List<T>();
            foreach (var g in objects)
                if (g.activeInHierarchy)
                {
                    if (g is T t) list.Add(t);
                    foreach (var c in g.comps) if (c is T x) list.Add(x);
                }
            return list;
        }

        public static void Send(GameObject go, string message, params object[] args)
        {
            foreach (var c in go.comps.ToList()) if (c is MonoBehaviour m && Runs(m)) Call(m, message, args);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity (deferred while a scene builds).
        internal static void Sync(MonoBehaviour m)
        {
            if (building > 0 || m.destroyed) return;
            if (!m.awoken && m.gameObject.activeInHierarchy) { m.awoken = true; Call(m, "Awake"); }
            bool on = Runs(m);
            if (on != m.onEnabled) { m.onEnabled = on; Call(m, on ? "OnEnable" : "OnDisable"); }
            if (!m.gameObject.activeInHierarchy) foreach (var c in coroutines) if (ReferenceEquals(c.owner, m)) c.done = true;
        }

        internal static void Refresh(GameObject g)
        {
            if (building > 0 || g.destroyed) return;
            foreach (var c in g.comps.ToList()) if (c is MonoBehaviour m) Sync(m);
            foreach (var ch in g.transform.children.ToList()) Refresh(ch.gameObject);
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed) return;
            var gos = new List<GameObject>();
            void Collect(GameObject g) { gos.Add(g); foreach (var ch in g.transform.children) Collect(ch.gameObject); }
            if (o is GameObject root) { Collect(root); root.transform.Attach(null); }
            var behaviours = o is Component ? new List<Component> { (Component)o } : gos.SelectMany(g => g.comps).ToList();
            foreach (var m in behaviours.OfType<MonoBehaviour>()) if (m.onEnabled) { m.onEnabled = false; Call(m, "OnDisable"); }
            foreach (var m in behaviours.OfType<MonoBehaviour>()) if (m.awoken) Call(m, "OnDestroy");
            o.destroyed = true;
            foreach (var c in behaviours) c.destroyed = true;
            foreach (var g in gos) g.destroyed = true;
            if (o is Component comp) comp.gameObject.comps.Remove(comp);
            else objects.RemoveAll(g => g.destroyed);
        }

        // Calls a message on the most-derived type declaring a method of that name (any access), as Unity does.
        internal static void Call(MonoBehaviour m, string message, params object[] args)
        {
            var key = (m.GetType(), message, args.Length);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = key.Item1; t != null && method == null; t = t.BaseType)
                {
                    var named = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == message).ToList();
                    if (named.Count == 0) continue;
                    method = named.FirstOrDefault(x => x.GetParameters().Length == args.Length) ??
                             named.FirstOrDefault(x => x.GetParameters().Length == 0);
                    break;
                }
                methods[key] = method;
            }
            if (method != null) Invoke(method, m, method.GetParameters().Length == 0 ? null : args);
        }

        // Invokes a script method; an exception is logged and the frame goes on, as in Unity.
        static void Invoke(MethodInfo method, object target, object[] args = null)
        {
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }
    }
}
