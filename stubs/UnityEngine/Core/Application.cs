// Stand-in for the Unity engine: Application, with its paths set by the host (SetPaths) and Quit ending the run loop.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        private static string sDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");
        private static string sPersistentDataPath = Path.Combine(Path.GetTempPath(), "FactoryPersistent");

        /// <summary>Host hook: where the player's data (Assets, StreamingAssets below it) and its persistent files are.</summary>
        public static void SetPaths(string pDataPath, string pPersistentDataPath)
        {
            sDataPath = Path.GetFullPath(pDataPath).Replace('\\', '/').TrimEnd('/');
            sPersistentDataPath = Path.GetFullPath(pPersistentDataPath).Replace('\\', '/').TrimEnd('/');
            PlayerPrefs.Reload();
        }

        public static string dataPath { get { return sDataPath; } }
        public static string streamingAssetsPath { get { return sDataPath + "/StreamingAssets"; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(sPersistentDataPath); return sPersistentDataPath; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// This is English unless the host sets it, where Unity reads the language from the
        /// operating system and has no setter.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static void Quit() { Quit(0); }
        /// <summary>
        /// The exit code is not kept; only the flag that ends the run loop is set.
        /// </summary>
        public static void Quit(int pExitCode)
        {
            Engine.QuitRequested = true;
        }

        internal static void RaiseLog(string pText, string pStack, LogType pType)
        {
            logMessageReceivedThreaded?.Invoke(pText, pStack, pType);
            if (logMessageReceived != null) Engine.OnMainThread(() => logMessageReceived?.Invoke(pText, pStack, pType));
        }
    }
}
