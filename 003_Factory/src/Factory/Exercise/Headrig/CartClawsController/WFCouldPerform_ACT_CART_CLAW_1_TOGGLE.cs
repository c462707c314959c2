/*
 * Toggling claw 1 alone uses the all-claws toggle rule, which decides from Claw1's animation
 * position.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartClawsController
{
    public static class WFCouldPerform_ACT_CART_CLAW_1_TOGGLE
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerform_ACT_CART_ALL_CLAWS_TOGGLE.CouldPerform(pValue, pSender, pTool);
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_CLAW_1_TOGGLE;
    }
}
