/*
 * Converts a queue of event strings to a JSON array and back, as the payload of message 103. Order
 * is kept both ways, because the array is filled and read in queue order.
 */
using System.Collections.Generic;

using Quarevo.Tools;

namespace Factory.Exercise
{
    public static class EX_MSG_INPUT_CACHE
    {
        public static readonly int ID = 103;

        public static JSONNode BuildData(Queue<string> pData)
        {
            JSONArray lRet = new JSONArray();

            foreach (string lEvent in pData)
            {
                lRet.Add(new JSONData(lEvent));
            }

            return lRet;
        }

        public static Queue<string> ExtractData(JSONNode pDataObject)
        {
            // An empty array yields an empty queue.
            Queue<string> lRet = new Queue<string>();
            JSONArray lArray = pDataObject.AsArray;

            foreach (JSONData lNode in lArray)
            {
                lRet.Enqueue(lNode);
            }

            return lRet;
        }
    }
}
