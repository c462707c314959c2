/*
 * Toggling claw 2 alone uses the all-claws toggle rule, so the choice still rests on Claw1's
 * position, not Claw2's.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartClawsController
{
    public static class WFCouldPerform_ACT_CART_CLAW_2_TOGGLE
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerform_ACT_CART_ALL_CLAWS_TOGGLE.CouldPerform(pValue, pSender, pTool);
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_CLAW_2_TOGGLE;
    }
}
