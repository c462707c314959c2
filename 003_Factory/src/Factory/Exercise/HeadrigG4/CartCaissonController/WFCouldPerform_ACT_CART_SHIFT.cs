/*
 * Allows the caisson shift only when every precondition holds. The checks run in a fixed order and
 * the first failure is returned: mono-cut cutter, billon on the cart, billon locked, not cutting,
 * billon past the blade, caisson not yet shifted.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_SHIFT
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            if (pTool.getCutterType() != WFCutterType.MONO_CUT)
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_SHIFT_CAISSON_WHILE_NOT_IN_MONOCUT);
            }
            if (!pTool.getProcessedBillon().isOnCart())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_SHIFT_CAISSON_WHILE_NO_BILLON_ON_CART);
            }
            if (!pTool.getProcessedBillon().isLocked())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_SHIFT_CAISSON_WHILE_BILLON_NOT_LOCKED);
            }
            // Cutting is the only case answered with a blocking result rather than a rejection.
            // For example, a locked billon in mono-cut that is mid-cut gets the blocking code even
            // if the caisson is already shifted, because that test comes later.
            if (pTool.getProcessedBillon().isCutting())
            {
                return new WFBlockingCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_SHIFT_CAISSON_WHILE_CUTTING);
            }
            if (!pTool.getProcessedBillon().isAfterBlade())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_SHIFT_CAISSON_BEFORE_SAW);
            }
            if (pTool.isCaissonShifted())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CAISSON_ALREADY_SHIFTED);
            }
            return WFCouldPerformResult.C_VALID;
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_CART_SHIFT;
    }
}
