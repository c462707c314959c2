/*
 * Wraps a single string under the key VALUE as the payload of message 102.
 */
using Quarevo.Tools;

namespace Factory.Exercise
{
    public static class EX_MSG_TO_UI_SET_DIVISION_CONSIGN_NAME
    {
        public static readonly int ID = 102;

        public static JSONNode BuildData(string pResult)
        {
            JSONClass lData = new JSONClass();

            lData.Add("VALUE", new JSONData(pResult));
            return lData;
        }
    }
}
