/*
 * Gates the first two division-layer actions: each static class pairs one action value in C_ACTION
 * with a CouldPerform check that returns C_VALID for any value, sender and tool.
 */
using Factory.Application;

namespace Factory.Exercise.Canter.DivisionController
{
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_0 
    { 
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_1 
    { 
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_1;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }
}
