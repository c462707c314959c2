/*
 * Holds the connection-independent half of a network link: endpoint settings that are read from
 * and written to the "Network" configuration section, the retry policy, and a per-id inbox of
 * received messages. Subclasses implement startConnection, stopConnection and getStatus. They feed
 * incoming messages through receiveMessage and install a NetworkCallback with setSendCallback;
 * sendMessage invokes that callback only while getStatus reports NLS_CONNECTED. Consumers then
 * poll hasMessage, readMessage and popMessage by message id. The inbox maps each id to a
 * synchronized Queue, and mReceivedMessagesCount keeps the total across all queues so hasMessages
 * needs no scan.
 */
using Quarevo.Configuration;
using Quarevo.Logger;
using Quarevo.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;

namespace Quarevo.NetworkLink
{
    public abstract class MbNetworkLink : MbIConfigurable
    {
        /// <summary>
        /// The FIRST_ pair applies while mIsFirstConnection is true and the other pair applies
        /// after that. Both pairs are exposed through getRetryConnectionDelay and
        /// getMaxRetryConnection.
        /// </summary>
        protected static readonly long C_FIRST_CONNECTION_RETRY_DELAY_MS = 1000;
        protected static readonly int C_FIRST_NL_MAX_ERRORS_COUNT = 120;
        protected static readonly long C_CONNECTION_RETRY_DELAY_MS = 1000;
        protected static readonly int C_NL_MAX_ERRORS_COUNT = 2;
        /// <summary>
        /// Per-id cap: receiveMessage discards, with an error log, any message whose id already has
        /// this many messages queued.
        /// </summary>
        protected static readonly int C_MESSAGE_BUFFER_LENGTH = 256;

        protected string mAddress;
        protected int mPort;
        protected string mPassword;

        protected MbNetworkLinkType mType;

        /// <summary>
        /// Keyed by message id; each value is a Queue of MbNetworkMessage in arrival order.
        /// </summary>
        protected MbConcurrentDictionary<int, Queue> mReceivedMessages;
        /// <summary>
        /// Total queued over all ids: incremented on each enqueue, decremented only by popMessage,
        /// and reset by clear.
        /// </summary>
        protected int mReceivedMessagesCount;

        protected NetworkCallback mCallback;
        /// <summary>
        /// Starts true, and a subclass clears it after its first successful connect, which switches
        /// the retry getters to the later constants.
        /// </summary>
        protected bool mIsFirstConnection;

        /// <summary>
        /// Send hook installed by a subclass; its bool result becomes sendMessage's result.
        /// </summary>
        public delegate bool NetworkCallback(MbNetworkMessage pMsg);

        /// <summary>
        /// Shared setup for both public constructors; the endpoint fields are left for them to
        /// fill.
        /// </summary>
        protected MbNetworkLink(MbNetworkLinkType pType)
        {
            mType = pType;
            mReceivedMessages = new MbConcurrentDictionary<int, Queue>();
            mReceivedMessagesCount = 0;
            mIsFirstConnection = true;
        }
        public MbNetworkLink(string pAddress, int pPort, string pPassword, MbNetworkLinkType pType) : this(pType)
        {
            mAddress = pAddress;
            mPort = pPort;
            mPassword = pPassword;
        }
        /// <summary>
        /// loadConfiguration is virtual, so a derived override runs here, before the derived
        /// constructor's own body.
        /// </summary>
        public MbNetworkLink(MbConfiguration pConfig, MbNetworkLinkType pType) : this(pType)
        {
            loadConfiguration(pConfig);
        }
        /// <summary>
        /// Writes the current port, address and password back to the Network section; a null config
        /// is ignored.
        /// </summary>
        public virtual void updateConfiguration(MbConfiguration pConfig)
        {
            if (pConfig != null)
            {
                MbLogger.LogInfo("Updating network informations.");
                pConfig.setKeyValue("Network", "serverPort", mPort);
                pConfig.setKeyValue("Network", "serverAddress", mAddress);
                pConfig.setKeyValue("Network", "password", mPassword);
            }
        }

        /// <summary>
        /// Reads serverPort, serverAddress and password; a null config leaves the fields unchanged.
        /// </summary>
        public virtual void loadConfiguration(MbConfiguration pConfig)
        {
            if (pConfig != null)
            {
                MbLogger.LogInfo("Loading network informations.");
                mPort = pConfig.getKeyValueAsInt("Network", "serverPort");
                mAddress = pConfig.getKeyValue("Network", "serverAddress");
                mPassword = pConfig.getKeyValue("Network", "password");
            }
        }

        public abstract void startConnection();
        public abstract void stopConnection();

