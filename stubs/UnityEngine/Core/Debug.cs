// Stand-in for the Unity engine: Debug prints to standard output and feeds Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        private static readonly object sLock = new object();
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        public static void Log(object pMessage) { Write(LogType.Log, pMessage); }
        public static void Log(object pMessage, Object pContext) { Write(LogType.Log, pMessage); }
        public static void LogFormat(string pFormat, params object[] pArgs) { Write(LogType.Log, string.Format(pFormat, pArgs)); }
        public static void LogWarning(object pMessage) { Write(LogType.Warning, pMessage); }
        public static void LogWarning(object pMessage, Object pContext) { Write(LogType.Warning, pMessage); }
        public static void LogWarningFormat(string pFormat, params object[] pArgs) { Write(LogType.Warning, string.Format(pFormat, pArgs)); }
        public static void LogError(object pMessage) { Write(LogType.Error, pMessage); }
        public static void LogError(object pMessage, Object pContext) { Write(LogType.Error, pMessage); }
        public static void LogErrorFormat(string pFormat, params object[] pArgs) { Write(LogType.Error, string.Format(pFormat, pArgs)); }
        public static void LogException(Exception pException) { Write(LogType.Exception, pException?.GetType().Name + ": " + pException?.Message, pException?.StackTrace); }
        public static void LogException(Exception pException, Object pContext) { LogException(pException); }
        public static void LogAssertion(object pMessage) { Write(LogType.Assert, pMessage); }
        public static void Assert(bool pCondition) { if (!pCondition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool pCondition, object pMessage) { if (!pCondition) Write(LogType.Assert, pMessage); }
        public static void DrawLine(Vector3 pStart, Vector3 pEnd) { }
        public static void DrawLine(Vector3 pStart, Vector3 pEnd, Color pColor, float pDuration = 0f, bool pDepthTest = true) { }
        public static void DrawRay(Vector3 pStart, Vector3 pDirection) { }
        public static void DrawRay(Vector3 pStart, Vector3 pDirection, Color pColor, float pDuration = 0f, bool pDepthTest = true) { }
        public static void Break() { }

        private static void Write(LogType pType, object pMessage, string pStackTrace = null)
        {
            string lText = pMessage == null ? "Null" : pMessage.ToString();
            string lStack = pStackTrace ?? Environment.StackTrace;
            lock (sLock) Console.WriteLine(pType == LogType.Log ? lText : pType + ": " + lText);
            Application.RaiseLog(lText, lStack, pType);
        }
    }
}
