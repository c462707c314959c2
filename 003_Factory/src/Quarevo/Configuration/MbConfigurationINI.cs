/*
 * Reads a simple INI text file into in-memory sections of key/value pairs, serves lookups and
 * edits on them, and writes them back to the same file. load parses line by line and tracks the
 * current section, so each following key line is added to it. It runs at most once per instance,
 * and the file name it stores is both the loaded flag and the target of save. save first prunes
 * older copies and writes a timestamped copy of the existing file through MbUtilities, then
 * rewrites the file from the sections. Sections and keys are nested classes held in dictionaries,
 * with their names trimmed when added.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quarevo.Logger;

namespace Quarevo.Configuration
{
	public class MbConfigurationINI : MbIConfiguration
	{
        /// <summary>
        /// Sections by trimmed name; a section header repeated in the file merges into one entry.
        /// </summary>
        protected Dictionary<string, MbIniSection> mSections;
        /// <summary>
        /// Null or empty until load succeeds; save refuses to write without it.
        /// </summary>
        protected string mFileName;


        public MbConfigurationINI()
        {
            mSections = new Dictionary<string, MbIniSection>();
        }

        public string getName()
        {
            return mFileName;
        }

        public void load(string pFileName)
        {
            // Requires the file to exist and this instance to be unloaded; a second call, for any
            // file, logs an error and leaves the current content untouched.
            if (File.Exists(pFileName) && string.IsNullOrEmpty(mFileName))
            {
                MbIniSection section = null;
                StreamReader stream = new StreamReader(pFileName);
                // Lines whose first non-blank character is #. They are matched only to be skipped,
                // so comments are not kept in memory and save does not write them back.
                Regex commentRegex = new Regex(@"^([\s]*#.*)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                // A bracketed name with whitespace allowed around it; group 1 is the name without
                // brackets or outer spaces, e.g. '  [ video ] ' gives video.
                Regex sectionRegex = new Regex(@"^[\s]*\[[\s]*([^\[\s].*[^\s\]])[\s]*\][\s]*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                // Group 1 is the first run of characters before any space or =, and group 2 is all
                // text after the first =, untrimmed. Example: '  speed x = 5' gives key speed and
                // value ' 5', and the words between the key and = are dropped.
                Regex keyRegex = new Regex(@"^\s*([^=\s]*)[^=]*=(.*)", RegexOptions.Multiline | RegexOptions.IgnoreCase);

                while (!stream.EndOfStream)
                {
                    string line = stream.ReadLine();
                    // Only truly empty lines are skipped here; a whitespace-only line inside a
                    // section reaches addKey, which ignores it once trimmed.
                    if (line != string.Empty)
                    {
                        Match match = null;

                        // Order matters: comments are tested first, so '# a = b' is not read as a
                        // key, and sections before keys, so a bracketed line containing = opens a
                        // section.
                        if (commentRegex.Match(line).Success)
                        {
                            match = commentRegex.Match(line);
                        }
                        else if (sectionRegex.Match(line).Success)
                        {
                            match = sectionRegex.Match(line);
                            section = addSection(match.Groups[1].Value);
                        }
                        else if (keyRegex.Match(line).Success && section != null)
                        {
                            // A repeated key in the same section reuses the existing entry, so the
                            // later value overwrites the earlier one.
                            match = keyRegex.Match(line);
                            MbIniSection.MbIniKey key = section.addKey(match.Groups[1].Value);
                            if (key != null)
                            {
                                key.setValue(match.Groups[2].Value);
                            }
                        }
                        else if (section != null)
                        {
                            // A line with no = inside a section becomes a key with a null value,
                            // which save writes back as name=.
                            section.addKey(line);
                        }
                        else
                        {
                            // Key lines before the first section header also land here, since they
                            // have no section to join.
                            Logger.MbLogger.LogDebug(string.Format("Skipping unknown type of data: {0}", line));
                        }
                    }
                }

                stream.Close();

                // Set only after the whole file has been read, marking the instance as loaded.
                mFileName = pFileName;
            }
            else
            {
                if (string.IsNullOrEmpty(mFileName))
                {
                    Logger.MbLogger.LogError("Cannot load config file " + pFileName);
                }
                else
                {
                    Logger.MbLogger.LogError("Cannot load config file " + pFileName + " or configuration already loaded " + mFileName);
                }
            }
        }

        public void save()
        {
            if (!string.IsNullOrEmpty(mFileName))
            {
                Logger.MbLogger.LogInfo("Saving configuration file " + mFileName);
                // Older copies sharing the file's base name and extension are pruned first, as the
                // argument notes describe, and then the current file is copied with a
                // _yyyyMMddTHHmmss suffix before it is overwritten.
                MbUtilities.RemoveOldestFilesFromFolder(Path.GetDirectoryName(mFileName),  // Path denoting a relative or absolute directory.
                                                        Path.GetExtension(mFileName),      // The desired extension of the files to remove.
                                                        Path.GetFileName(mFileName).Replace(Path.GetExtension(mFileName), ""),  // The prefix that the file must begin with.
                                                        10);                            // The maximum number of files that should be left in the folder.
                MbUtilities.CopyFileAndAppendToName(mFileName, "_" + DateTime.Now.ToString("yyyyMMddTHHmmss"));
                // false means overwrite, not append. The file is regenerated from memory in
                // dictionary enumeration order, so the original layout and spacing are not
                // preserved.
                StreamWriter stream = new StreamWriter(mFileName, false);

                foreach (MbIniSection section in getSections())
                {
                    stream.WriteLine(string.Format("[{0}]", section.getName()));

                    foreach (MbIniSection.MbIniKey key in section.getKeys())
                    {
                        // Null values from keys read without = also take this branch, because null
                        // differs from the empty string, and string.Format prints null as nothing,
                        // so either branch writes name= for a missing value.
                        if (key.getValue() != string.Empty)
                        {
                            stream.WriteLine(string.Format("{0}={1}", key.getName(), key.getValue()));
                        }
                        else
                        {
                            stream.WriteLine(string.Format("{0}=", key.getName()));
                        }
                    }
                    // Blank line between sections; load skips it on the next read.
                    stream.WriteLine();
                }

                stream.Close();       
            }
            else
            {
                Logger.MbLogger.LogWarning("Can't save a configuration that is not loaded first");
            }
        }

        public bool containsSectionKey(string pSection, string pKey)
        {
            MbIniSection section = getSection(pSection);
	
            // getSection trims the section name, but the key is matched exactly as passed.
            return section != null && section.containsKey(pKey);	
        }

        protected ICollection getSections()
        {
            return mSections.Values;
        }

        /// <summary>
        /// Returns the existing section for a name already present, so load can reopen a header
        /// seen earlier and calls can repeat without duplicates.
        /// </summary>
        public MbIniSection addSection(string pSection)
        {
            MbIniSection section = null;
            pSection = pSection.Trim();

            if (mSections.ContainsKey(pSection))
            {
                section = mSections[pSection];
            }
            else
            {
                section = new MbIniSection(pSection);
                mSections[pSection] = section;
            }

            return section;
        }

        /// <summary>
        /// Returns false when no section has the trimmed name.
        /// </summary>
        public bool removeSection(string pSection)
        {
            pSection = pSection.Trim();
            return removeSection(getSection(pSection));
        }

        public bool removeSection(MbIniSection pSection)
        {
            if (pSection != null)
            {
                try
                {
                    mSections.Remove(pSection.getName());
                    return true;
                }
                catch (Exception e)
                {
                    Logger.MbLogger.LogError("Remove section failed : " + e.Message);
                }
            }

            return false;
        }

        public void removeAllSections()
        {
            mSections.Clear();
        }

        /// <summary>
        /// Returns a fresh dictionary, empty for an unknown section, so callers can change it
        /// without touching stored keys; values may be null for keys loaded without =.
        /// </summary>
        public Dictionary<string, string> getSectionValues(string pSection)
        {
            MbIniSection section = getSection(pSection);

            if (section != null)
            {
                Dictionary<string, string> keyValues = new Dictionary<string, string>();

                foreach (KeyValuePair<string, MbIniSection.MbIniKey> pair in section)
                {
                    keyValues[pair.Key] = pair.Value.getValue();
                }

                return keyValues;
            }

            return new Dictionary<string, string>();
        }

        public MbIniSection getSection(string pSection)
        {
            MbIniSection section = null;
            pSection = pSection.Trim();

            if (mSections.ContainsKey(pSection))
            {
                section = mSections[pSection];
            }

            return section;
        }

        /// <summary>
        /// Empty string when the section or key is absent; a key loaded without = returns null
        /// instead, and MbConfiguration treats both as missing.
        /// </summary>
        public string getKeyValue(string pSection, string pKey)
        {
            string val = string.Empty;
            MbIniSection section = getSection(pSection);

            if (section != null)
            {
                MbIniSection.MbIniKey key = section.getKey(pKey);
                if (key != null)
                {
                    val = key.getValue();
                }
            }
            return val;
        }

        public bool setKeyValue(string pSection, string pKey, string pValue)
        {
            // Empty section or key names are refused with false; otherwise anything missing is
            // created, the value is set and true is returned.
            if (pSection != string.Empty && pKey != string.Empty)
            {
                MbIniSection section = getSection(pSection);

                if (section != null)
                {
                    MbIniSection.MbIniKey key = section.getKey(pKey);

                    if (key == null)
                    {
                        key = section.addKey(pKey);
                    }

                    key.setValue(pValue);
                }
                else
                {
                    // Creates the missing section and recurses once; the second call finds it and
                    // takes the branch above.
                    addSection(pSection);
                    setKeyValue(pSection, pKey, pValue);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Keys by trimmed name; enumerating a section yields the KeyValuePair&lt;string,
        /// MbIniKey&gt; entries of that dictionary, which getSectionValues depends on.
        /// </summary>
        public class MbIniSection : IEnumerable
        {
            private string mName;
            private Dictionary<string, MbIniKey> mKeys;

            /// <summary>
            /// protected internal limits construction to this assembly or derived types, so
            /// sections are normally obtained through addSection.
            /// </summary>
            protected internal MbIniSection(string pSectionName)
            {
                mName = pSectionName;
                mKeys = new Dictionary<string, MbIniKey>();
            }

            public IEnumerator GetEnumerator()
            {
                return mKeys.GetEnumerator();
            }

            public bool containsKey(string pKey)
            {
                return mKeys.ContainsKey(pKey);
            }

            public ICollection getKeys()
            {
                return mKeys.Values;
            }

            public string getName()
            {
                return mName;
            }

            /// <summary>
            /// Returns null for a name that is empty after trimming, and returns the existing key,
            /// keeping its value, for a repeated name.
            /// </summary>
            public MbIniKey addKey(string pKey)
            {
                pKey = pKey.Trim();
                MbIniKey key = null;

                if (pKey.Length != 0)
                {
                    if (mKeys.ContainsKey(pKey))
                    {
                        key = mKeys[pKey];
                    }
                    else
                    {
                        key = new MbIniKey(pKey);
                        mKeys[pKey] = key;
                    }
                }

                return key;
            }

            public bool removeKey(string pKey)
            {
                return removeKey(getKey(pKey));
            }

            public bool removeKey(MbIniKey pKey)
            {
                if (pKey != null)
                {
                    try
                    {
                        mKeys.Remove(pKey.getName());
                        return true;
                    }
                    catch (Exception e)
                    {
                        Logger.MbLogger.LogError("Error in INI Section : " + e.Message);
                    }
                }

                return false;
            }

            public void removeAllKeys()
            {
               mKeys.Clear();
            }

            /// <summary>
            /// Trims the name before lookup and returns null when no key has that name.
            /// </summary>
            public MbIniKey getKey(string pKey)
            {
                pKey = pKey.Trim();
                MbIniKey key = null;

                if (mKeys.ContainsKey(pKey))
                {
                    key = mKeys[pKey];
                }

                return key;
            }

            public class MbIniKey
            {
                private string mName;
                /// <summary>
                /// Stays null until setValue is called.
                /// </summary>
                private string mValue;

                protected internal MbIniKey(string pName)
                {
                    mName = pName;
                }

                public string getName()
                {
                    return mName;
                }

                public string getValue()
                {
                    return mValue;
                }

                public void setValue(string pValue)
                {
                    mValue = pValue;
                }
            }
        }
    }
}
