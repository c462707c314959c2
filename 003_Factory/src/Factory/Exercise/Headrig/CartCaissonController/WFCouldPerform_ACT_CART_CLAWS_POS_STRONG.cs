/*
 * Permits a claws-position change unless the processed billon is locked, in which case the request
 * is rejected.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_CLAWS_POS_STRONG
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // With no processed billon there is no lock to test, so the action is valid.
            if (pTool.getProcessedBillon() != null)
            {
                if (pTool.getProcessedBillon().isLocked())
                {
                    return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_TOGGLE_CLAWS_POSITION_WHILE_BILLON_LOCKED);
                }
            }
            return WFCouldPerformResult.C_VALID;
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_CLAWS_POS_STRONG;
    }
}
