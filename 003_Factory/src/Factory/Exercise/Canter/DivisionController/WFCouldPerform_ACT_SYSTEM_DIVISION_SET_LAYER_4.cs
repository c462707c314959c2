/*
 * Permission check for ACT_SYSTEM_DIVISION_SET_LAYER_4 with the canter tool: CouldPerform always
 * returns C_VALID, whatever value, sender or tool it receives, so this layer change is never
 * blocked here.
 */
using Factory.Application;

namespace Factory.Exercise.Canter.DivisionController {

    //------------------------------------------------
    // behavior
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_4
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_4;

        //------------------------------------------------
        // couldperform
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }
}
