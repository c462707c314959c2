/*
 * Pausing claw 1 alone defers to the all-claws pause rule, which accepts every request.
 */
using Factory.Application;

namespace Factory.Exercise.Headrig.CartClawsController
{
    public static class WFCouldPerform_ACT_CART_CLAW_1_PAUSE
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerform_ACT_CART_ALL_CLAWS_PAUSE.CouldPerform(pValue, pSender, pTool);
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_CLAW_1_PAUSE;
    }
}
