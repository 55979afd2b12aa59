// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
namespace UnityEngine
{
    public static class HostLoop
    {
        public static float FrameStep = 1f / 30f;
        public static bool QuitRequested { get { return Application.s_Quit; } }
        static bool s_QuitSent;

        public static void Init(string persistentDataPath, string dataPath = null)
        {
            foreach (Transform t in Engine.s_Roots.ToArray()) Engine.MarkDestroyed(t.gameObject);
            foreach (MonoBehaviour mb in Engine.s_Behaviours) foreach (Coroutine c in mb.m_Coroutines.ToArray()) c.Stop();
            Engine.s_Roots.Clear(); Engine.s_Behaviours.Clear(); Engine.s_Coroutines.Clear(); Engine.s_PendingDestroy.Clear();
            Engine.s_Assets.Clear(); Engine.s_Tickers.Clear();
            s_QuitSent = false;
            Time.Reset();
            Application.Reset(persistentDataPath, dataPath);
            Input.Reset();
            Engine.ResetState();
            GUIRecord.Click = null;
            GUIRecord.BeginFrame();
        }

        public static int Run(int maxFrames)
        {
            int n = 0;
            while (n < maxFrames && !QuitRequested) { RunFrame(); n++; }
            return n;
        }

        public static void Pause(bool paused)
        {
            Engine.Broadcast(Engine.Msg.OnApplicationPause, paused);
        }

        public static void RunFrame()
        {
            Time.BeginFrame();
            Application.FlushLogs();
            Engine.RunStarts();
            while (Time.s_FixedTime <= Time.s_Time && Time.fixedDeltaTime > 0)
            {
                Time.s_InFixed = true;
                Engine.Each(Engine.Msg.FixedUpdate, true);
                Time.s_InFixed = false;
                Time.s_FixedTime += Time.fixedDeltaTime;
            }
            Engine.Each(Engine.Msg.Update, true);
            Engine.StepCoroutines(0);
            Engine.Tick();
            Engine.Each(Engine.Msg.LateUpdate, true);
            foreach (Camera cam in Camera.allCameras) cam.Render();
            GUIRecord.BeginFrame();
            // OnGUI is called once per frame here with no event passes, unlike Unity, which calls
            // it at least for a layout and a repaint event each frame and again for input events.
            Engine.Each(Engine.Msg.OnGUI, false);
            Engine.StepCoroutines(2);
            Engine.ProcessDestroy();
            Input.EndFrame();
            if (Application.s_Quit && !s_QuitSent)
            {
                s_QuitSent = true;
                Engine.Broadcast(Engine.Msg.OnApplicationQuit, null);
            }
        }
    }

    internal static partial class Engine
    {
        internal static List<Transform> s_Roots = new List<Transform>();
        internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static AssetList s_Assets = new AssetList();
        internal static List<Func<bool>> s_Tickers = new List<Func<bool>>();

        internal enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnPreRender, OnPostRender, OnApplicationPause, OnApplicationFocus, OnApplicationQuit, OnTransformParentChanged, Count }
        static Dictionary<Type, MethodInfo[]> s_Methods = new Dictionary<Type, MethodInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;


