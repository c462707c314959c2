/*
 * Message ID 7 wraps a simulation command as an integer under MSG_ID and its JSON data as text
 * under MSG_DATA. ExtractData reads the id back and reparses the data.
 */
using System;
using System.Collections.Generic;

using Quarevo.NetworkLink;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;

namespace Factory.Network {
    public static class NET_MSG_SIMULATION_MESSAGE {

        /*** MEMBERS ***/
        public static readonly int ID = 7;

        /*** METHODS ***/
        public static List<KeyValuePair<string, object>> BuildData(Int32 pCommandId, JSONNode pCommandData = null) {
            var lData = new List<KeyValuePair<string, object>>();
            // A null argument becomes an empty JSONClass, so the ToString call below has an object
            // and MSG_DATA is always added.
            if (pCommandData == null) {
                pCommandData = new JSONClass();
            }
            lData.Add(new KeyValuePair<string, object>("MSG_ID", pCommandId));
            lData.Add(new KeyValuePair<string, object>("MSG_DATA", pCommandData.ToString()));
            return lData;
        }

        public static void ExtractData(MbNetworkMessage pMessage,
                                       ref Int32 pCommandId,
                                       ref JSONNode pCommandData) {
            pCommandId = pMessage.getDataAsInt("MSG_ID");
            pCommandData = JSONNode.Parse(pMessage.getDataAsString("MSG_DATA"));
        }
    }
}
