/*
 * Builds the payload of message 107: an integer layer stored under the key LAYER.
 */
using Quarevo.Tools;

namespace Factory.Exercise
{
    public static class EX_MSG_TO_UI_SET_DIVISION_LAYER
    {
        public static readonly int ID = 107;

        public static JSONNode BuildData(int pLayer)
        {
            JSONClass lData = new JSONClass();

            lData.Add("LAYER", new JSONData(pLayer));
            return lData;
        }
    }
}
