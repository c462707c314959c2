/*
 * Controls a projector over the serial base link. The port name comes from the Display section's
 * projectorPort key, and the speed is fixed at 115200. turnOn and turnOff send power commands and
 * record the power state in mIsOn, which gates the frame-sequential 3D command.
 */
using Quarevo.Configuration;
using System.Threading;
using UnityEngine;

namespace Quarevo.SerialLink
{
    public class MbBenQProjectorManagement : MbSerialLink
    {
        protected string mComPort;
        /// <summary>
        /// Set by turnOn and turnOff whether or not sendData succeeded.
        /// </summary>
        protected bool mIsOn;

        public MbBenQProjectorManagement(MbConfiguration pConfig) : base(pConfig)
        {
            mIsOn = false;
        }

        public override void updateConfiguration(MbConfiguration pConfig)
        {
            pConfig.setKeyValue("Display", "projectorPort", mComPort);
        }
        public override void loadConfiguration(MbConfiguration pConfig)
        {
            mComPort = pConfig.getKeyValue("Display", "projectorPort");
        }

        public override string getComPort()
        {
            return mComPort;
        }
        public override int getComSpeed()
        {
            return 115200;
        }

        public void turnOn()
        {
            sendData("\r*pow=on#\r");
            mIsOn = true;
        }
        public void turnOff()
        {
            sendData("\r*pow=off#\r");
            mIsOn = false;
        }
        /// <summary>
        /// Zero or a negative delay sends at once. A positive delay sends from a new thread after
        /// sleeping: setFrameSequential(5000) returns immediately and sends five seconds later, but
        /// only if mIsOn is still true then.
        /// </summary>
        public void setFrameSequential(int pMilliseconds = 0)
        {
            if (pMilliseconds <= 0)
            {
                sendFrameSequentialCommand();
            }
            else
            {
                Thread thread = new Thread(() =>
                {
                    Thread.Sleep(pMilliseconds);
                    sendFrameSequentialCommand();
                });
                thread.Start();
            }
        }

        private void sendFrameSequentialCommand()
        {
            if (mIsOn)
            {
                sendData("\r*3d=fs#\r");
            }
        }
    }
}
