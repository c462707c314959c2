/*
 * Generic station configuration that pairs a file name with a station of type T. load, save and
 * remove all use the file at getPath() + FileName. load parses through WFJsonableObject.fromString
 * and keeps the result only if it is a T, and save writes the station's indented JSON. toJson and
 * parseJson nest the file name and station JSON inside an enclosing object, which
 * WFStationConfigSet uses for JSON arrays.
 */
using Factory.Application;
using Factory.Com;
using Quarevo.Tools;
using System;

namespace Factory.StationConfig
{
    public abstract class WFStationConfig<T> : WFIStationConfig where T : WFSimulatorStation, new()
    {
        private const string TAG_FILENAME = "filename";
        private const string TAG_STATION = "station";

        public string FileName { get; protected set; }
        public T Station { get; protected set; }

        // Constructor
        public WFStationConfig(string pFileName, string pName)
        {
            FileName = pFileName;

            // The new() constraint lets every configuration start with a named default station, so
            // Station is set before any load.
            T t_Value = new T();
            t_Value.setName(pName);
            Station = t_Value;
        }

        public override bool load()
        {
            // fromString returns a WFErrorObject on any read or parse failure. The as-cast turns
            // that into null, as it does a valid object of another station type.
            T t_value = WFJsonableObject.fromString(MbUtilities.ReadFileContent(getPath() + FileName)) as T;

            if (t_value == null)
            {
                Quarevo.Logger.MbLogger.LogError("Fail to load station configuration " + FileName + " from " + getPath());
                return false;
            }
            Quarevo.Logger.MbLogger.LogInfo("Station configuration loaded " + FileName + " from " + getPath());
            // Station is replaced only on success; FileName never changes here.
            Station = t_value;

            return true;
        }

        public override bool save()
        {
            try
            {
                // Exceptions from writing are caught below, so a failure comes back as false
                // instead of propagating.
                MbUtilities.WriteFileContent(getPath() + FileName, Station.toNiceString());
                Quarevo.Logger.MbLogger.LogInfo("Station configuation saved " + FileName + " from " + getPath());
                return true;
            }
            catch (Exception e)
            {
                Quarevo.Logger.MbLogger.LogError("Fail to write file " + FileName + " into " + getPath() + " - " + e);
                return false;
            }
        }

        public override bool remove()
        {
            try
            {
                // Exceptions from the delete are caught and reported as false.
                MbUtilities.DeleteFile(getPath() + FileName);
                Quarevo.Logger.MbLogger.LogWarning("Station configuation removed " + FileName + " from " + getPath());
                return true;
            }
            catch (Exception e)
            {
                Quarevo.Logger.MbLogger.LogError("Fail to remove file " + FileName + " into " + getPath() + " - " + e);
                return false;
            }
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            // The file name is stored inside the JSON as well, and parseJson restores it from
            // there.
            pJson.Add(TAG_FILENAME, new JSONData(FileName));
            pJson.Add(TAG_STATION, Station.toJson());

            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            FileName = pJson[TAG_FILENAME];
            // fromJsonSafe yields null when the station node cannot be built or is another type,
            // so Station can be null after parsing.
            Station = WFJsonableObject.fromJsonSafe<T>(pJson[TAG_STATION].AsObject);
        }
    }
}
