/*
 * Loads key/value translation tables from locale files in one folder under the assets directory.
 * updateLocalesPath scans the folder and keeps the file paths, and a locale's name is its file
 * name without extension. loadLocale parses the matching file into the dictionary that getValue
 * and getValues read. The configuration methods store and restore the folder and the loaded locale
 * name in the "Locale" section. Loading sets the folder before choosing the locale, because
 * loadLocale only searches the paths found by the last scan.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Quarevo.Configuration;
using Quarevo.Logger;

namespace Quarevo.Locale
{
    /// <summary>
    /// Manage parsing locale files in order to apply the requested locale.
    /// </summary>
    public class MbLocale : MbIConfigurable
    {
        /// <summary>
        /// Search pattern for Directory.GetFiles; it matches any file name ending in "ini", with or
        /// without a dot before it.
        /// </summary>
        protected const string C_LOCALE_FILE_EXT = "*ini";
        /// <summary>
        /// Reserved key added after parsing, so the dictionary also records which locale it holds.
        /// </summary>
        protected const string C_LOCALE_KEY = "__Locale";

        protected string mLocalesPath;
        protected List<string> mLocales;
        /// <summary>
        /// Entries of the currently loaded locale; empty until a loadLocale call succeeds.
        /// </summary>
        protected Dictionary<string,string> mLocale;

        public MbLocale()
        {
            mLocales = new List<string>();
            mLocale = new Dictionary<string,string>();
        }

        public MbLocale(string pLocalesPath)
            : this()
        {
            updateLocalesPath(pLocalesPath);
        }
        
        public MbLocale(MbConfiguration pConfig)
            : this()
        {
            loadConfiguration(pConfig);
        }

        public void updateConfiguration(MbConfiguration pConfig)
        {
            if(pConfig != null)
            {
                MbLogger.LogInfo("Updating locale informations");

                pConfig.setKeyValue("Locale", "localesPath", mLocalesPath);
                pConfig.setKeyValue("Locale", "locale", getLoadedLocale());         
            }
        }

        public void loadConfiguration(MbConfiguration pConfig)
        {
            if(pConfig != null)
            {
                MbLogger.LogInfo("Loading locale informations");

                updateLocalesPath(pConfig.getKeyValue("Locale", "localesPath"));
                loadLocale(pConfig.getKeyValue("Locale", "locale"));
            }
        }

        public void updateLocalesPath(string pLocalesPath)
        {
            mLocalesPath = pLocalesPath;
            mLocales.Clear();
            // The assets directory and the relative path are joined by plain concatenation, so the
            // configured path must carry any separator it needs. Only the top folder is scanned,
            // and the previous list is discarded first.
            foreach (string lFilePath in Directory.GetFiles(MbUtilities.GetAssetsDirectory()+mLocalesPath, C_LOCALE_FILE_EXT, SearchOption.TopDirectoryOnly))
                mLocales.Add(lFilePath);
        }

        public List<string> getAvailableLocales()
        {
            List<string> lLocales = new List<string>();
            foreach (string lFilePath in mLocales)
                lLocales.Add(Path.GetFileNameWithoutExtension(lFilePath));
            return lLocales;
        }

        /// <summary>
        /// Returns false and keeps the current entries when no scanned file is named pLocale;
        /// otherwise the old entries are replaced. Example: the line "  title = Hello=World" gives
        /// key "title" and value " Hello=World". The key stops at the first space or '=', and the
        /// value is everything after the first '=', including spaces and later '=' signs.
        /// </summary>
        public bool loadLocale(string pLocale)
        {
            foreach (string lFilePath in mLocales)
            {
                if (Path.GetFileNameWithoutExtension(lFilePath) == pLocale)
                {
                    // clear the current dictionnary and parse new locale file
                    mLocale.Clear();
                    StreamReader lStream = new StreamReader(lFilePath);
                    // format : blabla=blabla # comment  (multiple = are managed by adding them to value)
                    Regex lRegExpLocale = new Regex(@"^\s*([^=\s]*)[^=]*=(.*)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                    while(!lStream.EndOfStream)
                    {
                        string lLine = lStream.ReadLine();
                        // Empty lines are skipped, and a line without '=' fails the match and is
                        // ignored too.
                        if (lLine != string.Empty)
                        {
                            Match lMatch = lRegExpLocale.Match(lLine);
                            if (lMatch.Success)
                            {
                                // add new locale key to the dictionnary
                                if (!mLocale.ContainsKey(lMatch.Groups[1].Value))
                                    mLocale.Add(lMatch.Groups[1].Value, lMatch.Groups[2].Value);
                                else
                                    MbLogger.LogError("Adding same locale key " + lMatch.Groups[1].Value + " twice. Duplicate ignored");
                            }
                        }
                    }
                    // for future referer
                    mLocale.Add(C_LOCALE_KEY, pLocale);
                    MbLogger.LogInfo("Loaded locale " + pLocale);
                    // close file
                    lStream.Close();
                    return true;
                }
            }
            return false;
        }

        public string getLoadedLocale()
        {
            if(mLocale.ContainsKey(C_LOCALE_KEY))
                return mLocale[C_LOCALE_KEY];
            // Empty string when no locale has been loaded yet.
            return string.Empty;
        }

        public string getValue(string pKey)
        {
            if( mLocale.ContainsKey(pKey) )
                return mLocale[pKey];
            // A missing key gives an empty string rather than an exception.
            return string.Empty;
        }

        /// <summary>
        /// Each row is {key, value} in dictionary enumeration order; the reserved locale-name entry
        /// is included.
        /// </summary>
        public string[][] getValues()
        {
            string[][] lValues = new string[mLocale.Count][];
            int lIndex = 0;
            foreach (KeyValuePair<string, string> lKeyValue in mLocale)
                lValues[lIndex++] = new string[2] { lKeyValue.Key, lKeyValue.Value };
            return lValues; 
        }
    }
}
