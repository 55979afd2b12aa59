// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && m_GameObject != null && m_GameObject.activeInHierarchy) { if (value) Engine.Enable(mb); else Engine.Disable(mb); }
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnabled;
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            m_Coroutines.Add(c); Engine.s_Coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_LastFrame = -1;
        internal bool m_Done;
        internal Coroutine(MonoBehaviour owner, IEnumerator e) { m_Owner = owner; m_Stack.Push(e); }
        internal void Stop() { m_Done = true; m_Stack.Clear(); m_Wait = null; if (m_Owner != null) m_Owner.m_Coroutines.Remove(this); }

        internal bool Ready(int phase)
        {
            if (m_Done || m_LastFrame == Time.frameCount) return false;
            object w = m_Wait;
            if (w is WaitForEndOfFrame) return phase == 2;
            if (phase != 0) return false;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= m_WaitUntil;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            return true;
        }

        internal void Step()
        {
            m_LastFrame = Time.frameCount; m_Wait = null;
            while (m_Stack.Count > 0 && !m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_Done) return;
                if (!more) { m_Stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator) { m_Stack.Push((IEnumerator)cur); continue; }
                if (cur is Coroutine && ((Coroutine)cur).m_Done) continue;
                if (cur is AsyncOperation && ((AsyncOperation)cur).isDone) { m_Wait = cur; return; }
                m_Wait = cur;
                if (cur is WaitForSeconds) m_WaitUntil = Time.time + ((WaitForSeconds)cur).m_Seconds;
                return;
            }
            Stop();
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1 : m_Progress; } }
        /// <summary>
        /// Stored only in this stub; Unity uses it to order queued async operations.
        /// </summary>
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Finish() { if (m_IsDone) return; m_IsDone = true; m_Progress = 1; Action<AsyncOperation> c = completed; if (c != null) c(this); }
    }
}
