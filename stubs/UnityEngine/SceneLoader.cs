// Stand-in for Unity's scene loading: makes the scene's objects and fills their serialized fields by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class SceneLoader
    {
        public HashSet<Type> Shared = new HashSet<Type>();                      // one instance each, on its own root object
        public Dictionary<string, int> Lengths = new Dictionary<string, int>();  // "Type.field" -> array length
        public HashSet<string> CoLocated = new HashSet<string>();                // "Type.field": component on the owner's object
        public Dictionary<string, string> Links = new Dictionary<string, string>(); // "Type.field" -> "Other.field" (that field's object) or "Other" (its component)
        public Dictionary<string, Type[]> Parts = new Dictionary<string, Type[]>(); // "Type" (beside every such component) or "Type.field" (on that field's object) -> components added
        public Dictionary<string, Func<object>> Values = new Dictionary<string, Func<object>>(); // "Type.field" -> its value
        public HashSet<string> Unset = new HashSet<string>();                    // "Type.field" left null (the code sets it)
        public Dictionary<string, string> Under = new Dictionary<string, string>(); // "Type" or "Type.field" -> "Other" or "Other.field" whose object is its parent
        public int MaxDepth = 12;

        readonly Dictionary<Type, object> single = new Dictionary<Type, object>();
        readonly List<Type> chain = new List<Type>();

        // Makes each root's object, then fills every component made; Awake runs at End().
        public void Load(params Type[] roots)
        {
            Engine.BeginLoad();
            foreach (Type t in roots) Root(t);
            foreach (Type t in Shared) Root(t);
            foreach (object o in new List<object>(single.Values)) if (o is Component) FillRoot(o, (Component)o);
        }

        public void End()
        {
            Engine.EndLoad();
        }

        public void Add(object instance)
        {
            single[instance.GetType()] = instance;
        }

        public T Get<T>() { return (T)Get(typeof(T)); }

        public object Get(Type t)
        {
            object o;
            if (single.TryGetValue(t, out o)) return o;
            if (!Shared.Contains(t) && !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
            Component c = typeof(Component).IsAssignableFrom(t) ? Root(t) : null;
            o = c ?? MakeAsset(t, t.Name);
            single[t] = o;
            FillRoot(o, c);
            return o;
        }

        // A prefab: an object filled the same way under an inactive root, so it never wakes itself.
        public GameObject Prefab(string name, Type type)
        {
            if (prefabs == null) { Prefabs = prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); }
            var go = new GameObject(name);
            go.transform.SetParent(prefabs.transform, false);
            Component c = AddTo(go, type);
            FillRoot(c, c);
            return go;
        }

        // The object or component at a path under root ("Body/Trails/1"), made where missing.
        public Component At(GameObject root, string path, Type type)
        {
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t.GetComponent(type) ?? AddTo(t.gameObject, type);
        }
        GameObject prefabs;
        internal static GameObject Prefabs;   // the latest scene's prefab holder, which the host leaves alone

        // AddComponent (which adds the [RequireComponent] types too), then the start's parts for that type.
        public Component AddTo(GameObject go, Type t)
        {
            Component c = go.AddComponent(t);
            Renderer r = c as Renderer;
            if (r != null && r.sharedMaterial == null) r.sharedMaterial = new Material { name = go.name };   // a scene's renderer has its material
            for (Type b = t; b != null; b = b.BaseType) AddParts(go, b.Name);
            return c;
        }

        void AddParts(GameObject go, string key)
        {
            Type[] parts;
            if (Parts.TryGetValue(key, out parts))
                foreach (Type part in parts) if (go.GetComponent(part) == null) AddTo(go, part);
        }

        Component Root(Type t)
        {
            object made;
            if (single.TryGetValue(t, out made)) return (Component)made;
            var go = new GameObject(t.Name);
            string parent;
            if (Under.TryGetValue(t.Name, out parent)) go.transform.SetParent(Place(parent), false);
            Component c = AddTo(go, t);
            single[t] = c;
            return c;
        }

        static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

        readonly HashSet<object> filled = new HashSet<object>();

        void FillRoot(object o, Component home)
        {
            if (!filled.Add(o)) return;
            var outer = new List<Type>(chain);
            chain.Clear();
            Fill(o, home, 0);
            chain.AddRange(outer);
        }

        // Fills the null serialized fields of o; home is the component whose object holds new parts.
        void Fill(object o, Component home, int depth)
        {
            Type type = o.GetType();
            if (IsStandIn(type)) return;   // the stand-ins set up their own state, as Unity's built-ins do
            chain.Add(type);
            for (Type t = type; t != null && !IsStandIn(t) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) FillField(o, f, home, depth);
            chain.RemoveAt(chain.Count - 1);
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), true)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        void FillField(object o, FieldInfo f, Component home, int depth)
        {
            string key = f.DeclaringType.Name + "." + f.Name;
            string okey = o.GetType().Name + "." + f.Name;
            object v = f.GetValue(o);
            Type ft = f.FieldType;
            string link;
            Func<object> value;
            if (Unset.Contains(key) || Unset.Contains(okey)) return;
            bool sized = Lengths.ContainsKey(okey) || Lengths.ContainsKey(key);
            if (v is Object ? (Object)v != null : v != null)
            {
                if (!ft.IsArray) return;
                if (!sized) { FillElements((Array)v, ft.GetElementType(), home, Parent(okey, key), f.Name, depth); return; }
            }
            if (Values.TryGetValue(okey, out value) || Values.TryGetValue(key, out value)) { f.SetValue(o, value()); return; }
            if (Links.TryGetValue(okey, out link) || Links.TryGetValue(key, out link))
            {
                object target = Find(link);
                f.SetValue(o, target is Component && link.IndexOf('.') < 0 ? ((Component)target).GetComponent(ft) : target);
                return;
            }
            if (ft.IsArray)
            {
                int n;
                if (!Lengths.TryGetValue(okey, out n) && !Lengths.TryGetValue(key, out n)) n = 0;
                Array a = Array.CreateInstance(ft.GetElementType(), n);
                FillElements(a, ft.GetElementType(), home, Parent(okey, key), f.Name, depth);
                f.SetValue(o, a);
                return;
            }
            bool same = CoLocated.Contains(okey) || CoLocated.Contains(key) || Required(o.GetType(), ft);
            object made = Make(ft, home, Parent(okey, key), f.Name, depth, same);
            f.SetValue(o, made);
            GameObject at = made is Component ? ((Component)made).gameObject : made as GameObject;
            if (at != null) { AddParts(at, key); AddParts(at, okey); }
        }

        // "Type": that shared component; "Type.field": that field's value, filled first if still null.
        object Find(string path)
        {
            string[] p = path.Split('.');
            object owner = null;
            foreach (Type t in single.Keys) if (t.Name == p[0]) owner = single[t];
            foreach (Type t in Shared) if (owner == null && t.Name == p[0]) owner = Root(t);
            if (owner == null) throw new InvalidOperationException("scene: no " + p[0] + " for " + path);
            if (p.Length == 1) return owner;
            FieldInfo lf = owner.GetType().GetField(p[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (lf.GetValue(owner) == null) FillField(owner, lf, owner as Component, 0);
            return lf.GetValue(owner);
        }

        Transform Place(string path)
        {
            object o = Find(path);
            return o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
        }

        // The object that the start puts a field's new objects under, if any.
        Transform Parent(string okey, string key)
        {
            string under;
            return Under.TryGetValue(okey, out under) || Under.TryGetValue(key, out under) ? Place(under) : null;
        }

        void FillElements(Array a, Type et, Component home, Transform parent, string name, int depth)
        {
            for (int i = 0; i < a.Length; i++)
            {
                object e = a.GetValue(i);
                if (e is Object ? (Object)e == null : e == null) a.SetValue(Make(et, home, parent, name + i, depth, false), i);
            }
        }

        static bool Required(Type owner, Type ft)
        {
            foreach (RequireComponent r in owner.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 == ft || r.m_Type1 == ft || r.m_Type2 == ft) return true;
            return false;
        }

        // One value for a field. A type already being filled further up the chain, or past MaxDepth,
        // is left null (an unset reference), so a type holding its own kind cannot recurse forever.
        object Make(Type t, Component home, Transform parent, string name, int depth, bool same)
        {
            if (t == typeof(string)) return "";
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsValueType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return null;
            if (single.ContainsKey(t) || Shared.Contains(t)) return Get(t);
            if (typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t))
            {
                if (home == null) return null;
                if (same && typeof(Component).IsAssignableFrom(t))
                    return home.GetComponent(t) ?? AddTo(home.gameObject, t);
                if (depth >= MaxDepth || chain.Contains(t)) return null;
                var go = home.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
                go.transform.SetParent(parent ?? home.transform, false);
                if (t == typeof(GameObject)) return go;
                Component made = AddTo(go, t);
                if (typeof(Transform).IsAssignableFrom(t)) return made;
                Fill(made, made, depth + 1);
                return made;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return Get(t);
            if (typeof(Object).IsAssignableFrom(t)) return MakeAsset(t, name);
            if (t.GetConstructor(Type.EmptyTypes) == null || chain.Contains(t) || depth >= MaxDepth) return null;
            if (!t.IsDefined(typeof(SerializableAttribute), false) && !IsStandIn(t)) return null;
            object plain = Activator.CreateInstance(t);
            Fill(plain, home, depth + 1);
            return plain;
        }

        static object MakeAsset(Type t, string name)
        {
            if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 1f);
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
    }
}
