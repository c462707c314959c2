/*
 * Decides whether a forward or an inverted cart speed action may go ahead. A zero value, which
 * stops the cart, is always accepted. A value pushing toward the end the cart already sits at is
 * also accepted, and the controller then clamps that speed to zero. Any other movement is checked
 * in a fixed order: the butee must be at its start, a billon on the cart must be locked, and all
 * rotate mecas must be down; the first failing check gives a rejected analog result. Cutting while
 * the blade guide is not up returns a blocking result instead.
 */
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Headrig;

namespace Factory.Exercise.Headrig.CartMoveController
{
    public static class WFCouldPerform_ACT_CART_CHANGE_SPEED
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // Zero means the control was released, so the stop request always passes.
            if (pValue != 0)
            {
                // At the end of travel, pushing further only yields a zero speed, so the
                // interlocks are not consulted.
                if (pValue > 0 && pTool.Cart.Animation.isAtEnd()) { return WFCouldPerformResult.C_VALID_ANALOG;  }
                if (pValue < 0 && pTool.Cart.Animation.isAtStart()) { return WFCouldPerformResult.C_VALID_ANALOG;  }

                // Because the checks run in order, the first failing condition decides which code
                // is reported.
                if (!pTool.Butee.Animation.isAtStart()) 
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CART_WHILE_PROVISION_BUTEE_OPENED);
                } 
                if (pTool.getProcessedBillon().isOnCart() && !pTool.getProcessedBillon().isLocked()) {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CART_WHILE_BILLON_NOT_LOCKED);
                }
                if (!pTool.areAllRotateMecaDown())
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CART_WHILE_ROTATE_MECA_UP);
                }
                // This case returns a WFBlockingCouldPerformResult instead of a rejected analog
                // result, with a cutting-related code.
                if (pTool.getProcessedBillon().isCutting() && !pTool.isBladeGuideUp())
                {
                    return new WFBlockingCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN);
                }
            }
            
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        /// <summary>
        /// Action this check is registered for.
        /// </summary>
        public static WFAction C_ACTION = WFAction.ACT_CART_CHANGE_SPEED;
    }

    /// <summary>
    /// Same checks as the forward action, with the direction tests swapped because the controller
    /// negates this action's value.
    /// </summary>
    public static class WFCouldPerform_ACT_CART_CHANGE_SPEED_INV
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            if (pValue != 0)
            {
                // A negative value here moves the cart forward after negation, so it is the one
                // compared against the end of travel.
                if (pValue < 0 && pTool.Cart.Animation.isAtEnd()) { return WFCouldPerformResult.C_VALID_ANALOG; }
                if (pValue > 0 && pTool.Cart.Animation.isAtStart()) { return WFCouldPerformResult.C_VALID_ANALOG; }

                if (!pTool.Butee.Animation.isAtStart())
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CART_WHILE_PROVISION_BUTEE_OPENED);
                }
                if (pTool.getProcessedBillon().isOnCart() && !pTool.getProcessedBillon().isLocked())
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CART_WHILE_BILLON_NOT_LOCKED);
                }
                if (!pTool.areAllRotateMecaDown())
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CART_WHILE_ROTATE_MECA_UP);
                }
                if (pTool.getProcessedBillon().isCutting() && !pTool.isBladeGuideUp())
                {
                    return new WFBlockingCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN);
                }
            }

            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        public static WFAction C_ACTION = WFAction.ACT_CART_CHANGE_SPEED_INV;
    }
}
