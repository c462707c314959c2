/*
 * Permission check for ACT_ELT_STOP on the canter tool: CouldPerform ignores its value, sender and
 * tool and always returns C_VALID, so stopping an element is never refused here.
 */
using Factory.Application;

namespace Factory.Exercise.Canter.CanterController {

    //------------------------------------------------
    // behavior
    public static class WFCouldPerform_ACT_ELT_STOP
    {
        public static WFAction C_ACTION = WFAction.ACT_ELT_STOP;

        //------------------------------------------------
        // couldperform
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }
}
