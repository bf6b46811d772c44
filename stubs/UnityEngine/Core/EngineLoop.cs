// The engine's player loop, which the program's start and the tests drive (this is the one name added to the
// engine's namespace). Step() runs one frame: scene loads, Start, FixedUpdate, Update, Invoke, coroutines,
// LateUpdate, WaitForEndOfFrame resumptions, the destroys that are due, then the keys and buttons pressed for the
// frame are cleared. Lifecycle methods of MonoBehaviours are found by name (public or not), as the engine does;
// an exception in one is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each Step advances game time by exactly this amount, however long the frame really
        /// takes. Unity measures the real time between frames instead, capped by
        /// Time.maximumDeltaTime.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        /// <summary>folders named Resources that Resources.Load searches, in order (the start/test fills it)</summary>
        public static readonly List<string> resourceRoots = new List<string>();
        /// <summary>scene names by build index (SceneManager.LoadScene(int), sceneCountInBuildSettings)</summary>
        public static readonly List<string> buildScenes = new List<string>();
        /// <summary>called once a scene is loaded (after the old one is cleared) to build its objects; none by default</summary>
        public static Action<string> sceneBuilder;
        /// <summary>exceptions thrown by the program's scripts and caught by the loop, oldest first</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        /// <summary>where Debug.Log writes (stderr by default, so stdout stays the start's)</summary>
        public static TextWriter log = Console.Error;
        /// <summary>set by Application.Quit</summary>
        public static bool quitRequested;

        internal static bool buildingAsset;
        static readonly List<GameObject> sceneObjs = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static bool inEndOfFrame;

        sealed class Invocation { public MonoBehaviour owner; public string method; public float due, rate; public bool cancelled; }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
        /// <summary>steps frames until cond() holds (checked before each frame); false if maxFrames ran out</summary>
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (cond()) return true; Step(); }
            return cond();
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            SceneManagement.SceneManager.ProcessPending();
            behaviours.RemoveAll(b => b.isDestroyed);
            MonoBehaviour[] snap = behaviours.ToArray();
            foreach (MonoBehaviour b in snap)
            {
                if (b.started || !Runnable(b)) continue;
                b.started = true;
                object r = CallMethod(b, "Start");
                if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, null);
            }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour b in snap) if (b.started && Runnable(b)) Run(Bind(b).fixedUpdate);
            }
            foreach (MonoBehaviour b in snap) if (b.started && Runnable(b)) Run(Bind(b).update);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.cancelled || inv.owner.isDestroyed || Time.time < inv.due) continue;
                if (inv.rate > 0f) inv.due += inv.rate; else inv.cancelled = true;
                CallMethod(inv.owner, inv.method);
            }
            invokes.RemoveAll(i => i.cancelled || i.owner.isDestroyed);
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && !(co.wait is WaitForEndOfFrame) && Ready(co)) Resume(co);
            foreach (MonoBehaviour b in snap) if (b.started && Runnable(b)) Run(Bind(b).lateUpdate);
            inEndOfFrame = true;
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame && !(co.waitEof && co.waitFrame == Time.frameCount)) Resume(co);
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.done);
            foreach (var d in destroys.ToArray())
                if (Time.time >= d.Value) { destroys.Remove(d); DestroyNow(d.Key); }
            sceneObjs.RemoveAll(g => g.isDestroyed);
            Input.EndFrame();
        }

        /// <summary>for tests: destroys every object in the scenes now (OnDisable/OnDestroy run, DontDestroyOnLoad
        /// ones too) and drops pending coroutines, invokes, destroys and recorded errors</summary>
        public static void Clear()
        {
            foreach (GameObject g in SceneObjects()) if (g.transform.parentTr == null) DestroyNow(g);
            sceneObjs.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); errors.Clear();
        }

        static bool Runnable(MonoBehaviour b) { return !b.isDestroyed && b.enabledFlag && b.go != null && b.go.Live; }
        static void Run(Action a)
        {
            if (a == null) return;
            try { a(); } catch (Exception e) { Report(e); }
        }
        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            errors.Add(e);
            Debug.LogException(e);
        }

        // ---- method lookup by name, as the engine does (most derived declaration, any visibility)
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, bool oneArgAllowed)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + oneArgAllowed;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t.Assembly != typeof(EngineLoop).Assembly && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= (oneArgAllowed ? 1 : 0)) { found = m; break; }
            methodCache[key] = found;
            return found;
        }
        internal static object CallMethod(object target, string name) { return CallMethod(target, FindMethod(target.GetType(), name, false), null); }
        static object CallMethod(object target, MethodInfo m, object arg)
        {
            if (m == null) return null;
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1) args = new[] { arg == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : arg };
            try { return m.Invoke(target, args); } catch (Exception e) { Report(e); return null; }
        }
        static MonoBehaviour Bind(MonoBehaviour b)
        {
            if (b.bound) return b;
            b.bound = true;
            b.update = Delegate(b, "Update"); b.lateUpdate = Delegate(b, "LateUpdate"); b.fixedUpdate = Delegate(b, "FixedUpdate");
            return b;
        }
        static Action Delegate(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, false);
            if (m == null) return null;
            if (m.ReturnType == typeof(void)) return (Action)m.CreateDelegate(typeof(Action), b);
            return () => m.Invoke(b, null);
        }
        /// <summary>SendMessage on one object: every live MonoBehaviour with such a method; true if any had one</summary>
        internal static bool Message(GameObject go, string name, object arg)
        {
            bool found = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.isDestroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), name, true);
                if (m == null) continue;
                found = true;
                CallMethod(c, m, arg);
            }
            return found;
        }
        internal static void Broadcast(string name, object arg)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Runnable(b)) { MethodInfo m = FindMethod(b.GetType(), name, true); if (m != null) CallMethod(b, m, arg); }
        }

        static Dictionary<string, Type> typeCache;
        static int typeCacheAssemblies;
        /// <summary>a type by full or simple name from any loaded assembly (and the ones they reference)</summary>
        static bool Framework(string n) { return n == "mscorlib" || n == "netstandard" || n.StartsWith("System") || n.StartsWith("Microsoft"); }
        internal static Type FindType(string name)
        {
            Type found;
            if (typeCache != null && !typeCache.TryGetValue(name, out found) && AppDomain.CurrentDomain.GetAssemblies().Length != typeCacheAssemblies)
                typeCache = null;   // assemblies loaded since: look again
            if (typeCache == null)
            {
                typeCache = new Dictionary<string, Type>(StringComparer.Ordinal);
                var seen = new HashSet<string>();
                var todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
                if (Assembly.GetEntryAssembly() != null) todo.Enqueue(Assembly.GetEntryAssembly());
                while (todo.Count > 0)
                {
                    Assembly a = todo.Dequeue();
                    if (!seen.Add(a.FullName)) continue;
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                        if (!seen.Contains(r.FullName) && !Framework(r.Name)) { try { todo.Enqueue(Assembly.Load(r)); } catch (Exception) { } }
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    bool framework = Framework(a.GetName().Name);
                    foreach (Type t in types)
                    {
                        if (t.FullName == null) continue;
                        typeCache[t.FullName] = t;
                        Type had;   // simple names: the program's and its libraries' own, a top-level type before a nested one
                        if (!framework && (!typeCache.TryGetValue(t.Name, out had) || (had.IsNested && !t.IsNested))) typeCache[t.Name] = t;
                    }
                }
                typeCacheAssemblies = AppDomain.CurrentDomain.GetAssemblies().Length;
            }
            if (!typeCache.TryGetValue(name, out found) && (name.Contains("*") || name.Contains("?")))
            {   // a pattern ('*' any run, '?' one character) names the one top-level type whose simple name it matches
                var re = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(name).Replace("\\*", ".*").Replace("\\?", ".") + "$");
                var hits = typeCache.Where(kv => kv.Key == kv.Value.Name && !kv.Value.IsNested && re.IsMatch(kv.Key)).Select(kv => kv.Value).Distinct().ToList();
                if (hits.Count == 1) typeCache[name] = found = hits[0];
            }
            else if (found == null) { found = Type.GetType(name); if (found != null) typeCache[name] = found; }
            return found;
        }

        // ---- scene objects and the lifecycle
        internal static void Register(GameObject g) { sceneObjs.Add(g); }
        internal static GameObject[] SceneObjects() { return sceneObjs.Where(g => !g.isDestroyed).ToArray(); }

        internal static void Attached(MonoBehaviour b)
        {
            if (!b.go.Live) return;
            Awake(b);
            if (b.go.Live) Enable(b);
        }
        static void Awake(MonoBehaviour b)
        {
            if (b.awoken || b.isDestroyed) return;
            b.awoken = true;
            behaviours.Add(b);
            CallMethod(b, "Awake");
        }
        static void Enable(MonoBehaviour b)
        {
            if (b.enableCalled || !b.enabledFlag || b.isDestroyed) return;
            b.enableCalled = true;
            CallMethod(b, "OnEnable");
        }
        static void Disable(MonoBehaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            CallMethod(b, "OnDisable");
        }
        internal static void EnabledChanged(Behaviour b)
        {
            var m = b as MonoBehaviour;
            if (m == null || !m.awoken || m.go == null || !m.go.Live) return;
            if (m.enabledFlag) Enable(m); else Disable(m);
        }
        /// <summary>after a change that may make objects (in)active: Awake/OnEnable or OnDisable where the state flipped</summary>
        internal static void Refresh(GameObject g)
        {
            if (g.isDestroyed) return;
            bool live = g.Live;
            if (live != g.wasLive)
            {
                g.wasLive = live;
                foreach (Component c in g.components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b == null) continue;
                    if (live)
                    {
                        if (!g.Live) break;
                        Awake(b);
                        if (g.Live) Enable(b);
                    }
                    else
                    {
                        Disable(b);
                        StopCoroutines(b, co => true);
                    }
                }
            }
            foreach (Transform ch in g.transform.children.ToArray()) Refresh(ch.go);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj == null) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject) { DestroyTree((GameObject)obj); return; }
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            var c = obj as Component;
            if (c != null)
            {
                var b = c as MonoBehaviour;
                if (b != null) { Disable(b); if (b.awoken) CallMethod(b, "OnDestroy"); Kill(b); }
                c.isDestroyed = true;
                c.go.components.Remove(c);
                return;
            }
            if (obj is ScriptableObject) { CallMethod(obj, "OnDisable"); CallMethod(obj, "OnDestroy"); }
            obj.isDestroyed = true;
        }
        static void DestroyTree(GameObject g)
        {
            var all = new List<Component>();
            g.Collect(typeof(Transform), all, true, true);
            foreach (Component t in all)
            {
                t.go.wasLive = false;
                foreach (Component c in t.go.components.ToArray()) if (c is MonoBehaviour) Disable((MonoBehaviour)c);
            }
            foreach (Component t in all)
                foreach (Component c in t.go.components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b != null && !b.isDestroyed) { if (b.awoken) CallMethod(b, "OnDestroy"); Kill(b); }
                    c.isDestroyed = true;
                }
            Transform p = g.transform.parentTr;
            if (p != null) p.children.Remove(g.transform);
            foreach (Component t in all) t.go.isDestroyed = true;
        }
        static void Kill(MonoBehaviour b)
        {
            b.isDestroyed = true;
            StopCoroutines(b, co => true);
            CancelInvokes(b, null);
        }

        // ---- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (owner.isDestroyed || owner.go == null || !owner.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }
        static void Resume(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                co.waitEof = inEndOfFrame;
                if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }
        static bool Ready(Coroutine co)
        {
            object w = co.wait;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (Time.frameCount <= co.waitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.waitUntil;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            // WaitForFixedUpdate falls through to here with any other yielded value, so it resumes
            // in the post-Update pass of the next frame. Unity resumes it right after the next
            // FixedUpdate step.
            return true;
        }
        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine other in coroutines.ToArray())
                if (!other.done && ReferenceEquals(other.wait, co)) Resume(other);
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.owner == (object)owner && which(co)) co.done = true;
        }

        // ---- Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + delay, rate = rate });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in invokes) if (i.owner == (object)owner && (method == null || i.method == method)) i.cancelled = true;
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => !i.cancelled && i.owner == (object)owner && (method == null || i.method == method));
        }
    }
}
