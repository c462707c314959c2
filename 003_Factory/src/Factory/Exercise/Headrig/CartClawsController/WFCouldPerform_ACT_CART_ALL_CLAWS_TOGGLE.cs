/*
 * Chooses which rule applies to a claws toggle from Claw1's animation alone.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartClawsController
{
    public static class WFCouldPerform_ACT_CART_ALL_CLAWS_TOGGLE
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // At its start the claws would go down, so the down checks apply; anywhere else, even
            // mid-travel, the up check applies.
            if (pTool.Claw1.Animation.isAtStart())
            {
                return WFCouldPerform_ACT_CART_ALL_CLAWS_DOWN.CouldPerform(pValue, pSender, pTool);
            }
            else
            {
                return WFCouldPerform_ACT_CART_ALL_CLAWS_UP.CouldPerform(pValue, pSender, pTool);
            }
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_ALL_CLAWS_TOGGLE;
    }
}
