/*
 * Controls an external device by launching helper executables from the StreamingAssets Tools
 * folder. The constructor reads a configuration directory from the SmartTrack section of the
 * application configuration, falling back to C_DEFAULT_CONFIG_PATH. It then looks there for an
 * .ini file whose SmartTrack section can override the device IP, HMAC, adapter IP and scale.
 * IsValid records whether such a file was found. turnOn runs the WOL helper with the HMAC and
 * adapter IP. start, stop and turnOff run the control helper with the device IP and "1", "0" or
 * "shutdown". Each command runs on its own thread after a delay, waits for the process to exit and
 * logs its exit code.
 */
using Quarevo.Configuration;
using Quarevo.Logger;
using System.IO.Ports;
using UnityEngine;
using Quarevo.Tools;
using System;
using System.Diagnostics;
using System.Threading;

namespace Quarevo.VRDevice
{
    public class MbSmartTrackManagement
    {
        protected static readonly string C_CTL_NAME = UnityEngine.Application.dataPath + "/StreamingAssets/Tools/SmartTrackCtl_LS.exe";
        protected static readonly string C_WOL_NAME = UnityEngine.Application.dataPath + "/StreamingAssets/Tools/SmartTrackWOL.exe";
        protected static readonly string C_DEFAULT_CONFIG_PATH = "c:/LS/config/";
        /// <summary>
        /// Applied to all three axes of Scale unless the .ini file supplies a scale key.
        /// </summary>
        protected static readonly float C_DEFAULT_SCALE = 0.001f;
        /// <summary>
        /// Sentinel meaning no HMAC was configured; turnOff refuses to run while mHMac still equals
        /// it.
        /// </summary>
        protected static readonly string C_NULL_HMAC = "000000000000";

        private string mIP;
        private string mHMac;
        private string mAdapterIP;
        public bool IsValid
        {
            get; protected set;
        }
        public Vector3 Scale
        {
            get; protected set;
        }
        private string mConfigPath;

        public MbSmartTrackManagement(MbConfiguration pConfig)
        {
            mIP = "192.168.2.1";
            mHMac = C_NULL_HMAC;
            mAdapterIP = "192.168.2.11";
            Scale = new Vector3(C_DEFAULT_SCALE, C_DEFAULT_SCALE, C_DEFAULT_SCALE);

            // IsValid is true only when loadData finds a config file; otherwise the defaults set
            // above remain in use.
            IsValid = false;
            loadConfiguration(pConfig);
            IsValid = loadData();
        }
        protected bool loadData()
        {
            // Looks up a *.ini file in mConfigPath through MbResFile.
            MbResFile lConfigFile = new MbResFile("*.ini", mConfigPath);
            if (lConfigFile.isValid())
            {
                Quarevo.Configuration.MbConfiguration lConfig = new Quarevo.Configuration.MbConfiguration();
                lConfig.load<MbConfigurationINI>(lConfigFile.FileName);

                // Each key falls back to the current value, so a missing key keeps the constructor
                // default.
                mIP = lConfig.getKeyValue("SmartTrack", "ip", mIP);
                mHMac = lConfig.getKeyValue("SmartTrack", "hmac", mHMac);
                mAdapterIP = lConfig.getKeyValue("SmartTrack", "adapter_ip", mAdapterIP);
                Scale = lConfig.getKeyValueAsVector3("SmartTrack", "scale", Scale);
                
                MbLogger.LogInfo("MbSmartTrackManagement: local config loaded from " + lConfigFile.FileName);
                MbLogger.LogInfo("MbSmartTrackManagement: - IP = " + mIP);
                MbLogger.LogInfo("MbSmartTrackManagement: - HMAC = " + mHMac);
                MbLogger.LogInfo("MbSmartTrackManagement: - Scale = " + Scale.x + " " + Scale.y + " " + Scale.z);
                return true;
            }
            else
            {
                MbLogger.LogError("MbSmartTrackManagement: no local config found - using default settings");
                return false;
            }
        }
        /// <summary>
        /// Only the config directory comes from the application configuration; an empty or missing
        /// value selects C_DEFAULT_CONFIG_PATH.
        /// </summary>
        protected void loadConfiguration(MbConfiguration pConfig)
        {
            string lConfigPath = pConfig.getKeyValue("SmartTrack", "configPath");
            if (string.IsNullOrEmpty(lConfigPath))
            {
                lConfigPath = C_DEFAULT_CONFIG_PATH;
            }

            mConfigPath = lConfigPath;
        }

