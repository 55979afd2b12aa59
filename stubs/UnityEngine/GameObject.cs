// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;
namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true, m_DontDestroy, m_Asset;
        /// <summary>
        /// Any int is accepted here, unlike Unity, which allows only layers 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string can be set here, unlike Unity, which throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool root)
        {
            m_Name = name;
            Transform t = new Transform(); t.m_GameObject = this; m_Components.Add(t);
            if (root) Engine.s_Roots.Add(t);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { Transform p = transform.m_Parent; return m_ActiveSelf && !m_Destroyed && (p == null ? !m_Asset : p.gameObject.activeInHierarchy); } }
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public Component AddComponent(Type t) { return Engine.AddComponent(this, t, true); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component GetComponent(Type t) { foreach (Component c in m_Components) if (t.IsInstanceOfType(c) && !c.m_Destroyed) return c; return null; }
        public T GetComponent<T>() { object c = GetComponent(typeof(T)); return c == null ? default(T) : (T)c; }
        public T[] GetComponents<T>() { List<T> r = new List<T>(); GetComponents(r); return r.ToArray(); }
        public void GetComponents<T>(List<T> r) { r.Clear(); foreach (Component c in Gather(typeof(T), false, false, false)) r.Add((T)(object)c); }

        public Component GetComponentInChildren(Type t) { return GetComponentInChildren(t, false); }
        public Component GetComponentInChildren(Type t, bool inactive) { List<Component> r = Gather(t, true, false, inactive, true); return r.Count > 0 ? r[0] : null; }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool inactive) { object c = GetComponentInChildren(typeof(T), inactive); return c == null ? default(T) : (T)c; }
        public Component[] GetComponentsInChildren(Type t, bool inactive) { return Gather(t, true, false, inactive).ToArray(); }
        public T[] GetComponentsInChildren<T>(bool inactive) { List<T> r = new List<T>(); GetComponentsInChildren(inactive, r); return r.ToArray(); }
        public void GetComponentsInChildren<T>(bool inactive, List<T> r) { r.Clear(); foreach (Component c in Gather(typeof(T), true, false, inactive)) r.Add((T)(object)c); }
        public Component GetComponentInParent(Type t) { List<Component> r = Gather(t, false, true, false, true); return r.Count > 0 ? r[0] : null; }
        public T GetComponentInParent<T>() { object c = GetComponentInParent(typeof(T)); return c == null ? default(T) : (T)c; }

        List<Component> Gather(Type t, bool children, bool parents, bool inactive, bool first = false)
        {
            List<Component> r = new List<Component>(); Collect(t, r, children, parents, inactive, first); return r;
        }
        void Collect(Type t, List<Component> r, bool children, bool parents, bool inactive, bool first = false)
        {
            bool skip = (children || parents) && !inactive && !activeInHierarchy;
            if (!skip) foreach (Component c in m_Components) if (!c.m_Destroyed && t.IsInstanceOfType(c)) { r.Add(c); if (first) return; }
            if (children && !skip) foreach (Transform ch in transform.m_Children) { ch.gameObject.Collect(t, r, true, false, inactive, first); if (first && r.Count > 0) return; }
            if (parents && transform.m_Parent != null) transform.m_Parent.gameObject.Collect(t, r, false, true, inactive, first);
        }
    }
}
