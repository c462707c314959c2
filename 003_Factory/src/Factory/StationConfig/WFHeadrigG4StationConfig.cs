/*
 * Configuration for the HEADRIG_G4 station, one file each under the station config path plus
 * "HEADRIG_G4/". WFSet.List passes Load to the generic set to read every file in that folder. If
 * nothing loads, it adds one unsaved default and warns. New configurations are named "New
 * HEADRIG_G4 configuration" with a file name that starts with the current local time.
 */
using Factory.Application;
using System;
using System.Collections.Generic;

namespace Factory.StationConfig
{
    public class WFHeadrigG4StationConfig : WFStationConfig<WFSimulatorStationHeadrigG4>
    {
        protected const string C_DEFAULT_NAME = "New HEADRIG_G4 configuration";

        public class WFSet : WFStationConfigSet<WFHeadrigG4StationConfig>
        {
            public static WFHeadrigG4StationConfig.WFSet List()
            {
                WFHeadrigG4StationConfig.WFSet t_Values = new WFHeadrigG4StationConfig.WFSet();
                t_Values.list(C_PATH, Load);
                if (t_Values.Values.Count == 0)
                {
                    // Exists only in memory until save writes it under C_PATH.
                    t_Values.Values.Add(new WFHeadrigG4StationConfig());
                    Quarevo.Logger.MbLogger.LogWarning("No HEADRIG_G4 station configuration file found : creating a default one");
                }
                return t_Values;
            }
        }

        protected static readonly string C_FOLDER_NAME = "HEADRIG_G4/";
        protected static readonly string C_PATH = WFConstants.C_STATION_CONFIG_FILE_PATH + C_FOLDER_NAME;


        public static string GenerateFileName()
        {
            // Second-resolution timestamp plus "_New HEADRIG_G4 configuration" plus the extension.
            // Creating two within one second yields identical file names.
            return DateTime.Now.ToString("yyyyMMddTHHmmss") + "_" + C_DEFAULT_NAME + WFConstants.C_STATION_CONFIG_FILE_EXT;
        }

        // Constructor
        public WFHeadrigG4StationConfig() : base(GenerateFileName(), C_DEFAULT_NAME) { }

        // Constructor
        protected WFHeadrigG4StationConfig(string pFileName, string pName = C_DEFAULT_NAME) : base(pFileName, pName) { }

        protected override string getPath()
        {
            return C_PATH;
        }

        public static WFHeadrigG4StationConfig Load(string pFileName)
        {
            // load's boolean is ignored: on failure the object keeps its freshly built default
            // station and is returned anyway.
            WFHeadrigG4StationConfig t_Value = new WFHeadrigG4StationConfig(pFileName, C_DEFAULT_NAME);
            t_Value.load();
            return t_Value;
        }
    }
}
