/*
 * Message ID 9 carries the station configuration for three station types, headrig, headrig G4 and
 * canter, each as a file name and a set serialized to JSON array text. BuildData packs six
 * key/value pairs; ExtractData reads the same six keys from a received MbNetworkMessage and
 * returns the file names and rebuilt sets through ref parameters. The key strings in both methods
 * must stay identical, and they are also the ones NET_MSG_UPDATE_CONFIGURATION uses.
 */
using System.Collections.Generic;

using Factory.StationConfig;

using Quarevo.NetworkLink;
using Quarevo.Tools;

namespace Factory.Network {
    public static class NET_MSG_GET_CONFIGURATION {

        /*** MEMBERS ***/
        public static readonly int ID = 9;

        /*** METHODS ***/
        public static List<KeyValuePair<string, object>> BuildData(string pConfFileNameHeadrig,
                                                                   string pConfFileNameHeadrigG4,
                                                                   string pConfFileNameCanter) {
            var lData = new List<KeyValuePair<string, object>>();

            lData.Add(new KeyValuePair<string, object>("CONF_FILENAME_HEADRIG", pConfFileNameHeadrig));
            // The set is not a parameter: it comes from the static WFSet.List() of each station
            // type, turned into a JSON array and then into text.
            lData.Add(new KeyValuePair<string, object>("CONF_SET_HEADRIG", WFHeadrigStationConfig.WFSet.List().toJsonArray().ToString()));

            lData.Add(new KeyValuePair<string, object>("CONF_FILENAME_HEADRIG_G4", pConfFileNameHeadrigG4));
            lData.Add(new KeyValuePair<string, object>("CONF_SET_HEADRIG_G4", WFHeadrigG4StationConfig.WFSet.List().toJsonArray().ToString()));

            lData.Add(new KeyValuePair<string, object>("CONF_FILENAME_CANTER", pConfFileNameCanter));
            lData.Add(new KeyValuePair<string, object>("CONF_SET_CANTER", WFCanterStationConfig.WFSet.List().toJsonArray().ToString()));


            return lData;
        }

        public static void ExtractData(MbNetworkMessage pMessage,
                                       ref WFHeadrigStationConfig.WFSet pConfSetHeadrig,
                                       ref string pConfFileNameHeadrig,
                                       ref WFHeadrigG4StationConfig.WFSet pConfSetHeadrigG4,
                                       ref string pConfFileNameHeadrigG4,
                                       ref WFCanterStationConfig.WFSet pConfSetCanter,
                                       ref string pConfFileNameCanter) {
            pConfFileNameHeadrig = pMessage.getDataAsString("CONF_FILENAME_HEADRIG");
            // A new WFSet is made before filling, so a set passed in by ref is replaced, not
            // merged into.
            pConfSetHeadrig = new WFHeadrigStationConfig.WFSet();
            // JSON.Parse turns the text back into a node, and AsArray hands its array view to
            // fromJsonArray.
            pConfSetHeadrig.fromJsonArray(JSON.Parse(pMessage.getDataAsString("CONF_SET_HEADRIG")).AsArray);
            
            pConfFileNameHeadrigG4 = pMessage.getDataAsString("CONF_FILENAME_HEADRIG_G4");
            pConfSetHeadrigG4 = new WFHeadrigG4StationConfig.WFSet();
            pConfSetHeadrigG4.fromJsonArray(JSON.Parse(pMessage.getDataAsString("CONF_SET_HEADRIG_G4")).AsArray);

            pConfFileNameCanter = pMessage.getDataAsString("CONF_FILENAME_CANTER");
            pConfSetCanter = new WFCanterStationConfig.WFSet();
            pConfSetCanter.fromJsonArray(JSON.Parse(pMessage.getDataAsString("CONF_SET_CANTER")).AsArray);
        }
    }
}
