/*
 * Message ID 11 carries an input cache as one JSON string under ICACHE; BuildData returns a single
 * pair, and ExtractData hands back the raw string without parsing it.
 */
using Quarevo.Device;
using Quarevo.NetworkLink;
using System.Collections.Generic;
namespace Factory.Network {
    public static class NET_MSG_SET_INPUT_CACHE {

        /*** MEMBERS ***/
        public static readonly int ID = 11;

        /*** METHODS ***/
        public static KeyValuePair<string, object> BuildData(MbInputCache pCache) {
            return new KeyValuePair<string, object>("ICACHE", pCache.toJsonString());
        }


        public static void ExtractData(MbNetworkMessage pMessage,
                                       ref string pStringCache) {
            pStringCache = pMessage.getDataAsString("ICACHE");
        }
    }
}
