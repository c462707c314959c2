/*
 * Gates the caisson shift with an ordered chain of checks on cutter type, billon placement, lock,
 * cutting, blade position and current shift state. The first failing check decides the result.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_SHIFT
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // Only MONO_CUT allows shifting, and this is tested before the billon is read.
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

            // Cutting gives a blocking result rather than a rejection, and it is reached only for
            // a locked billon on the cart.
            if (pTool.getProcessedBillon().isCutting())
            {
                return new WFBlockingCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_SHIFT_CAISSON_WHILE_CUTTING);
            }
            // The billon must be past the blade for a shift to go ahead.
            if (!pTool.getProcessedBillon().isAfterBlade())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_SHIFT_CAISSON_BEFORE_SAW);
            }

            // A further shift is rejected while the tool reports the caisson as already shifted.
            if (pTool.isCaissonShifted())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CAISSON_ALREADY_SHIFTED);
            }
            return WFCouldPerformResult.C_VALID;
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_SHIFT;
    }
}
