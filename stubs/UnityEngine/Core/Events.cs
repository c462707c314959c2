// Stand-in for the Unity engine: UnityEvent and UnityAction (listeners added in code or wired by the host as the inspector would).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public abstract partial class UnityEventBase
    {
    }

    [System.Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> mListeners = new List<UnityAction>();
        public void AddListener(UnityAction pCall) { mListeners.Add(pCall); }
        public void RemoveListener(UnityAction pCall) { mListeners.Remove(pCall); }
        public void RemoveAllListeners() { mListeners.Clear(); }
        public void Invoke() { foreach (var l in mListeners.ToArray()) l(); }
    }

    [System.Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> pCall) { mListeners.Add(pCall); }
        public void RemoveListener(UnityAction<T0> pCall) { mListeners.Remove(pCall); }
        public void Invoke(T0 arg0) { foreach (var l in mListeners.ToArray()) l(arg0); }
    }

    [System.Serializable]
    public partial class UnityEvent<T0, T1> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent&lt;T0, T1&gt;, which has AddListener, RemoveListener and
        /// Invoke, this stub's version only holds a listener list that nothing can add to or call.
        /// </summary>
        private readonly List<UnityAction<T0, T1>> mListeners = new List<UnityAction<T0, T1>>();
    }
}
