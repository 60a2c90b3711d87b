// Stands in for Unity's engine API: Instantiate's deep copy of an object tree (serialized fields, inner references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly object Skip = new object();

        internal static T Clone<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned here. Unity's Instantiate also accepts a component,
            // copying its whole object and returning the copied component, but this cast throws
            // for one.
            GameObject src = (GameObject)(Object)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = Build(src, null, map);
            Func<Object, Object> remap = o => { Object c; return (object)o != null && map.TryGetValue(o, out c) ? c : o; };
            foreach (KeyValuePair<Object, Object> p in map.ToArray())
                if (p.Key is Component) Copy(p.Key, p.Value, remap);
            root.name = src.name + "(Clone)";
            if (root.activeSelf) Engine.Activate(root);
            return (T)(Object)root;
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, src.transform.GetType());
            go.SetActiveRaw(src.activeSelf);
            go.transform.Link(parent);
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.comps.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            foreach (Transform t in src.transform.children) Build(t.gameObject, go.transform, map);
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] f;
            if (fields.TryGetValue(type, out f)) return f;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => !x.IsInitOnly && !x.IsNotSerialized && (x.IsPublic || x.IsDefined(typeof(SerializeField), false))));
            return fields[type] = list.ToArray();
        }

        static void Copy(object from, object to, Func<Object, Object> remap)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                object v = Value(f.FieldType, f.GetValue(from), remap);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static object Value(Type type, object v, Func<Object, Object> remap)
        {
            if (v == null || type.IsValueType || type == typeof(string)) return v;
            if (v is Object) return remap((Object)v);
            if (v is Events.UnityEventBase) return ((Events.UnityEventBase)v).Clone(remap);
            Type el = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (el != null)
            {
                IList src = (IList)v;
                IList dst = type.IsArray ? (IList)Array.CreateInstance(el, src.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < src.Count; i++)
                {
                    object e = Value(el, src[i], remap);
                    if (type.IsArray) dst[i] = e == Skip ? null : e; else dst.Add(e == Skip ? null : e);
                }
                return dst;
            }
            Type vt = v.GetType();
            if (!vt.IsSerializable || vt.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(vt)) return Skip;
            object copy = Activator.CreateInstance(vt, true);
            Copy(v, copy, remap);
            return copy;
        }
    }
}
