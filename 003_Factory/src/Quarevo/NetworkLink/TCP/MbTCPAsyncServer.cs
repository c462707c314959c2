/*
 * Runs a TCP server on a background thread that serves one client at a time and exchanges framed
 * messages with it through MbTCPMethods. Other threads queue outgoing data: sendMessageImpl,
 * registered as the base-class send callback, queues serialized messages, and sendMessage queues
 * raw strings. The thread accepts a client and loops, sending at most one queued item per pass,
 * reading any incoming frame and sending a keep-alive after ten seconds of silence. When the
 * session fails or drops, it closes the client and waits for the next one. The volatile mRunning
 * flag is the only stop signal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Quarevo.Configuration;
using Quarevo.Logger;
using Quarevo.Tools;

namespace Quarevo.NetworkLink.TCP
{
    public class MbTCPAsyncServer : MbNetworkLink
    {
        /// <summary>
        /// Synchronized wrapper, because callers enqueue while the server thread dequeues.
        /// </summary>
        protected Queue       mPendingSend;
         
        protected TcpListener mListener;
        protected Thread      mThread;
        /// <summary>
        /// The single connected client; the server thread writes it, and getStatus and
        /// stopConnection read it.
        /// </summary>
        protected TcpClient   mClient;
        protected volatile bool mRunning;

        /// <summary>
        /// Measures the time since the last frame was sent or received, which drives the
        /// keep-alive.
        /// </summary>
        protected MbLifetimeTimer mTimer;

        protected readonly double C_ALIVE_SEND_TIME    = 10000.0;       // in ms
        protected readonly int    C_BUFFERS_SIZE       = 131072;        // 128KB
        protected readonly int    C_SLEEP_TIME_MS      = 3;                  
        protected readonly int    C_SLEEP_CON_TIME_MS  = 1000;          // 1 second

        public MbTCPAsyncServer(MbConfiguration pConfig)
            : base(pConfig, MbNetworkLinkType.NLT_SERVER)
        {
            mPendingSend = Queue.Synchronized(new Queue());
            mRunning = false;

            mTimer = new MbLifetimeTimer();

            setSendCallback( new MbNetworkLink.NetworkCallback(sendMessageImpl) );
        }

        ~MbTCPAsyncServer()
        {
            stopConnection();
        }

        protected bool sendMessageImpl(MbNetworkMessage pMsg)
        {
            // Always reports success because the message is only queued; the server thread sends
            // it once a client is connected.
            mPendingSend.Enqueue(pMsg.serialize());
            return true;
        }

        public override void startConnection()
        {
            // Stopping first means a second call restarts the server rather than starting a second
            // thread. Messages queued before the restart are then discarded.
            stopConnection();

            mPendingSend.Clear();

            // Set listener
            mListener = new TcpListener(System.Net.IPAddress.Parse(mAddress), mPort);

            // Create background thread for continuous message receive
            mThread = new Thread(new ThreadStart(listenForClients));
            // The flag is raised before Start so that the thread's loops do not exit on their
            // first check.
            mRunning = true;
            mThread.Start();
        }

        public override void stopConnection()
        {
            // Does nothing when the server is not running.
            if (mRunning)
            {
                // Clearing the flag makes the server thread leave its loops. The wait, two
                // accept-poll periods, gives it time to notice before the thread is interrupted
                // and the listener and client are torn down.
                mRunning = false;

                // Wait for server thread to end
                Thread.Sleep(C_SLEEP_CON_TIME_MS*2);

                // Destroy thread
                try
                {
                    mThread.Interrupt();
                }
                catch (System.Exception)
                { }
                mThread = null;
                // Destroy listener
                try
                {
                    if (mListener != null)
                    {
                        if (mListener.Server.Connected)
                            mListener.Server.Disconnect(false);
                        mListener.Stop();
                    }
                }
                catch (System.Exception)
                { }
                mListener = null;
                // Destroy client
                try
                {
                    if (mClient != null)
                        mClient.Close();
                }
                catch (System.Exception)
                {}
                mClient = null;
            }
        }

        public override MbNetworkLinkStatus getStatus()
        {
            // Reports connected only while a client object exists and its socket says it is
            // connected; between clients mClient is null.
            if (mClient != null && mClient.Connected)
                return MbNetworkLinkStatus.NLS_CONNECTED;
            return MbNetworkLinkStatus.NLS_DISCONNECTED;
        }

        public void sendMessage(string pMsg)
        {
            mPendingSend.Enqueue(pMsg);
        }

        private void listenForClients()
        {
            mListener.Start();
            // After a client is lost, the listener waits for the next one.
            while (mRunning)
            {
                mClient = null;
                NetworkStream stream = null;

                // Polls Pending once a second instead of blocking in AcceptTcpClient, so a stop
                // request is seen within about a second.
                while (mRunning && mClient == null)
                {
                    try
                    {
                        if (mListener.Pending())
                        {
                            mClient = mListener.AcceptTcpClient();
                            mClient.ReceiveBufferSize = C_BUFFERS_SIZE;
                            mClient.SendBufferSize = C_BUFFERS_SIZE;
                            stream = mClient.GetStream();
                            mIsFirstConnection = false;
                        }
                        else
                        {
                            Thread.Sleep(C_SLEEP_CON_TIME_MS);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            
                // Each pass sends at most one queued item, handles at most one incoming frame and
                // checks the keep-alive timer.
                while (mRunning && stream != null && mClient.Connected)
                {
                    try
                    {
                        // Send massive pack of messages if any
                        if (mPendingSend.Count > 0)
                        {
                            MbTCPMethods.SendMethod(stream, 2, mPendingSend.Dequeue() as string);
                            mTimer.reset();
                        }

                        // Check for Received data
                        if( stream.DataAvailable )
                        {
                            bool    lSuccess   = false;
                            string  lReadString = string.Empty;
                            long    lMethodId   = -1;

                            lSuccess = MbTCPMethods.ReceiveMethod(stream, ref lMethodId, ref lReadString);

                            if( lSuccess )
                            {
                                // Method 2 carries application data and is handed to
                                // receiveMessage when the payload is not empty. Method 0 is the
                                // peer's keep-alive and gets a method-1 reply echoing its payload;
                                // other ids are ignored.
                                if(lMethodId == 2 && lReadString != string.Empty )
                                    receiveMessage(new MbNetworkMessage(lReadString));
                                else if (lMethodId == 0 )
                                    MbTCPMethods.SendMethod(stream, 1, lReadString);
                            }
                            // Any read attempt, even a failed one, postpones the next keep-alive.
                            mTimer.reset();
                        }
                        // Check if keep alive message has to be sent
                        if (mTimer.getTime() > C_ALIVE_SEND_TIME)
                        {
                            // After 10000 ms with no traffic, a method-0 frame carrying "ACK" is
                            // sent; a method-1 reply would be ignored by this loop.
                            MbTCPMethods.SendMethod(stream, 0, "ACK");
                            mTimer.reset();
                        }
                    }
                    catch( System.Exception e)
                    {
                        MbLogger.LogError("Connection error " + e);
                        // Any error ends the session, and the outer loop then waits for a new
                        // client.
                        break;
                    }
                }
                // When stopping, stopConnection closes the client instead.
                if (mRunning)
                    mClient.Close();
            }
            mRunning = false;
        }
    }
}
