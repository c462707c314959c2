/*
 * Permission check for ACT_ANALOG_BILLON_ROTATE_CCW on the canter tool: CouldPerform ignores its
 * value, sender and tool and always returns C_VALID, so the rotation is never refused here.
 */
using Factory.Application;

namespace Factory.Exercise.Canter.CanterController {

    //------------------------------------------------
    // behavior
    public static class WFCouldPerform_ACT_ANALOG_BILLON_ROTATE_CCW
    {
        public static WFAction C_ACTION = WFAction.ACT_ANALOG_BILLON_ROTATE_CCW;

        //------------------------------------------------
        // couldperform
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }
}
