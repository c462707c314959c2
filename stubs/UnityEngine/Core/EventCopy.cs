// Stand-in for the Unity engine: a copy made by Instantiate gets UnityEvents of its own, holding
// the listeners of the original's (as Unity copies the calls wired in the inspector).
namespace UnityEngine.Events
{
    public abstract partial class UnityEventBase
    {
        internal UnityEventBase CopyListeners()
        {
            var lCopy = (UnityEventBase)System.Activator.CreateInstance(GetType(), true);
            lCopy.AddListenersOf(this);
            return lCopy;
        }
        internal virtual void AddListenersOf(UnityEventBase pOriginal) { }
    }
    public partial class UnityEvent { internal override void AddListenersOf(UnityEventBase pOriginal) { mListeners.AddRange(((UnityEvent)pOriginal).mListeners); } }
    public partial class UnityEvent<T0> { internal override void AddListenersOf(UnityEventBase pOriginal) { mListeners.AddRange(((UnityEvent<T0>)pOriginal).mListeners); } }
    public partial class UnityEvent<T0, T1> { internal override void AddListenersOf(UnityEventBase pOriginal) { mListeners.AddRange(((UnityEvent<T0, T1>)pOriginal).mListeners); } }
}
