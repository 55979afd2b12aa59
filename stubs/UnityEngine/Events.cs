// Stand-in for Unity (UnityEngine.Events): not the engine; enough for the client's scripts to run.
using System;
using System.Collections.Generic;
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract partial class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();
        internal Delegate[] Calls { get { return m_Calls.ToArray(); } }
    }
    public abstract partial class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 a) { foreach (Delegate d in Calls) ((UnityAction<T0>)d)(a); }
    }
}
