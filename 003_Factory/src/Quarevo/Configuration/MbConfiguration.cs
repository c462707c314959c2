/*
 * Merges several loaded configuration sources and a table of registered defaults into one
 * section/key lookup, with typed readers that parse the stored strings. Sources are kept in load
 * order, and that order is the precedence: reads return the first source that holds the key, and
 * only when none does is the default table consulted. Typed getters all go through getKeyValue,
 * parse its string and fall back to a caller default when it is empty or, for vectors and colours,
 * has the wrong number of ';'-separated parts. Writes go to the source that already holds the key,
 * or to the only source when just one is loaded, and save then persists each source.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Quarevo.Configuration
{
    public class MbConfiguration
    {
        /// <summary>
        /// Defaults keyed by section and key joined into one string; each value is stored as the
        /// ToString of the object that was registered.
        /// </summary>
        protected Dictionary<string, string> mDefaultValues;
        /// <summary>
        /// Sources paired with the argument they were loaded from. List order is lookup precedence,
        /// earliest loaded first, and the argument is what load checks for duplicates and what
        /// setConfigurationKeyValue matches.
        /// </summary>
        protected List<KeyValuePair<string, MbIConfiguration>> mConfigurations;

        public MbConfiguration()
        {
            mDefaultValues = new Dictionary<string, string>();
            mConfigurations = new List<KeyValuePair<string, MbIConfiguration>>();
        }

        /// <summary>
        /// Drops all sources and defaults without saving them; afterwards every read ends in
        /// getDefaultValue and comes back empty.
        /// </summary>
        public void clear()
        {
            mDefaultValues.Clear();
            mConfigurations.Clear();
        }


        /// <summary>
        /// pData is both passed to the new source's own load and kept as its identity, so loading
        /// the same argument twice only logs a warning and keeps the first instance. The source is
        /// appended, so it ranks below everything loaded before it.
        /// </summary>
        public void load<T>(string pData) where T : MbIConfiguration, new()
        {
            for (int ii = 0; ii < mConfigurations.Count; ++ii)
            {
                if (mConfigurations[ii].Key == pData)
                {
                    Logger.MbLogger.LogWarning("Configuration using " + pData + " as argument is already loaded");
                    return;
                }
            }
            T lConfiguration = new T();
            lConfiguration.load(pData);
            mConfigurations.Add(new KeyValuePair<string, MbIConfiguration>(pData, lConfiguration));
        }

        /// <summary>
        /// Asks every source to persist itself, in load order; registered defaults are never
        /// written anywhere.
        /// </summary>
        public void save()
        {
            foreach (KeyValuePair<string, MbIConfiguration> lC in mConfigurations)
            {
                lC.Value.save();
            }
        }

        /// <summary>
        /// Walks sources from last to first, so an entry from an earlier source overwrites one from
        /// a later source and the earliest wins, matching getKeyValue. Example: A loaded before B,
        /// both define speed in this section, so A's value is returned. Registered defaults are not
        /// merged in.
        /// </summary>
        public Dictionary<string, string> getSectionValues(string pSection)
        {
            Dictionary<string, string> lResult = new Dictionary<string, string>();
            for (int ii = mConfigurations.Count - 1; ii >= 0; --ii)
            {
                foreach (KeyValuePair<string, string> lKVP in mConfigurations[ii].Value.getSectionValues(pSection))
                {
                    lResult[lKVP.Key] = lKVP.Value; // overrides with more specific configurations
                }
            }
            return lResult;
        }

        public T getKeyValueAsEnum<T>(string pSection, string pKey)
        {
            return getKeyValueAsEnum<T>(pSection, pKey, default(T));
        }

        public T getKeyValueAsEnum<T>(string pSection, string pKey, T pDefault)
        {
            return MbEnumTools.FromString<T>(getKeyValue(pSection, pKey), pDefault, false);
        }

        public bool getKeyValueAsBool(string pSection, string pKey)
        {
            return getKeyValueAsBool(pSection, pKey, false);
        }

        public bool getKeyValueAsBool(string pSection, string pKey, bool pDefault)
        {
            // Only the exact text 1 reads as true; any other non-empty text, such as true or yes,
            // reads as false, and only a missing or empty value yields pDefault.
            string val = getKeyValue(pSection, pKey);
            if (!string.IsNullOrEmpty(val))
            {
                return (val == "1");
            }
            return pDefault;
        }

        public int getKeyValueAsInt(string pSection, string pKey)
        {
            // -1 is returned when the key is absent or its value is empty.
            return getKeyValueAsInt(pSection, pKey, -1);
        }

        public int getKeyValueAsInt(string pSection, string pKey, int pDefault)
        {
            string lString = getKeyValue(pSection, pKey);
            if (!string.IsNullOrEmpty(lString))
            {
                // Convert.ToInt32 throws on text that is not an integer, e.g. 12.5, rather than
                // falling back to pDefault.
                return System.Convert.ToInt32(lString);
            }
            return pDefault;
        }

        public float getKeyValueAsFloat(string pSection, string pKey)
        {
            return getKeyValueAsFloat(pSection, pKey, -1.0f);
        }

        public float getKeyValueAsFloat(string pSection, string pKey, float pDefault)
        {
            string lString = getKeyValue(pSection, pKey);
            if (!string.IsNullOrEmpty(lString))
            {
                return MbUtilities.StringToFloat(lString);
            }
            return pDefault;
        }

        public Vector3 getKeyValueAsVector2(string pSection, string pKey)
        {
            return getKeyValueAsVector2(pSection, pKey, -Vector2.one);
        }

        public Vector2 getKeyValueAsVector2(string pSection, string pKey, Vector2 pDefault)
        {
            // Expects x;y. Example: 0.5;2 gives (0.5, 2), while 1;2;3 or a value with no separator
            // returns pDefault. Each part is parsed with MbUtilities.StringToFloat.
            string lString = getKeyValue(pSection, pKey);
            if (!string.IsNullOrEmpty(lString))
            {
                string[] lSplittedString = lString.Split(new char[] { ';' });
                if (lSplittedString.Length == 2)
                {
                    return new Vector2(MbUtilities.StringToFloat(lSplittedString[0]), MbUtilities.StringToFloat(lSplittedString[1]));
                }
            }
            return pDefault;
        }

        public Vector3 getKeyValueAsVector3(string pSection, string pKey)
        {
            return getKeyValueAsVector3(pSection, pKey, -Vector3.one);
        }

        public Vector3 getKeyValueAsVector3(string pSection, string pKey, Vector3 pDefault)
        {
            return stringToVector3(getKeyValue(pSection, pKey), pDefault);
        }

        /// <summary>
        /// Public so callers can parse x;y;z strings that did not come from a key; exactly three
        /// ';' parts are required, otherwise pDefault is returned.
        /// </summary>
        public Vector3 stringToVector3(string pString, Vector3 pDefault)
        {
            if (!string.IsNullOrEmpty(pString))
            {
                string[] lSplittedString = pString.Split(new char[] { ';' });
                if (lSplittedString.Length == 3)
                {
                    return new Vector3(MbUtilities.StringToFloat(lSplittedString[0]), MbUtilities.StringToFloat(lSplittedString[1]), MbUtilities.StringToFloat(lSplittedString[2]));
                }
            }
            return pDefault;
        }

        /// <summary>
        /// Parts map to x, y, z and w in order and are passed to the Quaternion constructor as
        /// given, with no normalisation here.
        /// </summary>
        public Quaternion stringToQuaternion(string pString, Quaternion pDefault)
        {
            if (!string.IsNullOrEmpty(pString))
            {
                string[] lSplittedString = pString.Split(new char[] { ';' });
                if (lSplittedString.Length == 4)
                {
                    return new Quaternion(MbUtilities.StringToFloat(lSplittedString[0]), MbUtilities.StringToFloat(lSplittedString[1]), MbUtilities.StringToFloat(lSplittedString[2]), MbUtilities.StringToFloat(lSplittedString[3]));
                }
            }
            return pDefault;
        }

        public Color32 getKeyValueAsColor32(string pSection, string pKey)
        {
            return getKeyValueAsColor32(pSection, pKey, new Color32());
        }

        public Color32 getKeyValueAsColor32(string pSection, string pKey, Color32 pDefault)
        {
            string lString = getKeyValue(pSection, pKey);
            if (!string.IsNullOrEmpty(lString))
            {
                string[] lSplittedString = lString.Split(new char[] { ';' });
                if (lSplittedString.Length == 4)
                {
                    // Each part of r;g;b;a goes through Convert.ToByte, so a part outside 0 to
                    // 255, like 300, throws instead of returning pDefault. Example: 255;0;0;255 is
                    // opaque red.
                    return new Color32(System.Convert.ToByte(lSplittedString[0]), System.Convert.ToByte(lSplittedString[1]), System.Convert.ToByte(lSplittedString[2]), System.Convert.ToByte(lSplittedString[3]));
                }
            }
            return pDefault;
        }

        public string getKeyValue(string pSection, string pKey, string pDefault)
        {
            // A missing key comes back as an empty string, after the warning in getDefaultValue,
            // so an empty stored value and an absent key both produce pDefault.
            string lString = getKeyValue(pSection, pKey);
            if (!string.IsNullOrEmpty(lString))
            {
                return lString;
            }
            return pDefault;
        }

        public string getKeyValue(string pSection, string pKey)
        {
            // The first source in load order that has the key answers, even if its value is empty;
            // defaults are consulted only when no source has the key at all.
            foreach (KeyValuePair<string, MbIConfiguration> lC in mConfigurations)
            {
                if (lC.Value.containsSectionKey(pSection, pKey))
                {
                    return lC.Value.getKeyValue(pSection, pKey);
                }
            }
            return getDefaultValue(pSection, pKey);
        }

        public bool hasKey(string pSection, string pKey)
        {
            foreach (KeyValuePair<string, MbIConfiguration> lC in mConfigurations)
            {
                if (lC.Value.containsSectionKey(pSection, pKey))
                {
                    return true;
                }
            }
            // Registered defaults count, so hasKey can be true while no loaded source holds the
            // key.
            return hasDefaulValue(pSection, pKey);
        }

        public bool setKeyValue(string pSection, string pKey, bool pValue)
        {
            // Stored as 1 or 0, the only forms getKeyValueAsBool reads back as true and false.
            int lValue = 0;
            if (pValue)
            {
                lValue = 1;
            }
            return setKeyValue(pSection, pKey, lValue);
        }
        public bool setKeyValue(string pSection, string pKey, int pValue)
        {
            return setKeyValue(pSection, pKey, pValue.ToString());
        }

        public bool setKeyValue(string pSection, string pKey, float pValue)
        {
            // float.ToString uses the current culture, so the stored text follows that culture's
            // decimal separator.
            return setKeyValue(pSection, pKey, pValue.ToString());
        }

        public bool setKeyValue(string pSection, string pKey, long pValue)
        {
            return setKeyValue(pSection, pKey, pValue.ToString());
        }

        public bool setKeyValue(string pSection, string pKey, string pValue)
        {
            // null is rejected with an error, while an empty string is accepted and stored.
            if (pValue != null)
            {
                // Updates the first source that already has the key, which is the same one
                // getKeyValue reads from.
                foreach (KeyValuePair<string, MbIConfiguration> lC in mConfigurations)
                {
                    if (lC.Value.containsSectionKey(pSection, pKey))
                    {
                        lC.Value.setKeyValue(pSection, pKey, pValue);
                        return true;
                    }
                }

                //only one config
                if (mConfigurations.Count == 1)
                {
                    // Reached only when no source has the key and exactly one is loaded; the new
                    // key goes there, and the INI source creates the section if needed.
                    mConfigurations[0].Value.setKeyValue(pSection, pKey, pValue);
                    Logger.MbLogger.LogInfo("Added section " + pSection + " (key: " + pKey + ", value: " + pValue + ") in the unique configuration");
                    return true;
                }
                // With no source or several sources and no existing key, nothing is written and
                // false is returned.
                Logger.MbLogger.LogError("The section " + pSection + " does not exists. SetKeyValue failed (key: " + pKey + ", value: " + pValue + ") because multiples files loaded and can't decide which one to use");
                
                return false;
            }
            Logger.MbLogger.LogError("setKeyValue failed (key: " + pKey + ", value: " + pValue + ")");
            return false;
        }

        /// <summary>
        /// Targets a source by its load argument and bypasses precedence, so an earlier source
        /// holding the same key still wins on read. Because load refuses duplicate arguments, at
        /// most one source matches.
        /// </summary>
        public bool setConfigurationKeyValue(string pConfiguration, string pSection, string pKey, string pValue)
        {
            if (pValue != null)
            {
                bool lFound = false;
                foreach (KeyValuePair<string, MbIConfiguration> lC in mConfigurations)
                {
                    if (lC.Key == pConfiguration)
                    {
                        lC.Value.setKeyValue(pSection, pKey, pValue);
                        lFound = true;
                    }
                }
                if (lFound)
                {
                    return true;
                }
                Logger.MbLogger.LogError("Configuration " + pConfiguration + " does not exist. setConfigurationKeyValue failed (key: " + pKey + ", value: " + pValue + ")");
                return false;
            }
            Logger.MbLogger.LogError("setConfigurationKeyValue failed (key: " + pKey + ", value: " + pValue + ") on configuration " + pConfiguration);

            return false;
        }

        public bool registerDefaultValue(string pSection, string pKey, object pValue)
        {
            if (pValue != null)
            {
                // Dictionary.Add throws if the same section and key were already registered, so
                // each default can be registered once until clear.
                mDefaultValues.Add(pSection + pKey, pValue.ToString());
                return true;
            }
            Logger.MbLogger.LogWarning("Registering a default value that is null " + pSection + " - " + pKey);
            return false;
        }

        /// <summary>
        /// Last step of every read: returns the registered text or, after a logged warning, an
        /// empty string that the typed getters treat as missing.
        /// </summary>
        protected string getDefaultValue(string pSection, string pKey)
        {
            if (mDefaultValues.ContainsKey(pSection + pKey))
            {
                return mDefaultValues[pSection + pKey];
            }
            Logger.MbLogger.LogWarning("Configuration entry [" + pSection + "] " + pKey + " could not be found in both config file and registered default values");
            return string.Empty;
		}

		public bool hasDefaulValue(string pSection, string pKey)
		{
			return mDefaultValues.ContainsKey(pSection + pKey);
		}

	}
}
