/*
 * Implements a TCP client link that runs the whole connection on one background thread.
 * startConnection stops any previous run, creates a TcpClient and starts runMethod. runMethod
 * loops: it connects, then, while connected, sends one queued outgoing string per pass, reads an
 * incoming frame when data is available, and sends a ping after C_ALIVE_SEND_TIME without traffic.
 * After a lost connection it closes the socket and retries with a fresh TcpClient; a failed
 * connect waits C_SLEEP_CON_TIME_MS first. The base sendMessage reaches sendMessageImpl, which
 * only serializes and enqueues, so callers never touch the socket. mRunning is the stop flag
 * shared between stopConnection and the worker.
 */
using Quarevo.Logger;
using System;
using System.Collections;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using Quarevo.Configuration;
using Quarevo.Tools;

namespace Quarevo.NetworkLink.TCP
{
    public class MbTCPAsyncClient : MbNetworkLink
    {
        /// <summary>
        /// Holds serialized outgoing messages for the worker; the queue is synchronized because
        /// sendMessageImpl enqueues on caller threads.
        /// </summary>
        protected Queue mPendingSend;
        protected IPEndPoint mIPEndPoint;
        protected TcpClient mClient;
        protected Thread mThread;
        /// <summary>
        /// Marked volatile so the worker loop sees the write made by stopConnection on another
        /// thread.
        /// </summary>
        protected volatile bool mRunning;
        /// <summary>
        /// Reset on every send and receive; its reading drives the keep-alive ping.
        /// </summary>
        protected MbLifetimeTimer mTimer;

        /// <summary>
        /// Threshold compared with mTimer.getTime(); once the timer exceeds it, a ping is sent.
        /// </summary>
        protected readonly double C_ALIVE_SEND_TIME = 10000;
        protected readonly int C_BUFFERS_SIZE = 131072;
        protected readonly int C_SLEEP_TIME_MS = 3;
        protected readonly int C_SLEEP_CON_TIME_MS = 1000;

        /// <summary>
        /// The base constructor has already loaded mAddress and mPort. IPAddress.Parse accepts only
        /// an IP literal, so a host name in serverAddress throws here.
        /// </summary>
        public MbTCPAsyncClient(MbConfiguration pConfig) : base(pConfig, MbNetworkLinkType.NLT_CLIENT)
        {
            // Initialize members
            mPendingSend = Queue.Synchronized(new Queue());
            mIPEndPoint = new IPEndPoint(IPAddress.Parse(mAddress), mPort);
            mRunning = false;
            mTimer = new MbLifetimeTimer();

            // Set NetworkLink global callback
            setSendCallback(sendMessageImpl);
        }

        /// <summary>
        /// Calls stopConnection first so the previous worker is told to stop before a new one
        /// starts. Messages queued in the old session are then dropped.
        /// </summary>
        public override void startConnection()
        {
            stopConnection();

            mPendingSend.Clear();

            mClient = new TcpClient();
            mClient.ReceiveBufferSize = C_BUFFERS_SIZE;
            mClient.SendBufferSize = C_BUFFERS_SIZE;

            mThread = new Thread(() => { runMethod(mClient, mIPEndPoint); });
            mRunning = true;
            mThread.Start();
        }

        /// <summary>
        /// Does nothing when the link is not running. Otherwise it clears the flag and sleeps 2000
        /// ms, twice C_SLEEP_CON_TIME_MS, so the worker can leave its loop, for example from its
        /// 1000 ms reconnect sleep. Only then does it interrupt the thread and close the client.
        /// </summary>
        public override void stopConnection()
        {
            if (mRunning)
            {
                mRunning = false;
                Thread.Sleep(C_SLEEP_CON_TIME_MS * 2);

                try
                {
                    mThread.Interrupt();
                }
                catch (Exception)
                {
                    // Ignore
                }
                mThread = null;

                try
                {
                    if (mClient != null)
                    {
                        mClient.Close();
                    }
                }
                catch (Exception)
                {
                    // Ignore
                }
                mClient = null;
            }
        }

        /// <summary>
        /// Follows TcpClient.Connected, which reflects the state as of the last socket operation.
        /// </summary>
        public override MbNetworkLinkStatus getStatus()
        {
            bool isConnected = (mClient != null && mClient.Connected);
            return (isConnected ? MbNetworkLinkStatus.NLS_CONNECTED : MbNetworkLinkStatus.NLS_DISCONNECTED);
        }

