/*
 * Permission check for ACT_CLEAN_CELLS on the canter tool: CouldPerform ignores its value, sender
 * and tool and always returns C_VALID, so cell cleaning is never refused here.
 */
using Factory.Application;

namespace Factory.Exercise.Canter.CanterController {

    //------------------------------------------------
    // behavior
    public static class WFCouldPerform_ACT_CLEAN_CELLS
    {
        public static WFAction C_ACTION = WFAction.ACT_CLEAN_CELLS;

        //------------------------------------------------
        // couldperform
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }
}
