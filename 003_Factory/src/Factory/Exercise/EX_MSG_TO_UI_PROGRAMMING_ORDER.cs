/*
 * Builds the payload of message 109 from an order. Its length, quality and cut method are written
 * as strings under VALUE1, VALUE2 and VALUE3, in that order.
 */
using Quarevo.Tools;

namespace Factory.Exercise
{
    public static class EX_MSG_TO_UI_PROGRAMMING_ORDER
    {
        public static readonly int ID = 109;

        public static JSONNode BuildData(WFUIHeadrigG4ProgrammingOrder.Order pAnswers)
        {
            JSONClass lData = new JSONClass();

            lData.Add("VALUE1", new JSONData(pAnswers.length.ToString()));
            lData.Add("VALUE2", new JSONData(pAnswers.quality.ToString()));
            lData.Add("VALUE3", new JSONData(pAnswers.cutMethod.ToString()));

            return lData;
        }
    }
}
