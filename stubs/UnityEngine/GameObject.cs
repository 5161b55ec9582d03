// Stand-in for Unity's GameObject: components, active state, tag and layer, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool active = true;
        internal int seq;
        string objTag = "Untagged";

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Engine.Register(this);
            bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
            tf = rect ? new RectTransform() : new Transform();
            Attach(tf);
            Transform.roots.Add(tf);
            foreach (var t in types)
                if (t != typeof(RectTransform) && t != typeof(Transform))
                    AddComponent(t);
        }

        // Hooks a component up without waking it (the caller decides about Awake).
        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            Engine.Register(c);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tf; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (var t = tf; t != null; t = t.parentTf)
                    if (!t.go.active) return false;
                return true;
            }
        }
        /// <summary>
        /// Any string is accepted as a tag, and null becomes Untagged; Unity only accepts tags
        /// defined in its tag manager.
        /// </summary>
        public string tag { get { return objTag; } set { objTag = value ?? "Untagged"; } }
        /// <summary>
        /// No range check here; Unity only allows layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string t) { return objTag == t; }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool wasActive = activeInHierarchy;
            active = value;
            bool nowActive = activeInHierarchy;
            if (!wasActive && nowActive) Engine.Activated(this);
            else if (wasActive && !nowActive) Engine.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (destroyed) return null;
            if (type == typeof(Transform)) return tf;
            if (type == typeof(RectTransform))
            {
                if (tf is RectTransform) return tf;
                var rt = new RectTransform();
                tf.ReplaceWith(rt);
                return rt;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rtype in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rtype != null && GetComponent(rtype) == null)
                        AddComponent(rtype);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var child in tf.children)
            {
                c = child.go.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (var c in g.components)
                if (!c.destroyed && c is T t) list.Add(t);
            foreach (var child in g.tf.children)
                Collect(child.go, includeInactive, list);
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            // Inactive objects are searched too, unlike Unity's GetComponentInParent without
            // includeInactive, which returns only components on active objects.
            for (var t = tf; t != null; t = t.parentTf)
            {
                var c = t.go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var g in Engine.AllGameObjects())
                    if (g.tf.parentTf == null && g.name == parts[0] && g.activeInHierarchy)
                    {
                        var t = g.tf.Find(parts[1]);
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                return null;
            }
            foreach (var g in Engine.AllGameObjects())
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }
}
