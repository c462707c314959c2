/*
 * Configuration for the HEADRIG station, stored as separate files in the station config path plus
 * "ScieDeTete/". WFSet.List reads each file there through Load. If that finds none, it puts one
 * unsaved default configuration in the set and logs a warning. New configurations get a
 * timestamped file name and a station named "New HEADRIG configuration".
 */
using Factory.Application;
using System;
using System.Collections.Generic;

namespace Factory.StationConfig
{
    public class WFHeadrigStationConfig : WFStationConfig<WFSimulatorStationHeadrig>
    {
        protected const string C_DEFAULT_NAME = "New HEADRIG configuration";

        public class WFSet : WFStationConfigSet<WFHeadrigStationConfig>
        {
            public static WFHeadrigStationConfig.WFSet List()
            {
                WFHeadrigStationConfig.WFSet t_Values = new WFHeadrigStationConfig.WFSet();
                t_Values.list(C_PATH, Load);
                if (t_Values.Values.Count == 0)
                {
                    // Not persisted here; calling save on the set or on this item writes it to
                    // C_PATH.
                    t_Values.Values.Add(new WFHeadrigStationConfig());
                    Quarevo.Logger.MbLogger.LogWarning("No HEADRIG station configuration file found : creating a default one");
                }
                return t_Values;
            }
        }

        protected static readonly string C_FOLDER_NAME = "ScieDeTete/";
        protected static readonly string C_PATH = WFConstants.C_STATION_CONFIG_FILE_PATH + C_FOLDER_NAME;


        public static string GenerateFileName()
        {
            // Local time formatted yyyyMMddTHHmmss, an underscore, the default name, then the
            // extension. Calls within the same second repeat the name.
            return DateTime.Now.ToString("yyyyMMddTHHmmss") + "_" + C_DEFAULT_NAME + WFConstants.C_STATION_CONFIG_FILE_EXT;
        }

        // Constructor
        public WFHeadrigStationConfig() : base(GenerateFileName(), C_DEFAULT_NAME) { }

        // Constructor
        protected WFHeadrigStationConfig(string pFileName, string pName = C_DEFAULT_NAME) : base(pFileName, pName) { }

        protected override string getPath()
        {
            return C_PATH;
        }

        public static WFHeadrigStationConfig Load(string pFileName)
        {
            // If load fails, the default station from the constructor stays in place, and the
            // object is still returned.
            WFHeadrigStationConfig t_Value = new WFHeadrigStationConfig(pFileName, C_DEFAULT_NAME);
            t_Value.load();
            return t_Value;
        }
    }
}
