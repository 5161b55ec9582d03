// Stand-in for Unity's player loop: object registry, Awake/Start/Update/LateUpdate/FixedUpdate, 2D and 3D box triggers, deferred Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FRAME = 1f / 60f;
        public static Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
        public static event Action OnReset;
        public static event Action Updated;

        static readonly List<GameObject> gos = new List<GameObject>();
        static readonly List<Component> comps = new List<Component>();
        static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static List<MonoBehaviour> sorted = new List<MonoBehaviour>();
        static bool dirty, loading;
        static int seqCounter, orderCount = -1;

        internal static void Register(GameObject g) { g.seq = ++seqCounter; gos.Add(g); }
        internal static void Register(Component c)
        {
            c.seq = ++seqCounter;
            comps.Add(c);
            if (c is MonoBehaviour mb)
            {
                mb.msgs = Messages.For(c.GetType());
                dirty = true;
            }
        }
        internal static void RegisterAsset(ScriptableObject so) { assets.Add(so); }

        public static List<GameObject> AllGameObjects()
        {
            var list = new List<GameObject>();
            foreach (var g in gos)
                if (!g.destroyed) list.Add(g);
            return list;
        }

        // Live objects of a type for FindObject(s)OfType: components and objects active in the hierarchy, or assets.
        internal static IEnumerable<Object> Live(Type type)
        {
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
                foreach (var c in comps.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy) yield return c;
            if (type == typeof(GameObject) || type == typeof(Object))
                foreach (var g in gos.ToArray())
                    if (!g.destroyed && g.activeInHierarchy) yield return g;
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
                foreach (var a in assets.ToArray())
                    if (!a.destroyed && type.IsInstanceOfType(a)) yield return a;
        }

        static int Order(Type t) { return ExecutionOrder != null && ExecutionOrder.TryGetValue(t, out int o) ? o : 0; }

        static int Compare(MonoBehaviour a, MonoBehaviour b)
        {
            int c = Order(a.GetType()).CompareTo(Order(b.GetType()));
            return c != 0 ? c : a.seq.CompareTo(b.seq);
        }

        static List<MonoBehaviour> Sorted()
        {
            int oc = ExecutionOrder == null ? 0 : ExecutionOrder.Count;
            if (dirty || oc != orderCount)
            {
                var list = new List<MonoBehaviour>();
                foreach (var c in comps)
                    if (!c.destroyed && c is MonoBehaviour mb) list.Add(mb);
                list.Sort(Compare);
                sorted = list;
                dirty = false;
                orderCount = oc;
            }
            return sorted;
        }

        // ---- lifecycle ----

        internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            if (m == null) return;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, mb.msgs.Awake, null);
        }

        internal static void Added(Component c)
        {
            if (!c.go.activeInHierarchy) return;
            c.EngineActivated();
            if (!loading && c is MonoBehaviour mb && !mb.awoken) Awake(mb);
        }

        static void Subtree(GameObject g, bool activeOnly, List<GameObject> into)
        {
            if (activeOnly && !g.active) return;
            into.Add(g);
            foreach (var t in g.tf.children.ToArray())
                Subtree(t.go, activeOnly, into);
        }

        internal static void Activated(GameObject g)
        {
            var list = new List<GameObject>();
            Subtree(g, true, list);
            foreach (var o in list)
                foreach (var c in o.components.ToArray())
                    if (!c.destroyed) c.EngineActivated();
            if (loading) return;
            foreach (var o in list)
                foreach (var c in o.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && o.activeInHierarchy) Awake(mb);
        }

        internal static void Deactivated(GameObject g)
        {
            var list = new List<GameObject>();
            Subtree(g, true, list);
            foreach (var o in list)
                foreach (var c in o.components.ToArray())
                    if (!c.destroyed) c.EngineDeactivated();
        }

        public static void BeginLoad() { loading = true; }

        public static void EndLoad()
        {
            loading = false;
            var list = new List<MonoBehaviour>();
            foreach (var c in comps)
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) list.Add(mb);
            list.Sort(Compare);
            foreach (var mb in list)
                if (!mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Awake(mb);
        }

        // ---- the frame ----

        static bool Runs(MonoBehaviour mb) { return mb.started && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy; }

        static void Pass(Func<Messages, MethodInfo> pick)
        {
            foreach (var mb in Sorted())
            {
                var m = pick(mb.msgs);
                if (m != null && Runs(mb)) Call(mb, m, null);
            }
        }

        static void Starts()
        {
            foreach (var mb in Sorted())
                if (!mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, mb.msgs.Start, null);
                }
        }

        public static void Frame()
        {
            Time.Advance();
            Input.NextFrame();
            Starts();
            // Runs as many fixed steps as fit, with no cap; Unity limits catch-up to
            // Time.maximumDeltaTime per frame.
            while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
            {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    Pass(m => m.FixedUpdate);
                    Physics2D.Step(Time.fixedDeltaTime);
                    Physics.Step();
                }
                finally { Time.inFixedStep = false; }
            }
            Pass(m => m.Update);
            if (Updated != null)
                foreach (Action a in Updated.GetInvocationList())
                {
                    try { a(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            Pass(m => m.LateUpdate);
            ProcessDestroys();
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FRAME - 1e-3));
            for (int i = 0; i < frames; i++) Frame();
        }

        // ---- destroying ----

        internal static void QueueDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
        }

        static void ProcessDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = new List<Object>();
                for (int i = 0; i < pendingDestroy.Count; i++)
                    if (pendingDestroy[i].Value <= Time.timeD + 1e-6)
                    {
                        due.Add(pendingDestroy[i].Key);
                        pendingDestroy.RemoveAt(i--);
                    }
                if (due.Count == 0) break;
                foreach (var o in due) DestroyNow(o, true);
            }
            Compact();
        }

        static void Compact()
        {
            int n = comps.Count;
            comps.RemoveAll(c => c.destroyed);
            gos.RemoveAll(g => g.destroyed);
            assets.RemoveAll(a => a.destroyed);
            if (comps.Count != n) dirty = true;
        }

        internal static void DestroyNow(Object obj, bool callbacks)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                var list = new List<GameObject>();
                Subtree(g, false, list);
                if (callbacks)
                    foreach (var o in list)
                        foreach (var c in o.components.ToArray())
                            if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, mb.msgs.OnDestroy, null);
                if (g.destroyed) return;
                g.tf.Siblings.Remove(g.tf);
                foreach (var o in list)
                {
                    foreach (var c in o.components) c.destroyed = true;
                    o.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                // A Transform is left alone without a message; Unity also refuses to destroy one,
                // but logs an error.
                if (c is Transform) return;
                if (callbacks && c is MonoBehaviour mb && mb.awoken) Call(mb, mb.msgs.OnDestroy, null);
                c.destroyed = true;
                c.go.components.Remove(c);
                dirty = true;
            }
            else obj.destroyed = true;
        }

        public static void Reset()
        {
            foreach (var c in comps) c.destroyed = true;
            foreach (var g in gos) g.destroyed = true;
            foreach (var a in assets) a.destroyed = true;
            comps.Clear();
            gos.Clear();
            assets.Clear();
            Transform.roots.Clear();
            pendingDestroy.Clear();
            sorted = new List<MonoBehaviour>();
            dirty = false;
            loading = false;
            Physics2D.ResetState();
            Time.ResetState();
            Input.Clear();
            PlayerPrefs.Forget();
            Random.InitState(Random.Seed);
            Social.Active = null;
            OnReset?.Invoke();
        }

        // ---- messages ----

        // Sends a trigger message to every awoken script on the object (disabled ones too, as Unity does).
        internal static void SendTrigger(GameObject g, Func<Messages, MethodInfo> pick, object other)
        {
            if (g.destroyed) return;
            bool any = false;
            foreach (var c in g.components)
                if (c is MonoBehaviour h && pick(h.msgs) != null) { any = true; break; }
            if (!any) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    var m = pick(mb.msgs);
                    if (m != null) Call(mb, m, m.GetParameters().Length == 1 ? new[] { other } : null);
                }
        }
    }

    // Unity's messages of a script type, found by name (private and inherited too), cached per type.
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnDestroy;
        public MethodInfo OnTriggerEnter2D, OnTriggerStay2D, OnTriggerExit2D, OnTriggerEnter, OnTriggerExit;

        /// <summary>
        /// OnEnable, OnDisable, OnTriggerStay and the collision messages are not looked up, so
        /// scripts never receive them here, unlike in Unity.
        /// </summary>
        public static Messages For(Type t)
        {
            if (cache.TryGetValue(t, out var m)) return m;
            m = new Messages
            {
                Awake = Find(t, "Awake"),
                Start = Find(t, "Start"),
                Update = Find(t, "Update"),
                LateUpdate = Find(t, "LateUpdate"),
                FixedUpdate = Find(t, "FixedUpdate"),
                OnDestroy = Find(t, "OnDestroy"),
                OnTriggerEnter2D = Find(t, "OnTriggerEnter2D", typeof(Collider2D)) ?? Find(t, "OnTriggerEnter2D"),
                OnTriggerStay2D = Find(t, "OnTriggerStay2D", typeof(Collider2D)) ?? Find(t, "OnTriggerStay2D"),
                OnTriggerExit2D = Find(t, "OnTriggerExit2D", typeof(Collider2D)) ?? Find(t, "OnTriggerExit2D"),
                OnTriggerEnter = Find(t, "OnTriggerEnter", typeof(Collider)),
                OnTriggerExit = Find(t, "OnTriggerExit", typeof(Collider)),
            };
            cache[t] = m;
            return m;
        }

        static MethodInfo Find(Type t, string name, params Type[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, flags, null, args, null);
                if (m != null && !m.IsAbstract && !m.ContainsGenericParameters) return m;
            }
            return null;
        }
    }
}
