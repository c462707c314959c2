/*
 * Provides a base serial link that owns one SerialPort and recovers from I/O errors. Subclasses
 * supply the port name, speed and configuration. connect opens the port with 8 data bits, no
 * parity, one stop bit and no handshake. sendData, readData and clearReceivedData wrap the port
 * and call reconnect on any exception. With mReconnectionDelayTimeMs at zero or below, reconnect
 * closes and reopens at once. With a positive delay it closes the port on a background thread and
 * stamps mReconnectionTimer; the next I/O call after the delay reopens the port through
 * updatePendingReconnection. mLastCloseThread and mLastCloseThreadId track the latest close thread
 * so that it can be aborted and its logs numbered.
 */
using Quarevo.Configuration;
using Quarevo.Logger;
using System;
using System.Threading;
using System.IO.Ports;

namespace Quarevo.SerialLink
{
    public abstract class MbSerialLink : MbIConfigurable
    {
        protected bool mIsConnected;
        protected SerialPort mSerialPort;

        /// <summary>
        /// Zero or negative selects a synchronous close and an immediate reopen; a positive value
        /// selects a background close and a wait before reopening.
        /// </summary>
        protected float mReconnectionDelayTimeMs;
        /// <summary>
        /// DateTime.MinValue means no reconnection is pending; any other value is the UTC time at
        /// which the wait started.
        /// </summary>
        protected DateTime mReconnectionTimer;

        protected Thread mLastCloseThread;
        /// <summary>
        /// Incremented whenever a close thread is aborted or dropped, so log lines can tell
        /// successive threads apart.
        /// </summary>
        protected int mLastCloseThreadId;

        public MbSerialLink(MbConfiguration pConfig)
        {
            mIsConnected = false;
            mReconnectionDelayTimeMs = 0;
            mReconnectionTimer = DateTime.MinValue;

            mLastCloseThread = null;
            mLastCloseThreadId = 0;

            loadConfiguration(pConfig);
        }
        /// <summary>
        /// Aborts a close thread that may still be running when this object is finalized.
        /// </summary>
        ~MbSerialLink()
        {
            abortCloseThread();
        }

        public float getReconnectionDelayMs()
        {
            return mReconnectionDelayTimeMs;
        }
        public void setReconnectionDelayMs(float pDelay)
        {
            mReconnectionDelayTimeMs = pDelay;
        }

        public bool isConnected()
        {
            return mIsConnected;
        }
        public bool hasPendingReconnection()
        {
            return mReconnectionTimer != DateTime.MinValue;
        }

        /// <summary>
        /// Cancels any pending reconnection and aborts a running close thread before closing.
        /// </summary>
        public void disconnect()
        {
            mReconnectionTimer = DateTime.MinValue;
            abortCloseThread();
            close();
        }
        /// <summary>
        /// Cancels any pending reconnection and aborts a running close thread before opening;
        /// returns whether the port ended up open.
        /// </summary>
        public bool connect()
        {
            mReconnectionTimer = DateTime.MinValue;
            abortCloseThread();
            return open();
        }
        /// <summary>
        /// Returns true only when the write completes. Empty data or a closed link is logged and
        /// returns false. A write exception triggers reconnect and also returns false.
        /// </summary>
        protected bool sendData(string pData)
        {
            // Do nothing while reconnection in progress
            if (updatePendingReconnection())
            {
                MbLogger.LogWarning("SerialLink: sendData ignored due to pending reconnection");
                return false;
            }

            bool lStatus = false;
            if (!string.IsNullOrEmpty(pData) && isConnected())
            {
                try
                {
                    mSerialPort.Write(pData);
                    MbLogger.LogInfo("SerialLink: sendData(" + pData + ") done");
                    lStatus = true;
                }
                catch (Exception pEx)
                {
                    MbLogger.LogError("SerialLink: sendData(" + pData + ") exception : " + pEx);
                    reconnect();
                }
            }
            else if (!isConnected())
            {
                MbLogger.LogError("SerialLink: sendData (" + pData + ") failed - Serial link disconnected");
            }
            else
            {
                MbLogger.LogError("SerialLink: try to send empty data");
            }

            return lStatus;
        }
        /// <summary>
        /// ReadLine blocks until a full line arrives; any exception it throws, timeouts included,
        /// triggers reconnect. Returns an empty string when the link is disconnected or on error.
        /// </summary>
        protected string readData()
        {
            // Do nothing while reconnection in progress
            if (updatePendingReconnection())
            {
                MbLogger.LogWarning("SerialLink: readData ignored due to pending reconnection");
                return string.Empty;
            }

            string lData = string.Empty;

            try
            {
                if (isConnected())
                {
                    lData = mSerialPort.ReadLine();
                }
            }
            catch (Exception pEx)
            {
                MbLogger.LogError("SerialLink: readData exception : " + pEx);
                reconnect();
            }

            return lData;
        }
        protected void clearReceivedData()
        {
            // Do nothing while reconnection in progress
            if (updatePendingReconnection())
            {
                MbLogger.LogWarning("SerialLink: clearReceivedData ignored due to pending reconnection");
                return;
            }

            try
            {
                if (isConnected())
                {
                    mSerialPort.DiscardInBuffer();
                }
            }
            catch (Exception pEx)
            {
                MbLogger.LogError("SerialLink: clearReceivedData exception : " + pEx);
                reconnect();
            }
        }

