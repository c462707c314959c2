/*
 * Builds the payload of message 110, pairing a boolean programming state with a program index in
 * one JSON object.
 */
using Factory.Application;
using Quarevo.Logger;
using Quarevo.Tools;

namespace Factory.Exercise
{
    public static class EX_MSG_TO_UI_PROGRAMMING_STATE
    {
        public static readonly int ID = 110;
        public static JSONNode BuildData(bool pStatus, int pProgIndex)
        {
            JSONClass lRet = new JSONClass();

            lRet.Add("programmingState", new JSONData(pStatus));
            lRet.Add("programIndex", new JSONData(pProgIndex));

            return lRet;
        }
    }
}
