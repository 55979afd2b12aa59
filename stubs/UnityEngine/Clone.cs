// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
// Instantiate: copies a GameObject tree with its components; fields are copied as Unity serializes them
// (client types: public or [SerializeField], not [NonSerialized]; stand-in types: every field), references to objects
// inside the copied tree are remapped to their copies, arrays/List<T>/[Serializable] classes are copied, other references are left as constructed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    internal static class Clone
    {
        static readonly object Skip = new object();
        static Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly Stubs = typeof(Object).Assembly;

        internal static Object Of(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null) { Object a = original.CloneAsset(); Engine.s_Assets.Add(a); return a; }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject dst = Tree(src, map);
            foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
                if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
            dst.m_Name = src.name + "(Clone)";
            Transform st = src.transform, dt = dst.transform;
            if (parent != null && !parent.m_Destroyed)
            {
                dt.m_Parent = parent; parent.m_Children.Add(dt);
                if (worldStays) { dt.rotation = st.rotation; dt.position = st.position; }
            }
            else Engine.s_Roots.Add(dt);
            if (pos.HasValue) { dt.position = pos.Value; dt.rotation = rot.Value; }
            if (dst.activeInHierarchy) Engine.Activate(dst);
            return (Object)map[original];
        }

        static GameObject Tree(GameObject src, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.name, false);
            g.m_ActiveSelf = src.m_ActiveSelf; g.layer = src.layer; g.tag = src.tag; g.hideFlags = src.hideFlags;
            map[src] = g;
            Transform st = src.transform;
            if (st is RectTransform)
            {
                Engine.ToRect(g);
                foreach (FieldInfo f in typeof(RectTransform).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) f.SetValue(g.transform, f.GetValue(st));
            }
            Transform dt = g.transform;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            map[st] = dt;
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component c = src.m_Components[i];
                if (c.m_Destroyed) continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.m_GameObject = g; g.m_Components.Add(d);
                Behaviour b = c as Behaviour; if (b != null) ((Behaviour)d).m_Enabled = b.m_Enabled;
                d.hideFlags = c.hideFlags;
                if (d is MonoBehaviour) Engine.s_Behaviours.Add((MonoBehaviour)d);
                map[c] = d;
            }
            foreach (Transform ch in st.m_Children)
            {
                if (ch.m_Destroyed) continue;
                GameObject cg = Tree(ch.gameObject, map);
                cg.transform.m_Parent = dt; dt.m_Children.Add(cg.transform);
            }
            return g;
        }

        static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] r;
            if (s_Fields.TryGetValue(t, out r)) return r;
            List<FieldInfo> l = new List<FieldInfo>();
            for (Type b = t; b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component) && b != typeof(Object) && b != typeof(object); b = b.BaseType)
            {
                bool stub = b.Assembly == Stubs;
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!stub && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    l.Add(f);
                }
            }
            r = l.ToArray(); s_Fields[t] = r;
            return r;
        }

        static void CopyFields(object src, object dst, Type t, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(t))
            {
                object v = Value(f.GetValue(src), f.FieldType, map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object Value(object v, Type ft, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null) { object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            // Every struct value is copied as it stands, whether it is marked [Serializable] or
            // not, while Unity serializes only serializable structs and leaves other struct fields
            // of the copy at their constructed values.
            if (t.IsValueType || v is string) return v;
            if (depth > 8) return Skip;
            if (t.IsArray)
            {
                Array a = (Array)v; Type et = t.GetElementType();
                if (a.Rank != 1) return Skip;
                Array n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { object e = Value(a.GetValue(i), et, map, depth + 1); n.SetValue(e == Skip ? null : e, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v, n = (IList)Activator.CreateInstance(t); Type et = t.GetGenericArguments()[0];
                foreach (object e in l) { object c = Value(e, et, map, depth + 1); n.Add(c == Skip ? null : c); }
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Namespace != "System" && !typeof(Delegate).IsAssignableFrom(t))
            {
                object n;
                try { n = Activator.CreateInstance(t, true); } catch (MissingMethodException) { return Skip; }
                CopyFields(v, n, t, map, depth + 1);
                return n;
            }
            return Skip;
        }
    }
}