        /// <summary>
        /// Example with a delay of 3000: the first failure closes the port in the background,
        /// stamps the timer and returns true. A call 1000 ms later does nothing. A call at 3000 ms
        /// or later runs connect, which clears the timer; if opening fails, the timer is restamped
        /// and the 3000 ms wait starts again. Returns true only when a delayed reconnection has
        /// just been scheduled.
        /// </summary>
        protected bool reconnect()
        {
            if (mReconnectionTimer == DateTime.MinValue)
            {
                close();
                // Immediate mode: reopen now and leave nothing pending.
                if(mReconnectionDelayTimeMs <= 0)
                {
                    open();
                    return false;
                }

                mReconnectionTimer = DateTime.UtcNow;
                return true;
            }

            if ((DateTime.UtcNow - mReconnectionTimer).TotalMilliseconds >= mReconnectionDelayTimeMs)
            {
                if (!connect())
                {
                    mReconnectionTimer = DateTime.UtcNow;
                }
                return false;
            }

            return false;
        }
        /// <summary>
        /// Acts only when a reconnection is pending. reconnect then takes its timer branch, which
        /// reopens once the delay has passed and returns false.
        /// </summary>
        protected bool updatePendingReconnection()
        {
            return hasPendingReconnection() && reconnect();
        }

        /// <summary>
        /// Returns true at once if the port is already connected. The finally decides the outcome
        /// from IsOpen, so an exception from either the constructor or Open ends in disconnect(),
        /// which also clears any pending reconnection.
        /// </summary>
        protected bool open()
        {
            if (isConnected())
            {
                return true;
            }

            MbLogger.LogInfo("SerialLink: Opening serial port " + getComPort() + " ...");
            try
            {
                mIsConnected = false;
                mSerialPort = new SerialPort(getComPort(), getComSpeed());
                mSerialPort.Parity = Parity.None;
                mSerialPort.StopBits = StopBits.One;
                mSerialPort.DataBits = 8;
                mSerialPort.Handshake = Handshake.None;
                mSerialPort.Open();
            }
            catch (Exception pEx)
            {
                MbLogger.LogError("SerialLink: Error when opening communication (" + pEx + ") on port " + getComPort());
            }
            finally
            {
                if (mSerialPort == null || !mSerialPort.IsOpen)
                {
                    MbLogger.LogError("SerialLink: Error when opening communication on port " + getComPort());
                    disconnect();
                }
                else
                {
                    mIsConnected = true;
                    MbLogger.LogInfo("SerialLink: Communication initialized correctly on port " + getComPort());
                }
            }

            return mIsConnected;
        }
        /// <summary>
        /// Both modes clear mSerialPort and mIsConnected immediately. With a positive delay the
        /// actual Close runs on a new thread so the caller does not block on it. The port and its
        /// name are first copied to locals, since the field is nulled right afterwards.
        /// </summary>
        protected void close()
        {
            if (mSerialPort != null)
            {
                if(mReconnectionDelayTimeMs <= 0)
                {
                    MbLogger.LogInfo("SerialLink: Closing serial port " + getComPort() + " ...");
                    CloseSerialLink(mSerialPort, getComPort(), -1);
                }
                else
                {
                    MbLogger.LogInfo("SerialLink: Closing (CloseThread@" + mLastCloseThreadId + ") serial port " + getComPort() + " ...");
                    SerialPort lSerialPort = mSerialPort;
                    string lComPort = getComPort();
                    // Aborts any earlier close thread first; this also advances
                    // mLastCloseThreadId.
                    abortCloseThread();

                    try
                    {
                        mLastCloseThread = new Thread(() =>
                        {
                            CloseSerialLink(lSerialPort, lComPort, mLastCloseThreadId);
                        });
                        mLastCloseThread.Start();
                    }
                    catch (Exception pEx)
                    {
                        MbLogger.LogError("SerialLink: CloseThread@" + mLastCloseThreadId + " creation exception : " + pEx.ToString());
                        mLastCloseThread = null;
                        mLastCloseThreadId++;
                    }
                }

                mSerialPort = null;
                mIsConnected = false;
            }
        }
        protected void abortCloseThread()
        {
            if (mLastCloseThread != null)
            {
                try
                {
                    if (mLastCloseThread.IsAlive)
                    {
                        MbLogger.LogWarning("SerialLink: Aborting CloseThread@" + mLastCloseThreadId + " ...");
                        mLastCloseThread.Abort();
                    }
                }
                catch (Exception pEx)
                {
                    MbLogger.LogError("SerialLink: CloseThread@" + mLastCloseThreadId + " abort exception : " + pEx.ToString());
                }
                mLastCloseThread = null;
                mLastCloseThreadId++;
            }
        }
        /// <summary>
        /// Static, and given its own port reference, so it can run on a close thread after the
        /// field is cleared. A negative thread id marks the synchronous path and leaves the thread
        /// tag out of the logs.
        /// </summary>
        protected static void CloseSerialLink(SerialPort pSerialPort, string pComPort, int pThreadId)
        {
            string lDesc = "";

            if(pThreadId >= 0)
            {
                lDesc = "CloseThread@" + pThreadId + " ";
            }

            try
            {
                pSerialPort.Close();
                MbLogger.LogInfo("SerialLink: " + lDesc + "Communication closed on port " + pComPort);
            }
            catch (Exception pEx)
            {
                MbLogger.LogError("SerialLink: " + lDesc + " Error when closing communication (" + pEx.ToString() + ") on port " + pComPort);
            }
        }

        public abstract void updateConfiguration(MbConfiguration pConfig);
        public abstract void loadConfiguration(MbConfiguration pConfig);

        public abstract string getComPort();
        public abstract int getComSpeed();
    }
}
