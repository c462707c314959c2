// Stand-in for the Unity engine: Debug prints to standard output and feeds Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        private static readonly object sLock = new object();

        public static void Log(object pMessage) { Write(LogType.Log, pMessage); }
        public static void LogWarning(object pMessage) { Write(LogType.Warning, pMessage); }
        public static void LogError(object pMessage) { Write(LogType.Error, pMessage); }
        public static void LogException(Exception pException) { Write(LogType.Exception, pException?.GetType().Name + ": " + pException?.Message, pException?.StackTrace); }

        private static void Write(LogType pType, object pMessage, string pStackTrace = null)
        {
            string lText = pMessage == null ? "Null" : pMessage.ToString();
            string lStack = pStackTrace ?? Environment.StackTrace;
            lock (sLock) Console.WriteLine(pType == LogType.Log ? lText : pType + ": " + lText);
            Application.RaiseLog(lText, lStack, pType);
        }
    }
}
