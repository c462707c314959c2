/*
 * Wraps a manipulation error result string under the single key VALUE as the payload of message
 * 105.
 */
using Quarevo.Tools;

namespace Factory.Exercise
{
    public static class EX_MSG_MANIPULATION_ERROR
    {
        public static readonly int ID = 105;

        public static JSONNode BuildData(string pResult)
        {
            JSONClass lData = new JSONClass();

            lData.Add("VALUE", new JSONData(pResult));
            return lData;
        }
    }
}
