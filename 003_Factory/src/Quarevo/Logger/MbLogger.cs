/*
 * Provides one process-wide logger through a lazily created singleton, with static wrappers so
 * callers need no instance. Every call goes through log, which drops null data and anything below
 * the severity filter. log then formats one line, appends it to a rotating file on disk and can
 * echo it to the Unity console. The filter and the console flag start at debug level and enabled,
 * and can be read from or written to the "Logger" section of a configuration.
 */
using System;
using Quarevo.Configuration;

namespace Quarevo.Logger
{
    public class MbLogger : MbIConfigurable
    {
        /// <summary>
        /// Filled lazily by Get and cleared by Dispose.
        /// </summary>
        private static MbLogger mInstance;

        protected MbLoggerSeverityLevel     mSeverity;
        protected bool mShowConsole;

        // Log file system, contains log files and where they are stored
        protected MbLoggerFileSystem        mLogFileSystem;

        private MbLogger()
        {
            mSeverity       = MbLoggerSeverityLevel.LSL_DEBUG;
            mShowConsole    = true;
            mLogFileSystem  = new MbRotatingFileOnDisk();
        } // Singleton

        public static MbLogger Get()
        {
            if (mInstance == null)
            {
                mInstance = new MbLogger();
            }
            return mInstance;
        }

        public static void Dispose()
        {
            if (mInstance != null)
            {
                mInstance = null;
            }
        }

        public void updateConfiguration(MbConfiguration pConfig)
        {
            if(pConfig != null)
            {
                MbLogger.LogInfo("Updating logger informations");

                // The severity is stored by its enum name, and loadConfiguration reads it back as
                // an enum.
                pConfig.setKeyValue("Logger", "printToConsole", mShowConsole);
                pConfig.setKeyValue("Logger", "defaultLogLevel", mSeverity.ToString());         
            }
        }

        public void loadConfiguration(MbConfiguration pConfig)
        {
            if(pConfig != null)
            {
                MbLogger.LogInfo("Loading logger informations");

                enableConsoleOutput(pConfig.getKeyValueAsBool("Logger", "printToConsole"));
                setSeverityFilter(pConfig.getKeyValueAsEnum<MbLoggerSeverityLevel>("Logger", "defaultLogLevel"));
            }
        }

        // Set if console output is active or not
        public void enableConsoleOutput(bool pValue)
        {
            mShowConsole = pValue;
        }

        // Set the logger filtering severity
        public void setSeverityFilter(MbLoggerSeverityLevel pSeverity)
        {
            mSeverity = pSeverity;
        }

        public MbLoggerFileSystem getFileSystem()
        {
            return mLogFileSystem;
        }

        // Log data
        public void log(Object pData, MbLoggerSeverityLevel pSeverity)
        {
            // A message passes when its severity compares greater than or equal to mSeverity, so
            // the filter depends on the enum's ordering.
            if (pSeverity >= mSeverity && pData != null)
            {
                string lMessage = formatMessage(pData, pSeverity);

                mLogFileSystem.write(lMessage);

                if (mShowConsole)
                {
                    // Severities whose numeric value is above 2 go to Unity's error log,
                    // LSL_WARNING goes to its warning log, and the rest go to the plain log. The
                    // file gets every message that passed the filter, console or not.
                    if ( (int)pSeverity > 2)
                        UnityEngine.Debug.LogError(lMessage);
                    else if (pSeverity == MbLoggerSeverityLevel.LSL_WARNING)
                        UnityEngine.Debug.LogWarning(lMessage);
                    else
                        UnityEngine.Debug.Log(lMessage);
                }
            }
        }

        // Format message before writing it into log files/stream
        protected string formatMessage(Object pData, MbLoggerSeverityLevel pSeverity)
        {
            // Produces lines like "[<short date> 14:03:07.1234567] - LSL_INFO - text". The date
            // uses the current culture's short pattern, and TimeOfDay prints hours, minutes,
            // seconds and up to seven fractional digits.
            DateTime now = DateTime.Now;
            return "[" + now.ToString("d") + " " + now.TimeOfDay + "] - " + pSeverity + " - " + pData;
        }

        public void logFatal(Object pData)
        {
            log(pData, MbLoggerSeverityLevel.LSL_FATAL);
        }

        public void logWarning(Object pData)
        {
            log(pData, MbLoggerSeverityLevel.LSL_WARNING);
        }

        public void logError(Object pData)
        {
            log(pData, MbLoggerSeverityLevel.LSL_ERROR);
        }

        public void logInfo(Object pData)
        {
            log(pData, MbLoggerSeverityLevel.LSL_INFO);
        }

        public void logDebug(Object pData)
        {
            log(pData, MbLoggerSeverityLevel.LSL_DEBUG);
        }

        // Static equivalent functions
        public static void Log(Object pData, MbLoggerSeverityLevel pSeverity)
        {
            Get().log(pData, pSeverity);
        }

        public static void LogFatal(Object pData)
        {
            Get().logFatal(pData);
        }

        public static void LogWarning(Object pData)
        {
            Get().logWarning(pData);
        }

        public static void LogError(Object pData)
        {
            Get().logError(pData);
        }

        public static void LogInfo(Object pData)
        {
            Get().logInfo(pData);
        }

        public static void LogDebug(Object pData)
        {
            Get().logDebug(pData);
        }
    }
}
