/*
 * Configuration for the canter station, stored as one file per configuration under the station
 * config path plus "Canter/". WFSet.List loads every file found there through Load. When none
 * exist, it adds one default configuration held in memory and logs a warning. A new configuration
 * gets a timestamped file name and a station named "New CANTER configuration".
 */
using Factory.Application;
using System;
using System.Collections.Generic;

namespace Factory.StationConfig
{
    public class WFCanterStationConfig : WFStationConfig<WFSimulatorStationCanter>
    {
        protected const string C_DEFAULT_NAME = "New CANTER configuration";

        public class WFSet : WFStationConfigSet<WFCanterStationConfig>
        {
            public static WFCanterStationConfig.WFSet List()
            {
                WFCanterStationConfig.WFSet t_Values = new WFCanterStationConfig.WFSet();
                t_Values.list(C_PATH, Load);
                if (t_Values.Values.Count == 0)
                {
                    // This default is not written to disk here; it only exists as a file once save
                    // is called.
                    t_Values.Values.Add(new WFCanterStationConfig());
                    Quarevo.Logger.MbLogger.LogWarning("No CANTER station configuration file found : creating a default one");
                }
                return t_Values;
            }
        }

        protected static readonly string C_FOLDER_NAME = "Canter/";
        protected static readonly string C_PATH = WFConstants.C_STATION_CONFIG_FILE_PATH + C_FOLDER_NAME;


        public static string GenerateFileName()
        {
            // Pattern yyyyMMddTHHmmss, then "_New CANTER configuration" and the config extension.
            // Two configurations created in the same second get the same name.
            return DateTime.Now.ToString("yyyyMMddTHHmmss") + "_" + C_DEFAULT_NAME + WFConstants.C_STATION_CONFIG_FILE_EXT;
        }

        // Constructor
        public WFCanterStationConfig() : base(GenerateFileName(), C_DEFAULT_NAME) { }

        // Constructor
        protected WFCanterStationConfig(string pFileName, string pName = C_DEFAULT_NAME) : base(pFileName, pName) { }

        protected override string getPath()
        {
            return C_PATH;
        }

        public static WFCanterStationConfig Load(string pFileName)
        {
            // A default station is built first and load replaces it only on success. The boolean
            // result is not checked, so a failed load still returns an object holding the default
            // station.
            WFCanterStationConfig t_Value = new WFCanterStationConfig(pFileName, C_DEFAULT_NAME);
            t_Value.load();
            return t_Value;
        }
    }
}
