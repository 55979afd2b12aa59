// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum Space { World, Self }

    public partial class Object
    {
        static int s_NextId;
        int m_InstanceID = ++s_NextId;
        internal bool m_Destroyed;
        internal string m_Name;
        public virtual string name { get { return m_Name ?? ""; } set { m_Name = value; } }
        public HideFlags hideFlags { get; set; }
        public override int GetHashCode() { return m_InstanceID; }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && m_Destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static Object Instantiate(Object original) { return Clone.Of(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone.Of(original, null, false, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone.Of(original, null, false, null, null); }

        internal virtual void OnDestroyAsset() { }
        internal virtual long MemorySize() { return 64; }
        internal virtual Object CloneAsset()
        {
            Object o = (Object)MemberwiseClone(); o.m_InstanceID = ++s_NextId; o.m_Destroyed = false; o.m_Name = name + "(Clone)";
            return o;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> r = new List<Object>();
            foreach (Transform t in Engine.s_Roots.ToArray()) Collect(t, type, r, false);
            return r.ToArray();
        }
        internal static Object[] AllObjects(Type type)
        {
            List<Object> r = new List<Object>();
            foreach (Transform t in Engine.s_Roots.ToArray()) Collect(t, type, r, true);
            foreach (Object o in Engine.s_Assets.ToArray())
                if (o is GameObject) Collect(((GameObject)o).transform, type, r, true);
                else if (!o.m_Destroyed && type.IsInstanceOfType(o)) r.Add(o);
            return r.ToArray();
        }
        static void Collect(Transform t, Type type, List<Object> r, bool inactive)
        {
            GameObject go = t.gameObject;
            if (go.m_Destroyed || !inactive && !go.activeInHierarchy) return;
            if (type.IsInstanceOfType(go)) r.Add(go);
            foreach (Component c in go.m_Components) if (type.IsInstanceOfType(c)) r.Add(c);
            foreach (Transform ch in t.m_Children.ToArray()) Collect(ch, type, r, inactive);
        }
    }

    public partial class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }
        public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public Component GetComponent(Type t) { return m_GameObject.GetComponent(t); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool inactive) { return m_GameObject.GetComponentsInChildren<T>(inactive); }
    }
}
