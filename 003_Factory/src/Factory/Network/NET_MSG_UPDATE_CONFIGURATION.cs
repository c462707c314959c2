/*
 * Message ID 8 sends a configuration update for three station types, headrig, headrig G4 and
 * canter. For each type it carries the set of entries, a second set under an RM_ key, and the
 * configuration file name, nine key/value pairs in all. ExtractData reads the same nine keys and
 * hands back nine values through ref parameters, building six new WFSets from JSON array text. The
 * CONF_SET_ and CONF_FILENAME_ keys match those of NET_MSG_GET_CONFIGURATION.
 */
using System.Collections.Generic;

using Factory.StationConfig;

using Quarevo.NetworkLink;
using Quarevo.Tools;

namespace Factory.Network {
    public static class NET_MSG_UPDATE_CONFIGURATION {

        /*** MEMBERS ***/
        public static readonly int ID = 8;

        /*** METHODS ***/
        public static List<KeyValuePair<string, object>> BuildData(WFHeadrigStationConfig.WFSet pConfSetHeadrig,
                                                                   WFHeadrigStationConfig.WFSet pRemovedConfSetHeadrig,
                                                                   string pConfFileNameHeadrig,
                                                                   WFHeadrigG4StationConfig.WFSet pConfSetHeadrigG4,
                                                                   WFHeadrigG4StationConfig.WFSet pRemovedConfSetHeadrigG4,
                                                                   string pConfFileNameHeadrigG4,
                                                                   WFCanterStationConfig.WFSet pConfSetCanter,
                                                                   WFCanterStationConfig.WFSet pRemovedConfSetCanter,
                                                                   string pConfFileNameCanter) {
            // Pairs are grouped per station type as set, RM_ set, file name; ExtractData looks
            // each value up by key, not by position.
            var lData = new List<KeyValuePair<string, object>>();

            // Each of the six sets is dereferenced without a check, so all must be non-null; the
            // file names are added as given.
            lData.Add(new KeyValuePair<string, object>("CONF_SET_HEADRIG", pConfSetHeadrig.toJsonArray().ToString()));
            // The RM_ set is serialized exactly like the main set, which lets ExtractData rebuild
            // it with the same WFSet type.
            lData.Add(new KeyValuePair<string, object>("RM_CONF_SET_HEADRIG", pRemovedConfSetHeadrig.toJsonArray().ToString()));
            lData.Add(new KeyValuePair<string, object>("CONF_FILENAME_HEADRIG", pConfFileNameHeadrig));

            lData.Add(new KeyValuePair<string, object>("CONF_SET_HEADRIG_G4", pConfSetHeadrigG4.toJsonArray().ToString()));
            lData.Add(new KeyValuePair<string, object>("RM_CONF_SET_HEADRIG_G4", pRemovedConfSetHeadrigG4.toJsonArray().ToString()));
            lData.Add(new KeyValuePair<string, object>("CONF_FILENAME_HEADRIG_G4", pConfFileNameHeadrigG4));

            lData.Add(new KeyValuePair<string, object>("CONF_SET_CANTER", pConfSetCanter.toJsonArray().ToString()));
            lData.Add(new KeyValuePair<string, object>("RM_CONF_SET_CANTER", pRemovedConfSetCanter.toJsonArray().ToString()));
            lData.Add(new KeyValuePair<string, object>("CONF_FILENAME_CANTER", pConfFileNameCanter));

            return lData;
        }

        public static void ExtractData(MbNetworkMessage pMessage,
                                       ref WFHeadrigStationConfig.WFSet pConfSetHeadrig,
                                       ref WFHeadrigStationConfig.WFSet pRemovedConfSetHeadrig,
                                       ref string pConfFileNameHeadrig,
                                       ref WFHeadrigG4StationConfig.WFSet pConfSetHeadrigG4,
                                       ref WFHeadrigG4StationConfig.WFSet pRemovedConfSetHeadrigG4,
                                       ref string pConfFileNameHeadrigG4,
                                       ref WFCanterStationConfig.WFSet pConfSetCanter,
                                       ref WFCanterStationConfig.WFSet pRemovedConfSetCanter,
                                       ref string pConfFileNameCanter) {
            // Every ref set is assigned a fresh WFSet, so sets supplied by the caller are replaced
            // rather than filled or merged.
            pConfFileNameHeadrig = pMessage.getDataAsString("CONF_FILENAME_HEADRIG");
            pConfSetHeadrig = new WFHeadrigStationConfig.WFSet();
            // AsArray lets a payload that is not an array reach fromJsonArray. What the set does
            // with it depends on fromJsonArray.
            pConfSetHeadrig.fromJsonArray(JSON.Parse(pMessage.getDataAsString("CONF_SET_HEADRIG")).AsArray);
            // The RM_ set is rebuilt from its own key into its own new object, separate from the
            // main set.
            pRemovedConfSetHeadrig = new WFHeadrigStationConfig.WFSet();
            pRemovedConfSetHeadrig.fromJsonArray(JSON.Parse(pMessage.getDataAsString("RM_CONF_SET_HEADRIG")).AsArray);

            // The headrig G4 group repeats the same three steps under its own keys.
            pConfFileNameHeadrigG4 = pMessage.getDataAsString("CONF_FILENAME_HEADRIG_G4");
            pConfSetHeadrigG4 = new WFHeadrigG4StationConfig.WFSet();
            pConfSetHeadrigG4.fromJsonArray(JSON.Parse(pMessage.getDataAsString("CONF_SET_HEADRIG_G4")).AsArray);
            pRemovedConfSetHeadrigG4 = new WFHeadrigG4StationConfig.WFSet();
            pRemovedConfSetHeadrigG4.fromJsonArray(JSON.Parse(pMessage.getDataAsString("RM_CONF_SET_HEADRIG_G4")).AsArray);

            // The canter group repeats them again; the order of the three groups carries no
            // meaning, since each reads only its own keys.
            pConfFileNameCanter = pMessage.getDataAsString("CONF_FILENAME_CANTER");
            pConfSetCanter = new WFCanterStationConfig.WFSet();
            pConfSetCanter.fromJsonArray(JSON.Parse(pMessage.getDataAsString("CONF_SET_CANTER")).AsArray);
            pRemovedConfSetCanter = new WFCanterStationConfig.WFSet();
            pRemovedConfSetCanter.fromJsonArray(JSON.Parse(pMessage.getDataAsString("RM_CONF_SET_CANTER")).AsArray);
        }
    }
}
