/*
 * Message 108 carries whatever JSON the given division state produces through its own toJson.
 */
using Factory.Application;
using Quarevo.Logger;
using Quarevo.Tools;

namespace Factory.Exercise
{
    public static class EX_MSG_TO_UI_SET_DIVISION_BUTTON_STATE
    {
        public static readonly int ID = 108;
        public static JSONNode BuildData(WFUIDivisionState pData)
        {
            return pData.toJson();
        }
    }
}
