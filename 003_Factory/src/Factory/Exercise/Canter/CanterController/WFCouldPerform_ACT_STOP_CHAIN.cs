/*
 * Permission check for ACT_STOP_CHAIN on the canter tool: CouldPerform ignores its value, sender
 * and tool and always returns C_VALID, so stopping the chain is never refused here.
 */
using Factory.Application;

namespace Factory.Exercise.Canter.CanterController {

    //------------------------------------------------
    // behavior
    public static class WFCouldPerform_ACT_STOP_CHAIN
    {
        public static WFAction C_ACTION = WFAction.ACT_STOP_CHAIN;

        //------------------------------------------------
        // couldperform
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }
}
