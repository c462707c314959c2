/*
 * Allows the claws to come down only onto a billon that is on the cart and not yet locked.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartClawsController
{
    public static class WFCouldPerform_ACT_CART_ALL_CLAWS_DOWN
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            WFHeadrigBillon lBillon = pTool.getProcessedBillon();
            // No billon on the cart gives a rejection before the lock state is examined.
            if (!lBillon.isOnCart())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CLAWS_WHILE_NO_BILLON);
            }
            // An already locked billon rejects lowering the claws again.
            if (lBillon.isLocked())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CLAWS_WHILE_BILLON_ALREADY_LOCKED);
            }
            return WFCouldPerformResult.C_VALID;
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_ALL_CLAWS_DOWN;
    }
}
