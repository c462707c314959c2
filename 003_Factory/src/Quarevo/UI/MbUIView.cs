/*
 * Puts a Coherent UI view on a GameObject and carries JSON messages between the application and
 * its page. Outgoing messages are raised on the page as the "msgFromApp" event with an id and JSON
 * text. The page calls the bound "msgToApp" method, whose data is parsed and handed to the
 * callback along with this view's id. Sending needs two separate signals: bindings ready for the
 * main frame sets mCreated, and the page's "ViewReady" event sets mReady. Until both hold,
 * messages wait in mPendingMessages, and whichever signal arrives second flushes them.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarevo.Logger;
using Quarevo.Tools;
using Coherent.UI;
using Coherent.UI.Binding;

namespace Quarevo.UI
{
    public class MbUIView
    {
        // Constants
        protected const string C_DEFAULT_PAGE = "no page";
        protected const string C_SEND_METHOD_ID = "msgFromApp";
        protected const string C_REC_METHOD_ID = "msgToApp";

        // Variables
        protected GameObject mParent;
        protected CoherentUIView mView;
        protected int mViewId;
        protected UICallback mCallback;
        protected bool mCreated;
        protected bool mReady;
        /// <summary>
        /// Run in registration order every time OnViewCreated fires; a delegate added after a
        /// creation runs only on the next one.
        /// </summary>
        protected List<CreationCallback> mCreationDelegates;
        protected List<KeyValuePair<int, JSONNode>> mPendingMessages;
        /// <summary>
        /// Guards the two flags, the pending list and the loop over creation delegates.
        /// </summary>
        protected object mLock;

        public MbUIView(GameObject pParent, int pViewId, UICallback pCallback, bool pTransparent)
        {
            mCreationDelegates = new List<CreationCallback>();
            mPendingMessages = new List<KeyValuePair<int, JSONNode>>();
            mLock = new object();
            // Nothing is set up when the parent is null or already has a CoherentUIView, which
            // leaves isValid false; this is how a second view on one object is refused.
            if (pParent != null && pParent.GetComponent<CoherentUIView>() == null)
            {
                mParent = pParent;
                mCallback = pCallback;
                mViewId = pViewId;

                // A MeshRenderer is ensured before the view is added, and MbSharedUIView relies on
                // finding one on the parent.
                if (mParent.GetComponent<MeshRenderer>() == null)
                {
                    mParent.AddComponent<MeshRenderer>();
                }

                mView = mParent.AddComponent<CoherentUIView>();
                if (isValid())
                {
                    // Starts on the C_DEFAULT_PAGE placeholder, which unloadResource also
                    // restores.
                    mView.Page = C_DEFAULT_PAGE;
                    mView.OnReadyForBindings += registerBindings;
                    mView.IsTransparent = pTransparent;
                    mView.ClickThroughAlphaThreshold = 0.5f;
                    mView.SupportClickThrough = true;
                    mView.ClickToFocus = true;
                    mView.OnViewCreated += (Coherent.UI.View pView) =>
                    {
                        lock (mLock) {
                            foreach (CreationCallback lCreationDelegate in mCreationDelegates)
                            {
                                lCreationDelegate();
                            }
                        }
                    };
                }
            }
        }

        public void addCreationDelegate(CreationCallback pCreationCallback)
        {
            mCreationDelegates.Add(pCreationCallback);
        }

        public void destroy()
        {
            if (isValid())
            {
                mParent.GetComponent<CoherentUIView>().DestroyView();
            }
        }

        private void registerBindings(int pFrame, string pUrl, bool pIsMain)
        {
            // Only the main frame counts. With a null callback mCreated is never set, so such a
            // view keeps every message pending.
            if (pIsMain && mView.View != null && mCallback != null)
            {
                mView.View.BindCall(C_REC_METHOD_ID, new System.Action<int, string>(receiveMethod));
                mView.View.RegisterForEvent("ViewReady", new System.Action(onViewReady));
                lock (mLock) {
                    mCreated = true;
                    sendPendingMessages();
                }
            }
        }

        protected virtual void receiveMethod(int pId, string pData)
        {
            if (mCallback != null)
            {
                mCallback(mViewId, pId, JSONNode.Parse(pData));
            }
        }

        protected void onViewReady()
        {
            lock (mLock) {
                mReady = true;
                sendPendingMessages();
            }
        }

        /// <summary>
        /// Both callers hold mLock. When the view is not ready the list is left untouched;
        /// otherwise messages go out in the order they were queued and the list is emptied.
        /// </summary>
        protected void sendPendingMessages()
        {
            if (isViewReady())
            {
                foreach (KeyValuePair<int, JSONNode> lPendingMessage in mPendingMessages)
                {
                    mView.View.TriggerEvent(C_SEND_METHOD_ID, lPendingMessage.Key, lPendingMessage.Value.ToString());
                }
                mPendingMessages.Clear();
            }
        }

        public bool isViewReady()
        {
             return mCreated && mReady;
        }

        /// <summary>
        /// Returns true only when the message is sent at once. A message queued while the page is
        /// not ready returns false even though it is sent later. Null data and an invalid view only
        /// log a warning.
        /// </summary>
        public bool sendMessage(int pId, JSONNode pData)
        {
            if (isValid())
            {
                if (pData != null)
                {
                    lock (mLock) {
                        if (isViewReady())
                        {
                            mView.View.TriggerEvent(C_SEND_METHOD_ID, pId, pData.ToString());
                            return true;
                        }
                        else
                        {
                            mPendingMessages.Add (new KeyValuePair<int, JSONNode>(pId, pData));
                        }
                    }
                }
                else
                {
                    MbLogger.LogWarning("View " + mViewId + " has null data. Couldn't send message of id " + pId);
                }
            }
            else
            {
                MbLogger.LogWarning("View " + mViewId + " not valid. Couldn't send message of id " + pId);
            }
            return false;
        }

        public bool isValid()
        {
            return mParent != null && mView != null;
        }

        public void setVisible(bool pStatus)
        {
            mParent.SetActive(pStatus);
        }

        public void loadResource(string pPath)
        {
            if (isValid())
            {
                MbLogger.LogInfo("Trying to load ressource " + pPath + " (view " + mViewId + ")");
                lock (mLock) {
                    // The flags are reset before the page changes, so later sends queue until the
                    // new page's bindings and ViewReady arrive. Messages already pending are kept
                    // and go to the new page.
                    mCreated = false;
                    mReady = false;
                }
                mView.Page = pPath;
            }
        }

        public void reloadResource()
        {
            if (isValid())
            {
                MbLogger.LogInfo("Trying to reload ressource (view " + mViewId + ")");
                lock (mLock) {
                    mCreated = false;
                    mReady = false;
                }
                mView.Reload(true);
            }
        }

        public void unloadResource()
        {
            if (isValid())
            {
                MbLogger.LogInfo("Trying to unload ressource (view " + mViewId + ")");
                mView.Page = C_DEFAULT_PAGE;
            }
        }

        /// <summary>
        /// Sets the view's InputState after a validity check; receivesInput below sets the separate
        /// ReceivesInput property.
        /// </summary>
        public void receiveInputs(bool pEnable)
        {
            if (isValid())
            {
                MbLogger.LogInfo("Trying to change receive input state with value " + pEnable.ToString() + " (view " + mViewId + ")");
                mView.InputState = pEnable ? CoherentUIView.CoherentViewInputState.InputEnabled : CoherentUIView.CoherentViewInputState.InputDisabled;
            }
        }

        public void receivesInput(bool pEnable)
        {
            mView.ReceivesInput = pEnable;
        }

        /// <summary>
        /// MbUIManager calls this from a creation delegate when a view is added with flipping.
        /// </summary>
        public void flipY(bool pEnable)
        {
            if (isValid())
            {
                mView.FlipY = pEnable;
            }
        }

        public void setResolution(int pWidth, int pHeight)
        {
            if (isValid())
            {
                mView.Resize(pWidth, pHeight);
            }
        }

        public void clickToFocus(bool pEnable)
        {
            mView.ClickToFocus = pEnable;
        }

        public bool isView(CoherentUIView pView)
        {
            return mView == pView;
        }

        public void onViewDestroyed()
        {
        }
    }
}
