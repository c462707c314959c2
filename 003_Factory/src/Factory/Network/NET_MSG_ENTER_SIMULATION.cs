/*
 * Network message definitions for entering and leaving a simulation, with IDs 2 to 5. A payload
 * object is sent as a JSON string under a fixed key, and ExtractData parses the same key back into
 * the type. The FAILED and OK messages carry only an ID.
 */
using Quarevo.NetworkLink;
using Quarevo.Vulcan.Object;
using System.Collections.Generic;

namespace Factory.Network
{
    public static class NET_MSG_ENTER_SIMULATION
    {
        public static readonly int ID = 2;

        public static List<KeyValuePair<string, object>> BuildData(MbExerciseVariation pExercise)
        {
            List<KeyValuePair<string, object>> t_Data = new List<KeyValuePair<string, object>>();
            // The key "JSON_EX" must match the one ExtractData reads.
            t_Data.Add(new KeyValuePair<string, object>("JSON_EX", pExercise.toJsonString()));
            return t_Data;
        }

        public static void ExtractData(MbNetworkMessage pMessage, ref MbExerciseVariation pExercise)
        {
            // The ref parameter is overwritten with whatever ParseString returns; the caller's
            // previous object is not filled in.
            pExercise = MbJsonable.ParseString<MbExerciseVariation>(pMessage.getDataAsString("JSON_EX"));
        }
    }

    public static class NET_MSG_ENTER_SIMULATION_FAILED
    {
        public static readonly int ID = 3;
    }

    public static class NET_MSG_ENTER_SIMULATION_OK
    {
        public static readonly int ID = 4;
    }

    public static class NET_MSG_LEAVE_SIMULATION
    {
        public static readonly int ID = 5;

        public static List<KeyValuePair<string, object>> BuildData(MbScore pResult)
        {
            List<KeyValuePair<string, object>> t_Data = new List<KeyValuePair<string, object>>();
            // Same pattern as entering: the score goes out as JSON under "JSON_RESULTS", which
            // ExtractData reads back.
            t_Data.Add(new KeyValuePair<string, object>("JSON_RESULTS", pResult.toJsonString()));
            return t_Data;
        }

        public static void ExtractData(MbNetworkMessage pMessage, ref MbScore pResult)
        {
            pResult = MbJsonable.ParseString<MbScore>(pMessage.getDataAsString("JSON_RESULTS"));
        }
    }
}