        /// <summary>
        /// Runs on the caller's thread and only enqueues the XML for the worker. It always returns
        /// true, so sendMessage succeeding means the message was queued, not that it was delivered.
        /// </summary>
        protected bool sendMessageImpl(MbNetworkMessage pMsg)
        {
            mPendingSend.Enqueue(pMsg.serialize());
            return true;
        }

        protected void runMethod(TcpClient pClient, IPEndPoint pIPEndPoint)
        {
            while (mRunning && pClient != null && pIPEndPoint != null)
            {
                string lData;
                long lId;

                try
                {
                    MbLogger.LogInfo("Trying connection to " + pIPEndPoint);
                    pClient.Connect(pIPEndPoint);
                    MbLogger.LogInfo("Successfully connected");
                }
                catch (Exception ex)
                {
                    MbLogger.LogError("Connection failed with exception \"" + ex + "\"");
                }

                // The first successful connect switches the base class to its later retry
                // constants.
                if (pClient.Connected)
                {
                    mIsFirstConnection = false;

                    NetworkStream ns = pClient.GetStream();

                    while (mRunning && pClient.Connected)
                    {
                        try
                        {
                            // Sends at most one queued message per pass, interleaved with reads.
                            if (mPendingSend.Count != 0)
                            {
                                MbTCPMethods.SendMethod(ns, (long)Command.CC_DATA, (string)mPendingSend.Dequeue());
                                mTimer.reset();
                            }

                            if (ns.DataAvailable)
                            {
                                lData = string.Empty;
                                lId = -1;
                                // ReceiveMethod fills lId with the frame's command and lData with
                                // its payload; a frame is dispatched only when ReceiveMethod
                                // returns true.
                                bool lLastReceiveExecuted = MbTCPMethods.ReceiveMethod(ns, ref lId, ref lData);
                                if (lLastReceiveExecuted)
                                {
                                    // DATA
                                    if (lId == (long)Command.CC_DATA && lData != string.Empty)
                                    {
                                        // Parses a non-empty DATA payload as MbNetworkMessage XML
                                        // and files it by id in the base inbox.
                                        receiveMessage(new MbNetworkMessage(lData));
                                    }
                                    // PING
                                    else if (lId == (long)Command.CC_PING)
                                    {
                                        // Answers a ping by echoing its payload back as a pong.
                                        MbTCPMethods.SendMethod(ns, (long)Command.CC_PONG, lData);
                                    }
                                    // PONG
                                    else if (lId == (long)Command.CC_PONG)
                                    {
                                        // Nothing do to here
                                    }
                                }
                                // Any received frame, even one with an unhandled command, counts
                                // as traffic and postpones the next ping.
                                mTimer.reset();
                            }

                            if (mTimer.getTime() > C_ALIVE_SEND_TIME)
                            {
                                // The timer is reset here, so pings repeat every interval while
                                // no traffic arrives.
                                MbTCPMethods.SendMethod(ns, (long)Command.CC_PING, "ACK");
                                mTimer.reset();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any send, receive or parse exception ends this session; the socket
                            // is closed and replaced below.
                            MbLogger.LogError("Connection error " + ex);
                            break;
                        }
                    }

                    try
                    {
                        pClient.Close();
                    }
                    catch (Exception)
                    {
                        // Ignore
                    }
                    // A closed TcpClient cannot connect again, so a new one is created. mClient is
                    // replaced only while running, so a stop in progress keeps the client it is
                    // closing.
                    pClient = new TcpClient();
                    pClient.ReceiveBufferSize = C_BUFFERS_SIZE;
                    pClient.SendBufferSize = C_BUFFERS_SIZE;
                    if (mRunning)
                    {
                        mClient = pClient;
                    }
                }
                else
                {
                    // After a failed connect, waits C_SLEEP_CON_TIME_MS (1000) before the next
                    // attempt.
                    Thread.Sleep(C_SLEEP_CON_TIME_MS);
                }
            }

            try
            {
                if (pClient != null)
                {
                    pClient.Close();
                }
            }
            catch (Exception)
            {
                // Ignore
            }
            // Marks the link stopped when the loop exits, whether through stopConnection or
            // because the client or endpoint was null.
            mRunning = false;
        }
    }
}
