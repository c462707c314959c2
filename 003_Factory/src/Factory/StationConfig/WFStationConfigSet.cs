/*
 * An ordered collection of station configurations. list fills it by calling a load delegate for
 * each config file in a folder. save and remove apply that operation to every member, and the JSON
 * methods convert the list to and from a JSON array.
 */
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using System.Collections;
using System.Collections.Generic;

namespace Factory.StationConfig
{
    public class WFStationConfigSet<T> : IEnumerable where T : WFIStationConfig, new()
    {
        public delegate T LoadDelegate(string pFileName);

        public List<T> Values { get; protected set; }

        public WFStationConfigSet()
        {
            Values = new List<T>();
        }

        public void list(string pPath, LoadDelegate pMethod)
        {
            foreach (string tFile in MbUtilities.ListFilesFromFolder(pPath, WFConstants.C_STATION_CONFIG_FILE_EXT, true))
            {
                // The extension is appended to each listed name before the delegate builds the
                // path, and every result is added, including configs whose load failed.
                T t_Value = pMethod(tFile + WFConstants.C_STATION_CONFIG_FILE_EXT);
                Values.Add(t_Value);
            }
        }

        public void save()
        {
            // Goes through the non-generic enumerator, casting each item to T. The per-item
            // boolean results are discarded, so one failure does not stop the rest.
            foreach (T o in this)
            {
                o.save();
            }
        }

        public void remove()
        {
            foreach (T o in this)
            {
                o.remove();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return Values.GetEnumerator();
        }

        public void fromJsonArray(JSONArray pArray)
        {
            // Appends parsed items without clearing Values first, so calling it twice duplicates
            // entries.
            foreach (JSONNode json in pArray)
            {
                Values.Add(MbJsonable.ParseNode<T>(json));
            }
        }

        public JSONArray toJsonArray()
        {
            JSONArray t_Array = new JSONArray();
            foreach (T t_Value in Values)
            {
                // The cast selects MbJsonable's public toJson for each configuration.
                t_Array.Add(((MbJsonable)t_Value).toJson());
            }
            return t_Array;
        }
    }
}
