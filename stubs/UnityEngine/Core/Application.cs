// Stand-in for the Unity engine: Application, with its paths set by the host (SetPaths) and Quit ending the run loop.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;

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
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static string productName { get; set; } = "Factory";
        public static string companyName { get; set; } = "Factory";
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "stand-in"; } }
        public static string identifier { get { return "com.factory"; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static RuntimePlatform platform { get { return Environment.OSVersion.Platform == PlatformID.Win32NT ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void Quit() { Quit(0); }
        public static void Quit(int pExitCode)
        {
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            Engine.QuitRequested = true;
        }
        public static void OpenURL(string pUrl) { Debug.Log("OpenURL: " + pUrl); }

        internal static void RaiseQuitting() { quitting?.Invoke(); }
        internal static void RaiseLog(string pText, string pStack, LogType pType)
        {
            logMessageReceivedThreaded?.Invoke(pText, pStack, pType);
            if (logMessageReceived != null) Engine.OnMainThread(() => logMessageReceived?.Invoke(pText, pStack, pType));
        }
    }
}
