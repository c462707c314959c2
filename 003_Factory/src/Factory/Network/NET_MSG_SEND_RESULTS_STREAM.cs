/*
 * Message ID 13 sends an MbScore as one JSON text under JSON_RESULTS, with its sampling added
 * under a sampling key. ExtractData parses that text back into an MbScore.
 */
using Quarevo.NetworkLink;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using System.Collections.Generic;

namespace Factory.Network {
    public static class NET_MSG_SEND_RESULTS_STREAM {

        /*** MEMBERS ***/
        public static readonly int ID = 13;

        /*** METHODS ***/
        public static List<KeyValuePair<string, object>> BuildData(MbScore pResult) {
            var lData = new List<KeyValuePair<string, object>>();
            // BuildData changes the caller's score: its time array ends up holding only the value
            // 0.
            pResult.Sampling.TimeArray.clear();
            pResult.Sampling.TimeArray.add(0); // Fake time pour ne pas casser l'interface exub
            JSONNode lResultJson = pResult.toJson();
            lResultJson.Add("sampling", pResult.Sampling.toJson());
            lData.Add(new KeyValuePair<string, object>("JSON_RESULTS", lResultJson.ToString()));
            return lData;
        }

        public static void ExtractData(MbNetworkMessage pMessage,
                                       ref MbScore pResult) {
            MbScore lResult = MbJsonable.ParseString<MbScore>(pMessage.getDataAsString("JSON_RESULTS"));
            // Given an existing score, only its Sampling is replaced; otherwise the parsed score
            // is returned whole.
            if (pResult != null) {
                pResult.Sampling = lResult.Sampling;
            } else {
                pResult = lResult;
            }
        }
    }
}
