// Stand-in for the engine's player loop: lifecycle messages, coroutines, deferred destruction,
// Instantiate as a deep clone and simulated time. The host drives it frame by frame. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Simulates Unity's player loop, driven by the host through Step. Each call advances simulated
    /// time and calls Start on behaviours that have just begun running. It then runs FixedUpdate in
    /// fixed-size steps paid out of accumulated time, followed by Update, the Updated event,
    /// coroutines, LateUpdate and finally any destructions that are due. Objects built inside Build
    /// stay not live until Activate or Clone marks them live and Wake sends Awake and OnEnable.
    /// Instantiate clones the tree first and then copies serialized fields, remapping references
    /// that point inside the clone. The roots, coroutine and destroy lists are shared static state
    /// that Reset clears.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeAt;
        internal bool done;
    }

    /// <summary>The player loop of the stand-in. The host calls Step() once a frame.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static int building;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static float fixedAccumulator;

        /// <summary>Runs each fixed step after FixedUpdate (physics).</summary>
        public static event Action<float> FixedStepped;
        /// <summary>Runs each frame after Update (tweens).</summary>
        public static event Action<float> Updated;

        // ---- building scenes and prefabs ----
        /// <summary>Objects made inside this scope take no messages until Activate or MakePrefab.</summary>
        public static IDisposable Build() { building++; return new Scope(); }
        sealed class Scope : IDisposable { bool done; public void Dispose() { if (!done) { done = true; building--; } } }

        /// <summary>Marks a built tree as a prefab asset: never in the scene, only cloned.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            foreach (GameObject g in root.Tree(true)) { g.asset = true; g.live = false; }
            return root;
        }

        /// <summary>Puts a built tree into the scene: Awake and OnEnable of its active scripts, Start before their first Update.</summary>
        public static GameObject Activate(GameObject root)
        {
            foreach (GameObject g in root.Tree(true)) g.live = true;
            if (root.transform.parent == null && !roots.Contains(root)) roots.Add(root);
            Wake(root);
            return root;
        }

        /// <summary>Destroys every scene object but those kept by DontDestroyOnLoad (a scene change).</summary>
        public static void ClearScene()
        {
            foreach (GameObject g in roots.ToList()) if (!g.keepOnLoad) DestroyNow(g);
        }

        /// <summary>Resets the whole stand-in: no objects, time zero.</summary>
        public static void Reset()
        {
            foreach (GameObject g in roots.ToList()) { g.keepOnLoad = false; DestroyNow(g); }
            roots.Clear(); coroutines.Clear(); destroyQueue.Clear();
            building = 0; fixedAccumulator = 0f;
            Object.nextId = 0;   // ids (and what the physics derives from them) repeat from run to run
            Time.timeScale = 1f; Time.time = 0f; Time.realtimeSinceStartup = 0f;
            Time.deltaTime = 0f; Time.frameCount = 0;
            ResetHooks?.Invoke();
        }
        /// <summary>Other parts of the stand-in clear their static state here.</summary>
        public static event Action ResetHooks;

        /// <summary>Every object in the scene, active or not, in hierarchy order.</summary>
        public static IEnumerable<GameObject> SceneObjects() { return LiveObjects(); }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return roots.ToList().Where(r => r.live && !r.destroyed).SelectMany(r => r.Tree(true)).Where(g => !g.destroyed);
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (type == typeof(GameObject)) return LiveObjects().Where(g => g.activeInHierarchy).Cast<Object>();
            return LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
                .Cast<Object>();
        }

        // ---- lifecycle ----
        static void Wake(GameObject root)
        {
            foreach (GameObject g in root.Tree(false).ToList())
                foreach (Component c in g.components.ToList())
                    if (c is Behaviour b && !b.destroyed && g.activeInHierarchy) AwakeAndEnable(b);
        }

        static void AwakeAndEnable(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.go.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable", null);
            }
        }

        static void Disable(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable", null);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && c.go.activeInHierarchy) AwakeAndEnable(b);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || !b.go.live || !b.go.activeInHierarchy) return;
            if (b.enabled) AwakeAndEnable(b); else Disable(b);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (!go.live) return;
            if (active) { Wake(go); return; }
            foreach (GameObject g in go.Tree(true).ToList())
                foreach (Component c in g.components.ToList())
                    if (c is Behaviour b)
                    {
                        Disable(b);
                        if (b is MonoBehaviour m) StopCoroutines(m, x => true);
                    }
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            var key = (type, name);
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a message by name, logging what it throws; an IEnumerator result starts a coroutine.</summary>
        internal static object Call(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            object result = Invoke(c, m, arg);
            // Unlike Unity, where Awake cannot be a coroutine, here an IEnumerator returned by
            // Awake or OnEnable is started as a coroutine, just as one returned by Start is.
            if (result is IEnumerator e && m.ReturnType == typeof(IEnumerator) && (name == "Start" || name == "Awake" || name == "OnEnable"))
            { ((MonoBehaviour)c).StartCoroutine(e); return null; }
            return result;
        }

        internal static bool Send(Component c, string name, object arg, bool startRoutine)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return false;
            object result = Invoke(c, m, arg);
            if (startRoutine && result is IEnumerator e && c is MonoBehaviour mb && mb.go.activeInHierarchy) mb.StartCoroutine(e);
            return true;
        }

        static object Invoke(Component c, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
            catch (ArgumentException ex) { Report(ex); }
            return null;
        }

        internal static void Report(Exception ex)
        {
            Debug.LogException(ex);
        }

        /// <summary>Sends a message to every live script, e.g. OnApplicationQuit.</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (Behaviour b in LiveBehaviours()) if (b.go.activeInHierarchy) Send(b, message, arg, false);
        }

        static List<Behaviour> LiveBehaviours()
        {
            return LiveObjects().SelectMany(g => g.components).OfType<Behaviour>().ToList();
        }

        static bool Running(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.enabledCalled && b.go != null && !b.go.destroyed && b.go.live && b.go.activeInHierarchy;
        }

        // ---- the frame ----
        /// <summary>Runs one frame of the player loop.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // deltaTime is always a fixed sixtieth of a second times timeScale.
            // realtimeSinceStartup grows by that same step each frame instead of following the
            // wall clock as it does in Unity.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.realtimeSinceStartup += FrameTime;
            Time.time += Time.deltaTime;

            List<Behaviour> all = LiveBehaviours();
            foreach (Behaviour b in all)
                if (!b.started && Running(b)) { b.started = true; Call(b, "Start", null); }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                // Unlike Unity, Time.time and Time.deltaTime keep their frame values inside
                // FixedUpdate here. Unity returns fixedTime and fixedDeltaTime there.
                foreach (Behaviour b in LiveBehaviours()) if (b.started && Running(b)) Call(b, "FixedUpdate", null);
                FixedStepped?.Invoke(Time.fixedDeltaTime);
            }

            foreach (Behaviour b in all) if (b.started && Running(b)) Call(b, "Update", null);
            Updated?.Invoke(Time.deltaTime);
            RunCoroutines();
            foreach (Behaviour b in all) if (b.started && Running(b)) Call(b, "LateUpdate", null);

            foreach (var d in destroyQueue.ToList())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waiting;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt;
            if (w is Coroutine nested) return nested.done;
            if (w is IEnumerator e) return !SafeMoveNext(co, e);
            return true;
        }

        static bool SafeMoveNext(Coroutine co, IEnumerator e)
        {
            try { return e.MoveNext(); } catch (Exception ex) { Report(ex); return false; }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (!co.owner || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co)) Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Report(ex); more = false; co.stack.Clear(); break; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { co.stack.Push(inner); continue; }
                co.waiting = y;
                // Timed waits resume in the order they were yielded (Unity queues them by time), so
                // a wait yielded inside a coroutine started by another resumes before the starter's.
                if (y is WaitForSeconds w) { co.resumeAt = Time.time + w.seconds; coroutines.Remove(co); coroutines.Add(co); }
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj.destroyQueued && t <= 0f && destroyQueue.Any(d => d.Key == obj && d.Value <= Time.time)) return;
            obj.destroyQueued = true;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.Tree(true).Reverse().ToList())
                {
                    foreach (Component c in g.components.ToList()) DestroyComponent(c, g.live);
                    g.destroyed = true;
                }
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) { DestroyComponent(c, c.go.live); c.go.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool live)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && live)
            {
                if (c.go.activeInHierarchy) Disable(b);
                if (b.awoken) Call(b, "OnDestroy", null);
            }
            if (c is MonoBehaviour m) StopCoroutines(m, x => true);
            c.destroyed = true;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            building++;
            try { copy = CloneTree(source, map); }
            finally { building--; }
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, worldStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            if (parent == null || parent.gameObject.live || source.live || source.asset)
            {
                foreach (GameObject g in copy.Tree(true)) g.live = true;
                if (t.parentT == null) roots.Add(copy);
                Wake(copy);
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component n;
                if (c is Transform)
                {
                    if (c is RectTransform) { var rt = new RectTransform(); rt.gameObject = go; go.SetTransform(rt); }
                    n = go.transform;
                }
                else
                {
                    n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.gameObject = go;
                    go.components.Add(n);
                }
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CloneTree(child.gameObject, map);
                cg.transform.parentT = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && !f.Name.Contains("k__BackingField"))
                        yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, f.GetValue(dst)));
        }

        static object CopyValue(object v, Type declared, Dictionary<object, object> map, object current)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate) return current;
            if (v is Events.UnityEventBase ev) return ev.CloneFor(map);
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, null), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(CopyValue(e, t.GetGenericArguments()[0], map, null));
                return l;
            }
            if (t.IsValueType)
            {
                if (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "UnityEngine")
                {
                    object s = Activator.CreateInstance(t);
                    CopyFields(v, s, map);
                    return s;
                }
                return v;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType)
            {
                object s = Activator.CreateInstance(t, true);
                CopyFields(v, s, map);
                return s;
            }
            return current;
        }
    }
}
