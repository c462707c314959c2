/*
 * Mirrors the non-inverted caisson check with the sign of pValue swapped. It makes the same tests
 * on Claw1Caisson's animation and the processed billon and returns valid, blocking or rejected
 * results.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // A zero value is valid without any check.
            if (pValue != 0.0f)
            {
                // A negative value at the animation's end, or a positive one at its start, is
                // accepted before the cutting check, so cutting does not block it.
                if (pValue < 0 && pTool.Claw1Caisson.Animation.isAtEnd())
                {
                    return WFCouldPerformResult.C_VALID_ANALOG;
                }
                if (pValue > 0 && pTool.Claw1Caisson.Animation.isAtStart())
                {
                    return WFCouldPerformResult.C_VALID_ANALOG;
                }
                if (pTool.getProcessedBillon().isCutting())
                {
                    return new WFBlockingCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_MOVE_CAISSON_WHILE_CUTTING);
                }
                // Near the blade, only negative values are rejected here; positive values stay
                // valid.
                if (pTool.getProcessedBillon().isOverOrFrontOfBlade() && pValue < 0.0f)
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CAISSON_WHILE_OVER_OR_IN_FRONT_OF_SAW);
                }
            }
            return WFCouldPerformResult.C_VALID_ANALOG;
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV;
    }
}
