// Stand-in for the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        private static Dictionary<string, string> sValues;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (sValues != null) return sValues;
                sValues = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var lLine in File.ReadAllLines(FilePath))
                    {
                        int i = lLine.IndexOf('=');
                        if (i > 0) sValues[Unescape(lLine.Substring(0, i))] = Unescape(lLine.Substring(i + 1));
                    }
                return sValues;
            }
        }
        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e"); }
        private static string Unescape(string s) { return s.Replace("\\e", "=").Replace("\\n", "\n").Replace("\\\\", "\\"); }

        internal static void Reload() { sValues = null; }
        public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "=" + Escape(p.Value))); }
        /// <summary>
        /// Writes the whole file on every set, unlike Unity, which keeps set values in memory and
        /// writes them only on Save or when the application quits.
        /// </summary>
        private static void Put(string pKey, string pValue) { Values[pKey] = pValue; Save(); }

        public static bool HasKey(string pKey) { return Values.ContainsKey(pKey); }
        public static void SetInt(string pKey, int pValue) { Put(pKey, pValue.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string pKey, string pValue) { Put(pKey, pValue); }
        public static int GetInt(string pKey, int pDefault = 0) { return Values.TryGetValue(pKey, out var s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : pDefault; }
        public static float GetFloat(string pKey, float pDefault = 0f) { return Values.TryGetValue(pKey, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : pDefault; }
        public static string GetString(string pKey, string pDefault = "") { return Values.TryGetValue(pKey, out var s) ? s : pDefault; }
    }
}
