/*
 * Permission check for ACT_ANALOG_ELT_MOVE on the canter tool: CouldPerform ignores its value,
 * sender and tool and always returns C_VALID, so a forward jog is never refused here.
 */
using Factory.Application;

namespace Factory.Exercise.Canter.CanterController {

    //------------------------------------------------
    // behavior
    public static class WFCouldPerform_ACT_ANALOG_ELT_MOVE
    {
        public static WFAction C_ACTION = WFAction.ACT_ANALOG_ELT_MOVE;

        //------------------------------------------------
        // couldperform
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }
}
