/*
 * Owns the UI system object and every view, and routes messages both ways. The constructor creates
 * a GameObject carrying a CoherentUISystem and a per-frame delegate that calls the current input
 * system's update. Views are stored by integer id, and each one gets receiveMessage as its
 * callback. Outgoing messages go to one view, or to all of them with C_ALL_VIEW_ID. Incoming
 * messages wait in one FIFO queue per message id, capped at C_MESSAGE_BUFFER_LENGTH, until callers
 * read or pop them.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarevo.Logger;
using Quarevo.Tools;

namespace Quarevo.UI
{
    public class MbUIManager
    {
        public static int C_DEFAULT_VIEW_ID = 0;
        /// <summary>
        /// sendMessage treats -1 as broadcast, so a view registered under -1 can never be addressed
        /// on its own.
        /// </summary>
        public static int C_ALL_VIEW_ID = -1;

        // View manager members
        protected Dictionary<int, MbUIView> mViews;
        protected GameObject mSystem;
        protected CoherentUISystem mCoherentUISystem;

        // Input manager members
        protected MbIUIInputs mInputsSystem;

        // Message manager members
        protected static int C_MESSAGE_BUFFER_LENGTH = 128;
        /// <summary>
        /// Keyed by message id, not by view id, so equal ids from different views share one queue.
        /// Popping the last message through getMessage removes the key, after which hasMessage
        /// returns false.
        /// </summary>
        protected Dictionary<int, Queue<MbUIMessage>> mReceivedMsg;

        public MbUIManager(MbIUIInputs pInputs = null)
        {
            mReceivedMsg = new Dictionary<int, Queue<MbUIMessage>>();
            mViews = new Dictionary<int, MbUIView>();

            mSystem = Rendering.MbGameObjectTools.BuildGameObject(GetType().Name);
            mCoherentUISystem = mSystem.AddComponent<CoherentUISystem>();
            setInputSystem(pInputs);

            // The delegate reads mInputsSystem every frame, so a later setInputSystem takes effect
            // on the next update without registering anything again.
            mSystem.AddComponent<Rendering.MbDelegateComponent>().setUpdateDelegate(delegate(Rendering.MbDelegateComponent pComponent)
            {
                if (mInputsSystem != null)
                {
                    mInputsSystem.update();
                }
            });

            MbLogger.LogInfo(GetType().Name + " built");
        }

        public void setInputSystem(MbIUIInputs pInputs)
        {
            // Null is ignored, so an input system that has been set cannot be removed through this
            // method.
            if (pInputs != null)
            {
                mInputsSystem = pInputs;
            }
        }

        //////////////////// 
        // Views methods
        ////////////////////

        public bool addDefaultView(GameObject pObject, bool pTransparent, bool pFlipY = false)
        {
            return addView(pObject, C_DEFAULT_VIEW_ID, pTransparent, pFlipY);
        }

        public bool addView(GameObject pObject, int pViewId, bool pTransparent, bool pFlipY = false)
        {
            // Fails when the id is already taken, or when MbUIView could not attach, for example
            // with a null object or one that already carries a CoherentUIView.
            if (!existView(pViewId))
            {
                MbUIView lView = new MbUIView(pObject, pViewId, receiveMessage, pTransparent);
                if (lView.isValid())
                {
                    mViews[pViewId] = lView;
                    if (pFlipY)
                    {
                        // Flipping is deferred to a creation delegate, so it is applied each time
                        // the view is created.
                        lView.addCreationDelegate(delegate() { lView.flipY(true); });
                    }
                    return true;
                }
            }
            return false;
        }

        public MbUIView getDefaultView()
        {
            return getView(C_DEFAULT_VIEW_ID);
        }

        public MbUIView getView(int pViewId)
        {
            if (existView(pViewId))
            {
                return mViews[pViewId];
            }
            return null;
        }

        public bool removeDefaultView()
        {
            return removeView(C_DEFAULT_VIEW_ID);
        }

        public bool removeView(int pViewId)
        {
            if (existView(pViewId))
            {
                MbUIView lView = getView(pViewId);
                // The entry is removed before destroy, so the map no longer holds the view while
                // it is being torn down.
                mViews.Remove(pViewId);
                lView.destroy();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy; changes made by the caller change the manager's
        /// views.
        /// </summary>
        public Dictionary<int, MbUIView> getViews()
        {
            return mViews;
        }

        public bool existView(int pViewId)
        {
            return mViews.ContainsKey(pViewId);
        }

        public bool existDefaultView()
        {
            return existView(C_DEFAULT_VIEW_ID);
        }

        //////////////////// 
        // Send messages methods
        ////////////////////

        public bool sendMessage(MbUIMessage pMsg)
        {
            if (pMsg != null)
            {
                if (pMsg.getViewId() != C_ALL_VIEW_ID)
                {
                    if (existView(pMsg.getViewId()))
                    {
                        // For a single view, the view's own result is returned. That result is
                        // false when the message was only queued because the page was not ready.
                        bool lReturn = mViews[pMsg.getViewId()].sendMessage(pMsg.getID(), pMsg.getContent());
                        onMessageSent(pMsg);
                        return lReturn;
                    }
                    else
                    {
                        MbLogger.LogWarning("No view of id " + pMsg.getViewId() + " to send message " +
                            pMsg.getID() + " to");
                    }
                }
                else
                {
                    // Broadcast ignores each view's result and returns true even when there are no
                    // views; onMessageSent still runs.
                    foreach (KeyValuePair<int, MbUIView> lView in mViews)
                    {
                        lView.Value.sendMessage(pMsg.getID(), pMsg.getContent());
                    }
                    onMessageSent(pMsg);
                    return true;
                }
            }
            return false;
        }

        //////////////////// 
        // Receive messages methods
        ////////////////////

        protected void receiveMessage(int pViewId, int pMessageId, JSONNode pData)
        {
            // Queues one incoming message under its id. Example: with 128 messages already queued
            // for id 5, a 129th is logged and dropped, yet onMessageReceived is still called with
            // it.
            MbUIMessage lMessage = new MbUIMessage(pViewId, pMessageId, pData);
            if (!mReceivedMsg.ContainsKey(lMessage.getID()))
            {
                Queue<MbUIMessage> lMbUIMessageQueue = new Queue<MbUIMessage>();
                lMbUIMessageQueue.Enqueue(lMessage);
                mReceivedMsg.Add(lMessage.getID(), lMbUIMessageQueue);
            }
            else if (mReceivedMsg[lMessage.getID()].Count < C_MESSAGE_BUFFER_LENGTH)
            {
                mReceivedMsg[lMessage.getID()].Enqueue(lMessage);
            }
            else
            {
                MbLogger.LogError("Received an UI message of id " + lMessage.getID() + " more than " + C_MESSAGE_BUFFER_LENGTH + " times");
            }

            onMessageReceived(lMessage);
        }

        protected virtual void onMessageReceived(MbUIMessage pMsg) { }
        protected virtual void onMessageSent(MbUIMessage pMsg) { }

        public bool hasMessages()
        {
            if (mReceivedMsg.Count > 0)
            {
                return true;
            }
            return false;
        }

        public bool hasMessage(int pId)
        {
            return mReceivedMsg.ContainsKey(pId);
        }

        /// <summary>
        /// Consumes the oldest message with that id rather than only testing for it.
        /// </summary>
        public bool hasMessageAndPop(int pId)
        {
            return (getMessage(pId, true) != null);
        }

        public int getMessagesCount(int pId)
        {
            if (hasMessage(pId))
            {
                return mReceivedMsg[pId].Count;
            }

            return 0;
        }

        protected MbUIMessage getMessage(int pId, bool pPop)
        {
            if (hasMessage(pId))
            {
                if (pPop)
                {
                    // Dequeue is FIFO, so messages come out in arrival order; an emptied queue is
                    // removed from the map.
                    MbUIMessage lReturn = mReceivedMsg[pId].Dequeue();
                    if (mReceivedMsg[pId].Count == 0)
                    {
                        mReceivedMsg.Remove(pId);
                    }
                    return lReturn;
                }
                return mReceivedMsg[pId].Peek();
            }
            return null;
        }

        public MbUIMessage readMessage(int pId)
        {
            return getMessage(pId, false);
        }

        public MbUIMessage popMessage(int pId)
        {
            return getMessage(pId, true);
        }

        /// <summary>
        /// Returns the live dictionary without removing anything, so callers popping from it change
        /// the manager's queues directly.
        /// </summary>
        public Dictionary<int, Queue<MbUIMessage>> getAndPopMessages()
        {
            return mReceivedMsg;
        }

        public void clear()
        {
            // Drops only the received messages; views stay registered.
            mReceivedMsg.Clear();
        }
    }
}
