/*
 * Permission check for ACT_SELECT_MAIN_ELEMENT on the canter tool: CouldPerform ignores its value,
 * sender and tool and always returns C_VALID, so this selection is never refused here.
 */
using Factory.Application;

namespace Factory.Exercise.Canter.CanterController {

    //------------------------------------------------
    // behavior
    public static class WFCouldPerform_ACT_SELECT_MAIN_ELEMENT
    {
        public static WFAction C_ACTION = WFAction.ACT_SELECT_MAIN_ELEMENT;

        //------------------------------------------------
        // couldperform
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }
}
