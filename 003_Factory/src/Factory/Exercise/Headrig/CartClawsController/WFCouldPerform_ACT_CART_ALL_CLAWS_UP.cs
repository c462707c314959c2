/*
 * Allows raising the claws only while the cart is still.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartClawsController
{
    public static class WFCouldPerform_ACT_CART_ALL_CLAWS_UP
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // Any nonzero cart animation speed, forward or backward, rejects raising the claws;
            // the request is valid only at exactly zero.
            if (pTool.Cart.Animation.getSpeed() != 0)
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_UNCLAWS_WHILE_CART_MOVING);
            }
            return WFCouldPerformResult.C_VALID;
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_ALL_CLAWS_UP;
    }
}
