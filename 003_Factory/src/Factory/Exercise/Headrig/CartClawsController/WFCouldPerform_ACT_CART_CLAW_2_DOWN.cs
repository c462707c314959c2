/*
 * Lowering claw 2 alone uses the all-claws down rule unchanged, so it needs a billon on the cart
 * that is not yet locked.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartClawsController
{
    public static class WFCouldPerform_ACT_CART_CLAW_2_DOWN
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerform_ACT_CART_ALL_CLAWS_DOWN.CouldPerform(pValue, pSender, pTool);
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_CLAW_2_DOWN;
    }
}
