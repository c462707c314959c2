/*
 * Builds the payload of message 101 from the program text, program mode, typed text, sawing rest
 * and billon length.
 */
using Quarevo.Tools;

namespace Factory.Exercise
{
    public static class EX_MSG_TO_UI_SET_DIVISION_TEXT
    {
        public static readonly int ID = 101;

		public static JSONNode BuildData(string pProgram, string pProgramMode, string pText, float pSawingRest, int billonLength)
        {
            JSONClass lData = new JSONClass();

            lData.Add("programText", new JSONData(pProgram));
            lData.Add("programMode", new JSONData(pProgramMode));
            lData.Add("typedText", new JSONData(pText));
            // The cast truncates toward zero, so a sawing rest of 12.9 is sent as 12 and -0.5 as
            // 0.
            lData.Add("sawingRest", new JSONData((int) pSawingRest));
            lData.Add("billonLength", new JSONData(billonLength));
            return lData;
        }
    }
}
