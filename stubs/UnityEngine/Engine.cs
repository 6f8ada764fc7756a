// Stand-in for the Unity player's internals (the engine is not on this machine): object registry, lifecycle messages, coroutines, Invoke, Destroy, scenes.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal static class Engine
    {
        internal enum Phase { Outside, Frame, EndOfFrame }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<int, AsyncOperation>> pendingLoads = new List<KeyValuePair<int, AsyncOperation>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int activeScene = -1;
        internal static int suspend;            // >0 while a scene builder or Instantiate fills objects: no messages yet
        internal static Phase phase;
        internal static readonly MainContext context = new MainContext();
        internal static int mainThread = -1;
        internal static bool started, quitRequested, hasQuit;

        internal sealed class InvokeEntry { internal MonoBehaviour owner; internal string method; internal float due, rate; }

        internal static void Register(MonoBehaviour mb) { behaviours.Add(mb); }

        internal static bool IsMainThread { get { return mainThread < 0 || Thread.CurrentThread.ManagedThreadId == mainThread; } }

        // ---- lookups ----
        internal static IEnumerable<GameObject> AllLive(bool includeInactive)
        {
            foreach (var r in roots.ToArray())
                foreach (var g in Walk(r, includeInactive)) yield return g;
        }
        static IEnumerable<GameObject> Walk(GameObject g, bool includeInactive)
        {
            if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) yield break;
            yield return g;
            foreach (var c in g.tr.children.ToArray())
                foreach (var x in Walk(c.gameObject, includeInactive)) yield return x;
        }
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var g in AllLive(includeInactive))
            {
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        internal static List<Transform> RootTransforms(GameObject g) { return roots.ConvertAll(r => r.tr); }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            var key = (t, name, argc);
            lock (methods)
            {
                if (methods.TryGetValue(key, out var found)) return found;
                MethodInfo m = null;
                for (var k = t; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                    foreach (var c in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (c.Name == name && c.GetParameters().Length == argc && !c.IsGenericMethodDefinition) { m = c; break; }
                methods[key] = m;
                return m;
            }
        }

        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args == null ? 0 : args.Length);
            return m == null ? null : Run(m, mb, args);
        }

        // Runs game code with the main-thread context installed; an exception is logged, never thrown on.
        internal static object Run(MethodInfo m, object target, object[] args)
        {
            var prev = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { return m.Invoke(target, args != null && args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); return null; }
            catch (Exception e) { Debug.LogException(e, target as Object); return null; }
            finally { SynchronizationContext.SetSynchronizationContext(prev); }
        }

        // Brings every behaviour of go (and its children) in line with its active/enabled state:
        // Awake on first activation, then OnEnable/OnDisable; Start is queued for the next Start pass.
        internal static void Refresh(GameObject go, bool recursive = true)
        {
            if (suspend > 0 || go == null || go.destroyed || go.dying) return;
            foreach (var c in go.components.ToArray())
            {
                if (go.dying || go.destroyed) return;
                if (c.destroyed || !(c is Behaviour b)) continue;
                var mb = b as MonoBehaviour;
                if (mb != null && !mb.awoken && go.activeInHierarchy)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                bool want = !b.destroyed && b.enabled && go.activeInHierarchy && !go.dying;
                if (want && !b.enableCalled)
                {
                    b.enableCalled = true;
                    if (mb == null) b.EngineEnabled();
                    else
                    {
                        Call(mb, "OnEnable");
                        if (!mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
                    }
                }
                else if (!want && b.enableCalled)
                {
                    b.enableCalled = false;
                    if (mb == null) b.EngineDisabled(); else Call(mb, "OnDisable");
                }
            }
            if (!go.activeInHierarchy)
                foreach (var c in go.components) if (c is MonoBehaviour m) StopCoroutines(m, x => true);
            if (recursive)
                foreach (var ch in go.tr.children.ToArray()) Refresh(ch.gameObject);
        }

        internal static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var list = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in list)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.enableCalled) continue;
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, "Start");
                }
            }
        }

        internal static void Broadcast(string message, bool startedOnly, params object[] args)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.enableCalled || (startedOnly && !mb.started)) continue;
                Call(mb, message, args);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("Coroutine continue failure: routine is null"); return null; }
            if (owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var co in coroutines.ToArray())
                if (co.owner == (object)owner && !co.done && which(co)) co.done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                var prev = SynchronizationContext.Current;
                SynchronizationContext.SetSynchronizationContext(context);
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, co.owner); co.done = true; return; }
                finally { SynchronizationContext.SetSynchronizationContext(prev); }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                co.frame = Time.frameCount;
                co.waitOn = null;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { co.kind = 1; co.until = Time.time + w.seconds; }
                else if (y is WaitForEndOfFrame) { co.kind = 2; co.frame = phase == Phase.Frame ? Time.frameCount : Time.frameCount + 1; }
                else if (y is Coroutine || y is AsyncOperation) { co.kind = 3; co.waitOn = y; }
                else co.kind = 0;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.kind)
            {
                case 1: return Time.frameCount > co.frame && Time.time >= co.until;
                case 3: return co.waitOn is Coroutine c ? c.done : ((AsyncOperation)co.waitOn).isDone;
                default: return Time.frameCount > co.frame;
            }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || endOfFrame != (co.kind == 2)) continue;
                if (endOfFrame ? Time.frameCount >= co.frame : Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            if (FindMethod(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + delay, rate = rate });
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.due) continue;
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        // ---- destroy ----
        internal static void Destroy(Object o, float delay)
        {
            if (o == null) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
        }

        internal static void RunDestroys()
        {
            foreach (var p in pendingDestroy.ToArray())
                if (p.Value <= Time.time) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g) DestroyObject(g);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c) { DestroyComponent(c); c.go.components.Remove(c); }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.enableCalled)
            {
                b.enableCalled = false;
                if (b is MonoBehaviour m0) Call(m0, "OnDisable"); else b.EngineDisabled();
            }
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => i.owner == (object)mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        static void DestroyObject(GameObject g)
        {
            if (g.dying) return;
            g.dying = true;
            foreach (var c in g.components.ToArray()) if (!(c is Transform) && !c.destroyed) DestroyComponent(c);
            foreach (var ch in g.tr.children.ToArray()) DestroyObject(ch.gameObject);
            g.tr.Detach();
            g.tr.destroyed = true;
            g.destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null) return;
            // A child marks its root as kept, with no message; Unity instead warns that
            // DontDestroyOnLoad only works for root objects and leaves the child to be unloaded.
            g.tr.root.gameObject.keepOnLoad = true;
        }

        // ---- instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            suspend++;
            try
            {
                clone = CloneTree(srcGo, map);
                clone.name = srcGo.name + "(Clone)";
                foreach (var kv in map) if (kv.Key is Component sc) Serial.CopyFields(sc, kv.Value, map);
                if (parent != null) clone.tr.SetParent(parent, false);
            }
            finally { suspend--; }
            Refresh(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name, false);
            g.tag = s.tag;
            g.layer = s.layer;
            g.activeFlag = s.activeFlag;
            if (s.tr is RectTransform) g.tr.ReplaceWith(new RectTransform());
            map[s] = g;
            map[s.tr] = g.tr;
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                if (n is MonoBehaviour mb) Register(mb);
                map[c] = n;
            }
            foreach (var ch in s.tr.children)
            {
                var cg = CloneTree(ch.gameObject, map);
                roots.Remove(cg);
                cg.tr.parentTr = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }

        // ---- scenes ----
        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < scenes.Count; i++) if (scenes[i].Key == name) return i;
            return -1;
        }

        internal static AsyncOperation QueueLoad(int index, bool additive)
        {
            var op = new AsyncOperation();
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            op.additive = additive;
            pendingLoads.Add(new KeyValuePair<int, AsyncOperation>(index, op));
            return op;
        }

        internal static void ApplyPendingLoads()
        {
            while (pendingLoads.Count > 0 && pendingLoads[0].Value.allowSceneActivation)
            {
                var p = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadNow(p.Key, p.Value.additive);
                p.Value.Finish();
            }
        }

        // Single mode destroys every root not kept by DontDestroyOnLoad, then runs the host's builder; the new
        // objects get Awake/OnEnable once the builder is done (Start comes with the next frame).
        internal static void LoadNow(int index, bool additive)
        {
            if (!additive)
            {
                foreach (var r in roots.ToArray()) if (!r.keepOnLoad && !r.destroyed) DestroyNow(r);
                pendingDestroy.RemoveAll(p => p.Key == null);
            }
            activeScene = index;
            Time.levelLoadTime = Time.time;
            suspend++;
            try { scenes[index].Value?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { suspend--; }
            foreach (var r in roots.ToArray()) Refresh(r);
        }

        // ---- [RuntimeInitializeOnLoadMethod] ----
        // Runs the methods due before the first scene loads, in their order; returns those due after it.
        internal static List<MethodInfo> RunRuntimeInit()
        {
            var engine = typeof(Object).Assembly;
            string engineName = engine.GetName().Name;
            var seen = new HashSet<string>();
            var loadContext = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(engine);   // the game's, as a player process has one
            var queue = new Queue<Assembly>(loadContext.Assemblies);
            var entry = Assembly.GetEntryAssembly();
            if (entry != null) queue.Enqueue(entry);
            var found = new List<KeyValuePair<int, MethodInfo>>();
            var after = new List<MethodInfo>();
            while (queue.Count > 0)
            {
                var a = queue.Dequeue();
                if (a.IsDynamic || !seen.Add(a.FullName)) continue;
                bool refsEngine = a == engine;
                foreach (var r in a.GetReferencedAssemblies())
                {
                    if (r.Name == engineName) refsEngine = true;
                    if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || r.Name == "mscorlib") continue;
                    try { queue.Enqueue(loadContext.LoadFromAssemblyName(r)); } catch (Exception) { }
                }
                if (!refsEngine) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null) continue;
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var at = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (at == null || m.GetParameters().Length != 0) continue;
                        var lt = at.loadType;
                        bool before = lt != RuntimeInitializeLoadType.AfterSceneLoad;
                        int order = lt == RuntimeInitializeLoadType.SubsystemRegistration ? 0 : lt == RuntimeInitializeLoadType.AfterAssembliesLoaded ? 1
                            : lt == RuntimeInitializeLoadType.BeforeSplashScreen ? 2 : 3;
                        if (before) found.Add(new KeyValuePair<int, MethodInfo>(order, m));
                        else after.Add(m);
                    }
                }
            }
            found.Sort((x, y) => x.Key.CompareTo(y.Key));
            foreach (var f in found) Run(f.Value, null, null);
            return after;
        }

        // ---- teardown ----
        internal static void Clear()
        {
            foreach (var g in AllLive(true))
            {
                g.destroyed = g.dying = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            roots.Clear(); behaviours.Clear(); startQueue.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); scenes.Clear(); pendingLoads.Clear();
            activeScene = -1; suspend = 0; phase = Phase.Outside;
            started = quitRequested = hasQuit = false;
            context.Clear();
            mainThread = -1;
        }
    }

    // The main thread's SynchronizationContext: async continuations of game code are queued and run by the frame loop.
    internal sealed class MainContext : SynchronizationContext
    {
        readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();
        public override void Post(SendOrPostCallback d, object state) { queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state)); }
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Engine.IsMainThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }
        public override SynchronizationContext CreateCopy() { return this; }
        internal void Drain()
        {
            int n = queue.Count;
            var prev = Current;
            SetSynchronizationContext(this);
            try
            {
                while (n-- > 0 && queue.TryDequeue(out var w))
                {
                    try { w.Key(w.Value); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            finally { SetSynchronizationContext(prev); }
        }
        internal void Clear() { while (queue.TryDequeue(out _)) { } }
    }
}
