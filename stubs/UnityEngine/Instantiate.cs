// Stand-in for Unity's Instantiate: deep copy of a GameObject hierarchy (or an asset), re-pointing references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        static readonly Dictionary<Type, bool> refCache = new Dictionary<Type, bool>();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component)
            {
                GameObject src = original as GameObject ?? ((Component)original).gameObject;
                var pairs = new List<KeyValuePair<Component, Component>>();
                GameObject copy = Build(src, map, pairs);
                copy.name = src.name + "(Clone)";
                Place(copy.tf, src.tf, parent, worldStays, pos, rot);
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
                if (copy.activeInHierarchy) Engine.Activated(copy);
                return (Object)map[original];
            }
            var clone = (Object)original.ShallowCopy();
            clone.instanceId = NewId();
            clone.destroyed = false;
            map[original] = clone;
            // Unity copies only the serialized fields of an asset it instantiates. Here every
            // instance field is copied, private and non-serializable ones included, and any
            // delegate becomes null.
            CopyAllFields(original, clone, original.GetType(), map, 0);
            if (clone is ScriptableObject so) Engine.RegisterAsset(so);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static int NewId() { return new Object().GetInstanceID(); }

        // Makes the objects and empty components, without waking anything.
        static GameObject Build(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = src.tf is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            g.active = src.active;
            g.tag = src.tag;
            g.layer = src.layer;
            g.tf.CopyLocal(src.tf);
            map[src] = g;
            map[src.tf] = g.tf;
            foreach (var c in src.components)
            {
                if (c.destroyed || c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in src.tf.children)
            {
                if (child.destroyed) continue;
                var cg = Build(child.go, map, pairs);
                Transform.roots.Remove(cg.tf);
                cg.tf.parentTf = g.tf;
                g.tf.children.Add(cg.tf);
            }
            return g;
        }

        static void Place(Transform t, Transform src, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (parent != null)
            {
                Transform.roots.Remove(t);
                t.parentTf = parent;
                parent.children.Add(t);
            }
            if (pos.HasValue)
            {
                t.position = pos.Value;
                t.rotation = rot.Value;
            }
            else if (parent == null || worldStays)
            {
                t.position = src.position;
                t.rotation = src.rotation;
                if (parent != null)
                {
                    Vector3 ws = src.lossyScale, ps = parent.lossyScale;
                    t.localScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
                }
            }
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static List<FieldInfo> FieldsOf(Type t)
        {
            if (fieldCache.TryGetValue(t, out var list)) return list;
            list = new List<FieldInfo>();
            for (var k = t; k != null && k != typeof(object); k = k.BaseType)
            {
                if (k == typeof(Object) || k == typeof(Component) || k == typeof(MonoBehaviour)) continue;
                foreach (var f in k.GetFields(Fields))
                    if (!f.IsLiteral) list.Add(f);
            }
            fieldCache[t] = list;
            return list;
        }

        // Script fields follow Unity's serialization (public or [SerializeField], of a serializable type);
        // the engine stand-ins' own fields are all copied.
        static bool Serialized(FieldInfo f)
        {
            if (IsEngineType(f.DeclaringType)) return true;
            if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return SerializableType(f.FieldType, 0);
        }

        static bool SerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.IsArray) return depth == 0 && t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return depth == 0 && SerializableType(t.GetGenericArguments()[0], 1);
            if (t.IsGenericType) return false;
            if (IsEngineType(t)) return true;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Unity serializes a field of a plain [Serializable] class by value, so a null one
            // comes back as a new instance and two fields sharing one object get separate copies.
            // Here CopyValue keeps null as null, and the map makes fields that shared one object
            // keep sharing its single copy.
            foreach (var f in FieldsOf(from.GetType()))
                if (Serialized(f))
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static void CopyAllFields(object from, object to, Type t, Dictionary<object, object> map, int depth)
        {
            foreach (var f in FieldsOf(t))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static bool HasRefs(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return false;
            if (!t.IsValueType) return true;
            if (refCache.TryGetValue(t, out bool r)) return r;
            refCache[t] = false;
            foreach (var f in FieldsOf(t))
                if (HasRefs(f.FieldType)) { r = true; break; }
            refCache[t] = r;
            return r;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var c) ? c : uo;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type || v is MemberInfo) return v;
            if (v is Delegate) return null;
            if (t.IsValueType)
            {
                if (!HasRefs(t) || depth > 10) return v;
                object box = RuntimeHelpers.GetUninitializedObject(t);
                CopyAllFields(v, box, t, map, depth + 1);
                return box;
            }
            if (map.TryGetValue(v, out var done)) return done;
            if (depth > 10) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IDictionary dict)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict)
                {
                    object val = CopyValue(e.Value, map, depth + 1);
                    if (e.Value is Delegate) continue;
                    nd[CopyValue(e.Key, map, depth + 1)] = val;
                }
                return nd;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var item in list)
                    if (!(item is Delegate)) nl.Add(CopyValue(item, map, depth + 1));
                return nl;
            }
            object o = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = o;
            CopyAllFields(v, o, t, map, depth + 1);
            return o;
        }
    }
}
