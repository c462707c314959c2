/*
 * Simulator entry object that decides the running platform and version. It keeps the first
 * constructed instance in a static field that serves the static Platform and PlatformVersion
 * accessors. Both values are read from PlayerPrefs (default 0) first. Then "-platform=" and
 * "-version=" command-line arguments can override them, and any changed value is written back to
 * PlayerPrefs, so it also holds for later runs.
 */
using Quarevo;
using System;
using UnityEngine;

namespace Factory
{
    /// <summary>
    /// Simulator.
    /// </summary>
    public class WFSimulator : MbSimulator
    {
        /// <summary>
        /// PlayerPrefs keys for the stored platform and version.
        /// </summary>
        private const String __PLATFORM_PREF = @"Platform";
        private const String __VERSION_PREF = @"Version";

        /// <summary>
        /// Singleton for handling Engine in OCC MB.
        /// </summary>
        private static WFSimulator s_Instance;
        /// <summary>
        /// These static accessors read through s_Instance, so they need a WFSimulator to have been
        /// constructed.
        /// </summary>
        public static WFPlatform Platform { get { return s_Instance.m_Platform; } }
        public static WFPlatformVersion PlatformVersion { get { return s_Instance.m_Version; } }

        private WFPlatform m_Platform;
        private WFPlatformVersion m_Version;

        public WFSimulator() : base(WFComConstants.C_SIMULATOR_ID)
        {
            // Only the first instance becomes s_Instance. Later instances still read prefs and
            // parse arguments, but the static accessors keep reporting the first instance's
            // values.
            if (s_Instance == null)
            {
                s_Instance = this;
            }

            m_Platform = (WFPlatform)PlayerPrefs.GetInt(__PLATFORM_PREF, 0);
            m_Version = (WFPlatformVersion)PlayerPrefs.GetInt(__VERSION_PREF, 0);

            Debug.Log(@"Platform information " + Platform.ToString() + @" Platform / Version " + PlatformVersion.ToString());

            String[] args = Environment.GetCommandLineArgs();
            // args[0] is the executable path, so a length above 1 means at least one real argument
            // was given.
            if (args.Length > 1)
            {
                ParseArgs(args);
            }
        }

        private void EditPlatform(String arg)
        {
            WFPlatform lOldPlatform = m_Platform;
            // The prefix test in ParseArgs ignores case, but these values must match exactly. For
            // example, "-PLATFORM=ERM" is accepted, while "-platform=erm" leaves the platform
            // unchanged.
            switch (arg)
            {
                case @"ERM":
                    m_Platform = WFPlatform.ERM;
                    break;
                case @"IMMERSION":
                    m_Platform = WFPlatform.IMMERSION;
                    break;
                // The argument TORVELIN selects WFPlatform.ACREOS.
                case @"TORVELIN":
                    m_Platform = WFPlatform.ACREOS;
                    break;
            }
            // PlayerPrefs is written only when the argument actually changed the value.
            if (m_Platform != lOldPlatform)
            {
                PlayerPrefs.SetInt(__PLATFORM_PREF, (int)m_Platform);
                Debug.Log(@"Update platform information : " + m_Platform.ToString());
            }
        }

        private void EditVersion(String arg)
        {
            WFPlatformVersion lOldVersion = m_Version;
            switch(arg)
            {
                case @"STANDARD":
                    m_Version = WFPlatformVersion.STANDARD;
                    break;
                case @"B":
                    m_Version = WFPlatformVersion.B;
                    break;
            }
            // Same as for the platform: an unknown value, or one equal to the current version,
            // leaves PlayerPrefs untouched.
            if (m_Version != lOldVersion)
            {
                PlayerPrefs.SetInt(__VERSION_PREF, (int)m_Version);
                Debug.Log(@"Update version information : " + m_Version.ToString());
            }
        }

        private void ParseArgs(String[] args)
        {
            foreach (String str in args)
            {
                if (str.StartsWith(@"-platform=", true, System.Globalization.CultureInfo.CurrentCulture))
                {
                    // 10 is the length of "-platform=", so the substring is the value after the
                    // equals sign.
                    EditPlatform(str.Substring(10));
                }
                else if (str.StartsWith(@"-version=", true, System.Globalization.CultureInfo.CurrentCulture))
                {
                    // 9 is the length of "-version=".
                    EditVersion(str.Substring(9));
                }
            }
        }
    }
}
