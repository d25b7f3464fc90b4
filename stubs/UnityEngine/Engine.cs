// Stand-in for Unity's player loop, driven by the host: Start, FixedUpdate, Update, Invoke, coroutines,
// LateUpdate, end-of-frame work, deferred Destroy and scene switches, once per Frame call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        internal static AsyncOperation pendingOperation;

        /// <summary>Builds the named scene's objects; set by the host. Returns false for an unknown scene.</summary>
        public static Func<string, bool> SceneBuilder;

        public static List<GameObject> Roots => roots.ToList();
        public static IEnumerable<GameObject> HierarchyOrder() => roots.ToList().SelectMany(Subtree);
        public static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToList())
                foreach (var d in Subtree(c.gameObject)) yield return d;
        }

        internal static void Register(GameObject g) => roots.Add(g);

        internal static List<(GameObject, bool)> ActiveStates(GameObject g) => Subtree(g).Select(x => (x, x.activeInHierarchy)).ToList();
        internal static void ActivationChanged(List<(GameObject g, bool was)> before)
        {
            foreach (var (g, was) in before)
            {
                bool now = g.activeInHierarchy;
                if (now == was) continue;
                foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now) Activate(m);
                    else if (m.enabled) Send(m, "OnDisable");
                }
            }
        }
        internal static void Activate(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
            if (m.enabled && m.gameObject.activeInHierarchy && !m.destroyed) Send(m, "OnEnable");
        }

        /// <summary>Calls a message method (private or public) by name; an exception is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour m, string method)
        {
            var key = (m.GetType(), method);
            if (!messages.TryGetValue(key, out var mi))
            {
                for (var t = m.GetType(); t != null && mi == null; t = t.BaseType)
                    mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = mi;
            }
            if (mi == null) return;
            try { mi.Invoke(m, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Invoke(MonoBehaviour m, string method, float delay) => invokes.Add((m, method, Time.time + delay));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            try
            {
                if (c.routine.MoveNext()) c.waitingFor = c.routine.Current;
                else c.done = true;
            }
            catch (Exception e) { c.done = true; Debug.LogException(e); }
            if (c.done) coroutines.Remove(c);
        }
        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                // Only end-of-frame waits and unfinished AsyncOperations hold a coroutine back
                // here; any other yielded value, such as a timed wait or a nested coroutine,
                // resumes on the next frame, where Unity waits for it.
                if (c.waitingFor is WaitForEndOfFrame != endOfFrame) continue;
                if (c.waitingFor is AsyncOperation op && !op.isDone) continue;
                Step(c);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || pendingDestroy.Contains(obj)) return;
            pendingDestroy.Add(obj);
        }
        static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject g) DestroyNow(g);
                else if (obj is Component c && !(c is Transform))
                {
                    if (c is MonoBehaviour m) Retire(m, m.enabled && m.gameObject.activeInHierarchy);
                    c.go.components.Remove(c);
                    c.destroyed = true;
                }
                else if (!(obj is Component)) obj.destroyed = true;
            }
        }
        static void Retire(MonoBehaviour m, bool wasEnabled)
        {
            if (wasEnabled) Send(m, "OnDisable");
            if (m.awoken) Send(m, "OnDestroy");
            invokes.RemoveAll(i => i.target == m);
        }
        static void DestroyNow(GameObject g)
        {
            var all = Subtree(g).ToList();
            var active = all.ToDictionary(x => x, x => x.activeInHierarchy);
            foreach (var x in all)
                foreach (var m in x.components.OfType<MonoBehaviour>().ToList())
                    Retire(m, active[x] && m.enabled);
            g.transform.Detach();
            foreach (var x in all)
            {
                x.destroyed = true;
                foreach (var c in x.components) c.destroyed = true;
            }
        }

        /// <summary>Runs one frame of the player loop, the frame lasting dt seconds of game time.</summary>
        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            var live = Behaviours();
            foreach (var m in live)
                if (!m.started && m.isActiveAndEnabled && !m.destroyed) { m.started = true; Send(m, "Start"); }
            // FixedUpdate runs exactly once per Frame call, before Update, whatever dt is, while
            // Unity runs it on a fixed timestep and so zero or several times in one frame.
            foreach (var m in live) if (Runs(m)) Send(m, "FixedUpdate");
            foreach (var m in live) if (Runs(m)) Send(m, "Update");
            foreach (var i in invokes.Where(i => i.time <= Time.time + 1e-4f).ToList())
            {
                invokes.Remove(i);
                if (!i.target.destroyed) Send(i.target, i.method);
            }
            StepCoroutines(false);
            foreach (var m in live) if (Runs(m)) Send(m, "LateUpdate");
            StepCoroutines(true);
            FlushDestroy();
            if (pendingScene != null) SwitchScene();
        }
        static List<MonoBehaviour> Behaviours() => HierarchyOrder().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        static bool Runs(MonoBehaviour m) => m.started && m.isActiveAndEnabled && !m.destroyed;

        internal static void LoadScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingOperation = op;
        }
        static void SwitchScene()
        {
            string name = pendingScene;
            pendingScene = null;
            Clear();
            SceneManager.active = new Scene { name = name };
            if (pendingOperation != null) pendingOperation.isDone = true;
            pendingOperation = null;
            if (SceneBuilder != null && !SceneBuilder(name)) Debug.LogError("Scene '" + name + "' has no builder in this host");
        }

        /// <summary>Destroys every object of the current scene (OnDisable, OnDestroy) and drops pending work.</summary>
        public static void Clear()
        {
            foreach (var g in roots.ToList()) DestroyNow(g);
            pendingDestroy.Clear();
            invokes.Clear();
            coroutines.Clear();
        }

        internal static Dictionary<Object, Object> CloneHierarchy(GameObject source, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject CloneGo(GameObject s)
            {
                var c = new GameObject(s.name, s.transform is RectTransform, false) { tag = s.tag };
                c.SetActiveSilently(s.activeSelf);
                c.transform.CopyGeometry(s.transform);
                map[s] = c;
                map[s.transform] = c.transform;
                foreach (var comp in s.components.Skip(1))
                {
                    var nc = (Component)Activator.CreateInstance(comp.GetType(), true);
                    nc.go = c;
                    c.components.Add(nc);
                    map[comp] = nc;
                }
                foreach (var child in s.transform.children)
                    CloneGo(child.gameObject).transform.Attach(c.transform);
                return c;
            }
            var root = CloneGo(source);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            else roots.Add(root);
            foreach (var g in Subtree(root).ToList())
                if (g.activeInHierarchy)
                    foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) Activate(m);
            return map;
        }
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private ones included, except
                    // [NonSerialized] fields and delegates; Unity's Instantiate copies only
                    // serialized fields, so the others start at their defaults there.
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object v = f.GetValue(src);
                    // A cloned UnityEvent becomes a new empty event, while Unity's clone keeps the
                    // persistent listeners set in the inspector.
                    if (v is UnityEventBase) v = Activator.CreateInstance(v.GetType());
                    else if (v is Object o) v = map.TryGetValue(o, out var m) ? m : o;
                    else if (v is Array a)
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++) if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var me)) copy.SetValue(me, i);
                        v = copy;
                    }
                    else if (v is IList list && v.GetType().IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var me) ? me : e);
                        v = copy;
                    }
                    // Any other reference value, such as an instance of a plain serializable
                    // class, is shared with the source rather than deep-copied as in Unity, and
                    // arrays and lists are copied only one level deep.
                    f.SetValue(dst, v);
                }
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>Base of the UnityEvent stand-ins; a cloned object gets a new, empty event.</summary>
    public abstract class UnityEventBase { }
}