        /// <summary>
        /// Each of the four commands returns immediately and waits its delay (1000 ms by default)
        /// on a worker thread, so calls made close together can run at the same time.
        /// </summary>
        public void turnOn(int pMilliseconds = 1000)
        {
            MbLogger.LogInfo("MbSmartTrackManagement: turnOn request (delay " + pMilliseconds + " ms)");
            runWOLCommand(pMilliseconds);
        }
        public void start(int pMilliseconds = 1000)
        {
            MbLogger.LogInfo("MbSmartTrackManagement: start request (delay " + pMilliseconds + " ms)");
            runCtlCommand("1", pMilliseconds);
        }
        public void stop(int pMilliseconds = 1000)
        {
            MbLogger.LogInfo("MbSmartTrackManagement: stop request (delay " + pMilliseconds + " ms)");
            runCtlCommand("0", pMilliseconds);
        }
        /// <summary>
        /// Sends "shutdown" through the control helper, not the WOL helper.
        /// </summary>
        public void turnOff(int pMilliseconds = 1000)
        {
            if (mHMac != C_NULL_HMAC)
            {
                MbLogger.LogInfo("MbSmartTrackManagement: turnOff request (delay " + pMilliseconds + " ms)");
                runCtlCommand("shutdown", pMilliseconds);
            }
            else
            {
                MbLogger.LogError("MbSmartTrackManagement: turnOff request (delay " + pMilliseconds + " ms) - Ignored due to undefined HMAC");
            }
        }


        /// <summary>
        /// The arguments are the device IP followed by the subcommand; for example, stop() passes
        /// the IP and "0". The thread blocks in WaitForExit for as long as the helper runs.
        /// Failures of Process.Start, such as a missing executable, are caught and logged.
        /// </summary>
        protected void runCtlCommand(string pArguments, int pMilliseconds)
        {
            string lArguments = mIP + " " + pArguments;
            MbLogger.LogInfo("MbSmartTrackManagement: running Ctl command " + C_CTL_NAME + " " + lArguments);
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(pMilliseconds);

                try
                {
                    ProcessStartInfo start = new ProcessStartInfo()
                    {
                        FileName = C_CTL_NAME, // Specify exe name.
                        WindowStyle = ProcessWindowStyle.Minimized,
                        Arguments = lArguments
                    };
                    Process process = Process.Start(start);
                    process.WaitForExit();
                    int result = process.ExitCode;
                    MbLogger.LogInfo("MbSmartTrackManagement: running Ctl command " + lArguments + " returns " + result);
                }
                catch (Exception pEx)
                {
                    MbLogger.LogError("MbSmartTrackManagement: running Ctl command " + lArguments + " exception " + pEx.ToString());
                }
            });
            thread.Start();
        }
        /// <summary>
        /// The arguments are the HMAC followed by the adapter IP. Unlike turnOff, turnOn does not
        /// check for C_NULL_HMAC.
        /// </summary>
        protected void runWOLCommand(int pMilliseconds)
        {
            string lArguments = mHMac + " " + mAdapterIP;
            MbLogger.LogInfo("MbSmartTrackManagement: running WOL command " + C_WOL_NAME + " " + lArguments);
            Thread thread = new Thread(() =>
            {
                Thread.Sleep(pMilliseconds);

                try
                {
                    ProcessStartInfo start = new ProcessStartInfo()
                    {
                        FileName = C_WOL_NAME, // Specify exe name.
                        WindowStyle = ProcessWindowStyle.Minimized,
                        Arguments = lArguments
                    };
                    Process process = Process.Start(start);
                    process.WaitForExit();
                    int result = process.ExitCode;
                    MbLogger.LogInfo("MbSmartTrackManagement: running WOL command " + lArguments + " returns " + result);
                }
                catch (Exception pEx)
                {
                    MbLogger.LogError("MbSmartTrackManagement: running WOL command " + lArguments + " exception " + pEx.ToString());
                }
            });
            thread.Start();
        }
    }
}