        internal static MethodInfo FindMethod(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo best = null;
                foreach (MethodInfo m in t.GetMethods(All))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && (best == null || m.GetParameters().Length == 0)) best = m;
                if (best != null) return best;
            }
            return null;
        }
        static MethodInfo[] Methods(Type t)
        {
            MethodInfo[] r;
            if (s_Methods.TryGetValue(t, out r)) return r;
            r = new MethodInfo[(int)Msg.Count];
            for (int i = 0; i < r.Length; i++) r[i] = FindMethod(t, ((Msg)i).ToString());
            s_Methods[t] = r;
            return r;
        }
        internal static void Call(MonoBehaviour mb, Msg m, object arg = null)
        {
            MethodInfo mi = Methods(mb.GetType())[(int)m];
            if (mi != null) Invoke(mb, mi, mi.GetParameters().Length == 0 ? null : new object[] { arg });
        }
        internal static void Invoke(MonoBehaviour mb, MethodInfo mi, object[] args)
        {
            try
            {
                IEnumerator e = mi.Invoke(mb, args) as IEnumerator;
                if (e != null && mb.gameObject != null && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
        internal static void Broadcast(Msg m, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray()) if (!mb.m_Destroyed && mb.m_Awoken) Call(mb, m, arg);
        }
        internal static void Each(Msg m, bool needStarted)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if ((!needStarted || mb.m_Started) && mb.isActiveAndEnabled) Call(mb, m);
        }
        internal static void OnGO(GameObject go, Msg m)
        {
            foreach (Component c in go.m_Components.ToArray()) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null && mb.isActiveAndEnabled) Call(mb, m); }
        }
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                    if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled) { mb.m_Started = true; any = true; Call(mb, Msg.Start); }
                if (!any) break;
            }
        }
        internal static void StepCoroutines(int phase)
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (Coroutine c in s_Coroutines.ToArray())
                    if (c.Ready(phase) && !c.m_Owner.m_Destroyed) { c.Step(); any = true; }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
        internal static void Tick()
        {
            foreach (Func<bool> f in s_Tickers.ToArray())
            {
                bool more;
                try { more = f(); } catch (Exception e) { Debug.LogException(e); more = false; }
                if (!more) s_Tickers.Remove(f);
            }
        }

        internal static Component AddComponent(GameObject go, Type t, bool activate)
        {
            if (go == null || go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed");
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogError("AddComponent: " + t + " is not a component type"); return null; }
            if (t == typeof(Transform)) return go.transform;
            if (typeof(RectTransform).IsAssignableFrom(t)) return ToRect(go);
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in rc.m_Types)
                    if (r != null && go.GetComponent(r) == null) AddComponent(go, r, activate);
            if (t.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(t) != null) { Debug.LogError("Can't add component " + t.Name + " twice"); return null; }
            Component c = (Component)Activator.CreateInstance(t, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                s_Behaviours.Add(mb);
                if (activate && go.activeInHierarchy) AwakeEnable(mb);
            }
            return c;
        }
        internal static RectTransform ToRect(GameObject go)
        {
            Transform old = go.transform;
            RectTransform rt = old as RectTransform;
            if (rt != null) return rt;
            rt = new RectTransform();
            rt.m_GameObject = go; rt.m_Parent = old.m_Parent; rt.m_Children = old.m_Children;
            rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            List<Transform> sib = old.Siblings; int i = sib.IndexOf(old); if (i >= 0) sib[i] = rt;
            go.m_Components[0] = rt;
            rt.localPosition = old.m_LocalPosition;
            old.m_Destroyed = true;
            return rt;
        }

        internal static void AwakeEnable(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (mb.m_Destroyed || !go.activeInHierarchy) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, Msg.Awake); }
            if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && go.activeInHierarchy) { mb.m_OnEnabled = true; Call(mb, Msg.OnEnable); }
        }
        internal static void Enable(MonoBehaviour mb) { AwakeEnable(mb); }
        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnabled) return;
            mb.m_OnEnabled = false; Call(mb, Msg.OnDisable);
        }
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null) AwakeEnable(mb); }
            foreach (Transform ch in go.transform.m_Children.ToArray()) if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                Disable(mb);
                foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
            }
            foreach (Transform ch in go.transform.m_Children.ToArray()) if (ch.gameObject.m_ActiveSelf) Deactivate(ch.gameObject);
        }
        internal static void TransformParentChanged(Transform t)
        {
            OnGOAny(t.gameObject, Msg.OnTransformParentChanged);
            foreach (Transform c in t.m_Children.ToArray()) TransformParentChanged(c);
        }
        static void OnGOAny(GameObject go, Msg m)
        {
            foreach (Component c in go.m_Components.ToArray()) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null && mb.m_Awoken && !mb.m_Destroyed) Call(mb, m); }
        }

        internal static void ProcessDestroy()
        {
            if (s_PendingDestroy.Count == 0) return;
            float now = Time.time;
            List<KeyValuePair<Object, float>> due = s_PendingDestroy.FindAll(p => p.Value <= now);
            s_PendingDestroy.RemoveAll(p => p.Value <= now);
            foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
        }
        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>(); Tree(go, tree);
                if (go.activeInHierarchy) Deactivate(go);
                foreach (GameObject g in tree) OnGOAny(g, Msg.OnDestroy);
                Transform t = go.transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.RemoveRef(t); else s_Roots.RemoveRef(t);
                foreach (GameObject g in tree) MarkDestroyed(g);
                s_Assets.RemoveRef(go);
                return;
            }
            Component c = obj as Component;
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    if (mb.m_Awoken) Call(mb, Msg.OnDestroy);
                    foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
                    s_Behaviours.RemoveRef(mb);
                }
                if (c.m_GameObject != null) c.m_GameObject.m_Components.RemoveRef(c);
                c.m_Destroyed = true;
                return;
            }
            s_Assets.RemoveRef(obj);
            obj.m_Destroyed = true;
            obj.OnDestroyAsset();
        }
        static void Tree(GameObject go, List<GameObject> r) { r.Add(go); foreach (Transform c in go.transform.m_Children) Tree(c.gameObject, r); }
        internal static void MarkDestroyed(GameObject go)
        {
            foreach (Transform c in go.transform.m_Children) MarkDestroyed(c.gameObject);
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) { foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop(); s_Behaviours.RemoveRef(mb); }
            }
            go.m_Destroyed = true;
        }
    }

    internal class AssetList
    {
        List<WeakReference<Object>> m_List = new List<WeakReference<Object>>();
        internal void Add(Object o) { lock (m_List) { if (m_List.Count > 1024 && (m_List.Count & 1023) == 0) RemoveAll(x => false); m_List.Add(new WeakReference<Object>(o)); } }
        internal void Clear() { lock (m_List) m_List.Clear(); }
        internal void RemoveRef(Object o) { RemoveAll(x => ReferenceEquals(x, o)); }
        internal void RemoveAll(Predicate<Object> p) { lock (m_List) m_List.RemoveAll(w => { Object o; return !w.TryGetTarget(out o) || p(o); }); }
        internal Object[] ToArray()
        {
            List<Object> r = new List<Object>(); Object o;
            lock (m_List) foreach (WeakReference<Object> w in m_List) if (w.TryGetTarget(out o)) r.Add(o);
            return r.ToArray();
        }
    }

    internal static class ListExt
    {
        internal static void RemoveRef<T>(this List<T> l, T item) where T : class
        {
            for (int i = 0; i < l.Count; i++) if (ReferenceEquals(l[i], item)) { l.RemoveAt(i); return; }
        }
    }

    public static partial class Time
    {
        internal static float s_Time, s_Delta, s_Unscaled, s_UnscaledTime, s_FixedTime;
        internal static int s_Frame;
        internal static bool s_InFixed;
        static Stopwatch s_Clock = Stopwatch.StartNew();
        internal static void Reset()
        {
            s_Time = s_Delta = s_Unscaled = s_UnscaledTime = s_FixedTime = 0; s_Frame = 0; s_InFixed = false;
            // Restarting the stopwatch makes realtimeSinceStartup count from the last Time.Reset,
            // unlike Unity, where it counts from application start.
            timeScale = 1; fixedDeltaTime = 0.02f; s_Clock.Restart();
        }
        internal static void BeginFrame()
        {
            // deltaTime is the fixed HostLoop.FrameStep times timeScale, whatever the frame really
            // took, unlike Unity, which measures real frame time and caps it by maximumDeltaTime;
            // with the default 1/30 s step and timeScale 0.5, each frame after the first adds 1/60
            // s to Time.time.
            s_Unscaled = HostLoop.FrameStep; s_Delta = HostLoop.FrameStep * timeScale;
            if (s_Frame > 0) { s_Time += s_Delta; s_UnscaledTime += s_Unscaled; }
            s_Frame++;
        }
        public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledDeltaTime { get { return s_Unscaled; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get { return s_Frame; } }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
    }

    public partial class MissingReferenceException : Exception { public MissingReferenceException() { } public MissingReferenceException(string m) : base(m) { } }
}
