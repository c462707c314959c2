// Stand-in for the Unity engine: coroutines and the yield instructions that they wait on.
using System;
using System.Collections;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal bool mDone;
        internal object mWaitingOn;
        internal float mResumeTime;
        internal System.Collections.Generic.Stack<IEnumerator> mStack = new System.Collections.Generic.Stack<IEnumerator>();
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float pSeconds) { mSeconds = pSeconds; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> mPredicate;
        public WaitUntil(Func<bool> pPredicate) { mPredicate = pPredicate; }
        public override bool keepWaiting { get { return !mPredicate(); } }
    }

    /// <summary>A scene load or another engine task that ends on a later frame.</summary>
    public partial class AsyncOperation : YieldInstruction
    {
        private bool mDone;
        public bool isDone { get { return mDone; } }
        public event Action<AsyncOperation> completed;
        internal void Complete() { mDone = true; completed?.Invoke(this); }
    }
}
