/*
 * Refuses the strong claws-position action while the processed billon is locked, returning a
 * rejection coded for that reason; otherwise it returns C_VALID. The toggle and weak position
 * checks reuse this one.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_CLAWS_POS_STRONG
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            if (pTool.isProcessedBillonLocked())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_TOGGLE_CLAWS_POSITION_WHILE_BILLON_LOCKED);
            }
            return WFCouldPerformResult.C_VALID;
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_CART_CLAWS_POS_STRONG;
    }
}
