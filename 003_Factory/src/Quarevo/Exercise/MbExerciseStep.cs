using System.Collections.Generic;
using Quarevo.Tools;

namespace Quarevo.Exercise
{
    /// <summary>
    /// One step of an exercise. The exercise enters it, updates it each frame and leaves it when
    /// the step sends EX_MSG_STEP_ENDED. The messages received meanwhile wait in the step, each id
    /// in its own queue; the messages the step adds to send go out after each update, in order.
    /// </summary>
    public abstract class MbExerciseStep<C, T> where C : MbExerciseContext<T> where T : MbExerciseTool
    {
        protected Dictionary<int, Queue<JSONNode>> mReceivedMessages = new Dictionary<int, Queue<JSONNode>>();
        protected Queue<KeyValuePair<int, JSONNode>> mMessagesToSend = new Queue<KeyValuePair<int, JSONNode>>();

        public abstract void onEnter(C pContext);

        public abstract void onUpdate(C pContext);

        public abstract void onLeave(C pContext);

        protected bool hasMessage(int pMessageId)
        {
            Queue<JSONNode> lQueue;
            return mReceivedMessages.TryGetValue(pMessageId, out lQueue) && lQueue.Count > 0;
        }

        /// <summary>
        /// The oldest message of that id not read yet, or null.
        /// </summary>
        protected JSONNode popMessage(int pMessageId)
        {
            return hasMessage(pMessageId) ? mReceivedMessages[pMessageId].Dequeue() : null;
        }

        protected void addMessageToSend(int pMessageId, JSONNode pMessageData)
        {
            mMessagesToSend.Enqueue(new KeyValuePair<int, JSONNode>(pMessageId, pMessageData));
        }

        internal void receiveMessage(int pMessageId, JSONNode pMessageData)
        {
            if (!mReceivedMessages.ContainsKey(pMessageId))
            {
                mReceivedMessages.Add(pMessageId, new Queue<JSONNode>());
            }
            mReceivedMessages[pMessageId].Enqueue(pMessageData);
        }

        internal bool hasMessageToSend()
        {
            return mMessagesToSend.Count > 0;
        }

        internal KeyValuePair<int, JSONNode> popMessageToSend()
        {
            return mMessagesToSend.Dequeue();
        }
    }
}
