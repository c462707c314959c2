/*
 * Message ID 6 sends the UI content of a simulation step in four entries: the step HTML, a JSON
 * list of UI data, the division template HTML and the division configuration. BuildData turns each
 * into a string; ExtractData returns the two HTML strings unchanged and parses the other two as
 * JSON.
 */
using System;
using System.Collections.Generic;

using Factory.Application;

using Quarevo.NetworkLink;
using Quarevo.Tools;

namespace Factory.Network {
    public static class NET_MSG_SIMULATION_UI_DATA {

        /*** MEMBERS ***/
        public static readonly int ID = 6;

        /*** METHODS ***/
        public static List<KeyValuePair<string, object>> BuildData(String pStepHtmlContent,
                                                                   JSONNode pUIDatas,
                                                                   String pDivisionTemplateHtmlContent,
                                                                   WFDivision pDivision) {
            var lData = new List<KeyValuePair<string, object>>();
            lData.Add(new KeyValuePair<string, object>("DATA", pStepHtmlContent));
            lData.Add(new KeyValuePair<string, object>("DATA_LIST", pUIDatas.ToString()));
            lData.Add(new KeyValuePair<string, object>("DATA_DIVISION", pDivisionTemplateHtmlContent));
            // The division goes out through WFDivision.toString and comes back in ExtractData as a
            // parsed JSONNode, not a WFDivision, so that text has to be valid JSON.
            lData.Add(new KeyValuePair<string, object>("DATA_DIVISION_CONF", pDivision.toString()));
            return lData;
        }


        public static void ExtractData(MbNetworkMessage pMessage,
                                       ref String pStepHtmlContent,
                                       ref JSONNode pUIDatas,
                                       ref String pDivisionTemplateHtmlContent,
                                       ref JSONNode pDivision) {
            pStepHtmlContent = pMessage.getDataAsString("DATA");
            pUIDatas = JSONNode.Parse(pMessage.getDataAsString("DATA_LIST"));
            pDivisionTemplateHtmlContent = pMessage.getDataAsString("DATA_DIVISION");
            pDivision = JSONNode.Parse(pMessage.getDataAsString("DATA_DIVISION_CONF"));
        }
    }
}