        public MbNetworkLinkType getType()
        {
            return mType;
        }
        public string getAddress()
        {
            return mAddress;
        }

        public int getPort()
        {
            return mPort;
        }

        /// <summary>
        /// Example: before any successful connect this returns 1000 and getMaxRetryConnection
        /// returns 120; afterwards they return 1000 and 2.
        /// </summary>
        public long getRetryConnectionDelay()
        {
            if (mIsFirstConnection)
            {
                return C_FIRST_CONNECTION_RETRY_DELAY_MS;
            }
            return C_CONNECTION_RETRY_DELAY_MS;
        }

        public int getMaxRetryConnection()
        {
            if (mIsFirstConnection)
            {
                return C_FIRST_NL_MAX_ERRORS_COUNT;
            }
            return C_NL_MAX_ERRORS_COUNT;
        }

        public abstract MbNetworkLinkStatus getStatus();

        /// <summary>
        /// Uses the running total rather than inspecting each queue.
        /// </summary>
        public bool hasMessages()
        {
            if (mReceivedMessagesCount <= 0)
                return false;

            return true;
        }

        public bool hasMessage(int pId)
        {
            if (getMessagesCount(pId) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// An id that has never been received returns 0 instead of throwing.
        /// </summary>
        public int getMessagesCount(int pId)
        {
            if (mReceivedMessages.ContainsKey(pId))
                return mReceivedMessages[pId].Count;

            return 0;
        }

        public MbNetworkMessage readMessage(int pId)
        {
            return getMessage(pId, false);
        }

        public MbNetworkMessage popMessage(int pId)
        {
            return getMessage(pId, true);
        }

        /// <summary>
        /// Shared by readMessage, which peeks and leaves the message queued, and popMessage, which
        /// dequeues and also lowers the total. Returns null when the id has nothing queued, for
        /// example popMessage(5) when no message of id 5 is waiting.
        /// </summary>
        protected MbNetworkMessage getMessage(int pId, bool pPop)
        {
            if (hasMessage(pId))
            {
                if (pPop)
                {
                    --mReceivedMessagesCount;
                    return (mReceivedMessages[pId].Dequeue() as MbNetworkMessage);
                }
                else
                {
                    return (mReceivedMessages[pId].Peek() as MbNetworkMessage);
                }
            }

            return null;
        }

        /// <summary>
        /// Empties every queue and resets the total together so hasMessages stays consistent.
        /// </summary>
        public void clear()
        {
            mReceivedMessagesCount = 0;
            mReceivedMessages.Clear();
        }

        /// <summary>
        /// Returns true for any non-null message, even one discarded because its id's queue is
        /// full; returns false only for null.
        /// </summary>
        public bool receiveMessage(MbNetworkMessage pMsg)
        {
            if (pMsg != null)
            {
                if (!mReceivedMessages.ContainsKey(pMsg.getId()))
                {
                    // The first message of a new id creates that id's synchronized queue, already
                    // holding the message.
                    Queue lQueue = Queue.Synchronized(new Queue());
                    lQueue.Enqueue(pMsg);
                    ++mReceivedMessagesCount;
                    mReceivedMessages.Add(pMsg.getId(), lQueue);
                }
                else if (mReceivedMessages[pMsg.getId()].Count < C_MESSAGE_BUFFER_LENGTH)
                {
                    ++mReceivedMessagesCount;
                    mReceivedMessages[pMsg.getId()].Enqueue(pMsg);
                }
                else
                {
                    // This id's queue already holds C_MESSAGE_BUFFER_LENGTH messages, so this one
                    // is dropped and the total is not changed.
                    MbLogger.LogError("Received a NetworkLink message of id " + pMsg.getId() + " more than " + C_MESSAGE_BUFFER_LENGTH + " times.");
                }
                return true;
            }
            else
            {
                MbLogger.LogError("Received a null message.");
            }

            return false;
        }

        public void setSendCallback(NetworkCallback pCallback)
        {
            mCallback = pCallback;
        }

        /// <summary>
        /// Sets the process-wide ServicePointManager protocol list on every call, then
        /// short-circuits. It returns false without calling the callback when the link is not
        /// connected, no callback is set, or the message is null; otherwise it returns whatever the
        /// callback returns.
        /// </summary>
        public bool sendMessage(MbNetworkMessage pMsg)
        {
            //Allow TLS 1.0, 1.1 and 1.2
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            return getStatus() == MbNetworkLinkStatus.NLS_CONNECTED && mCallback != null && pMsg != null && mCallback(pMsg);
        }

        public bool isConnected()
        {
            if (getStatus() != MbNetworkLinkStatus.NLS_CONNECTED)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
