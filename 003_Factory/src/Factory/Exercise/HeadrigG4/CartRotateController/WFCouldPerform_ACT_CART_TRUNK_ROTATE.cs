/*
 * Gates the cart-rotation actions. Each static class pairs one action, through C_ACTION, with a
 * CouldPerform check. The check returns either a valid result or a rejection carrying a reason
 * code. The checks read the processed billon and the meca state from the tool without changing
 * them. The toggle and counter-clockwise checks delegate to other classes here, so a rule changed
 * in the meca-up or clockwise check applies to them too.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartRotateController
{
    public static class WFCouldPerform_ACT_CART_TRUNK_MECA_ROTATE_UP
    {
        public static WFCouldPerformResult CouldPerform(float pValue,
        WFEventSender pSender,
        WFHeadrigG4Tool pTool)
        {
            // Raising the meca is refused when no billon is on the cart, then when the billon is
            // locked. This order decides which code is reported if both hold.
            if (!pTool.getProcessedBillon().isOnCart())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_NO_BILLON_ON_CART);
            }
            else if (pTool.getProcessedBillon().isLocked())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_BILLON_LOCKED);
            }
            
            return WFCouldPerformResult.C_VALID;
        }

        // ACTION
        public static WFAction C_ACTION = WFAction.ACT_CART_TRUNK_MECA_ROTATE_UP;
    }

    public static class WFCouldPerform_ACT_CART_TRUNK_MECA_ROTATE_DOWN
    {
        public static WFCouldPerformResult CouldPerform(float pValue,
        WFEventSender pSender,
        WFHeadrigG4Tool pTool)
        {
            // Lowering the meca has no precondition.
            return WFCouldPerformResult.C_VALID;
        }

        // ACTION
        public static WFAction C_ACTION = WFAction.ACT_CART_TRUNK_MECA_ROTATE_DOWN;
    }
    public static class WFCouldPerform_ACT_CART_TRUNK_MECA_ROTATE_TOGGLE
        {
            public static WFCouldPerformResult CouldPerform(float pValue,
            WFEventSender pSender,
            WFHeadrigG4Tool pTool)
                {
                    // Follows the same branch as the controller's toggle. A lowered meca is
                    // checked as a meca-up request, and a raised one as meca-down, which always
                    // passes.
                    if (pTool.isRotateMecaDown())
                    {
                        return WFCouldPerform_ACT_CART_TRUNK_MECA_ROTATE_UP.CouldPerform(pValue, pSender, pTool);
                    }
                    else
                    {
                        return WFCouldPerform_ACT_CART_TRUNK_MECA_ROTATE_DOWN.CouldPerform(pValue, pSender, pTool);
                    }
                }

            // ACTION
            public static WFAction C_ACTION = WFAction.ACT_CART_TRUNK_MECA_ROTATE_TOGGLE;
        }

    public static class WFCouldPerform_ACT_ANALOG_CART_TRUNK_ROTATE_CW
    {
        public static WFCouldPerformResult CouldPerform(float pValue,
        WFEventSender pSender,
        WFHeadrigG4Tool pTool)
        {
            // A zero value, meaning the input is released, skips every check and returns valid.
            // The controller therefore still receives it and can pause the wheel animation.
            if (pValue != 0)
            {
                // A null billon passes both billon checks and is rejected only if the meca is
                // down. All rejections here use the analog result type.
                if (pTool.getProcessedBillon() != null && !pTool.getProcessedBillon().isOnCart())
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_NO_BILLON_ON_CART);
                }
                else if (pTool.getProcessedBillon() != null && pTool.getProcessedBillon().isLocked())
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_BILLON_LOCKED);
                }
                else if (pTool.isRotateMecaDown())
                {
                // Turning is refused while the rotate meca is down, matching the controller, which
                // allows rotation only after a meca-up.
                return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_ROTATE_MECA_IS_DOWN);
                }
            }
                
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        // ACTION
        public static WFAction C_ACTION = WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW;
    }

    public static class WFCouldPerform_ACT_ANALOG_CART_TRUNK_ROTATE_CCW
    {
        public static WFCouldPerformResult CouldPerform(float pValue,
        WFEventSender pSender,
        WFHeadrigG4Tool pTool)
        {
            // Counter-clockwise rotation has the same rules as clockwise; the direction matters
            // only in the controller.
            return WFCouldPerform_ACT_ANALOG_CART_TRUNK_ROTATE_CW.CouldPerform(pValue, pSender, pTool);
        }

        // ACTION
        public static WFAction C_ACTION = WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CCW;
    }

    public static class WFCouldPerform_ACT_CART_TRUNK_CLAWS_ROTATE_UP
    {
        public static WFCouldPerformResult CouldPerform(float pValue,
        WFEventSender pSender,
        WFHeadrigG4Tool pTool)
        {
            // Raising the claws uses the same two rejections, in the same order, as raising the
            // meca.
            if (!pTool.getProcessedBillon().isOnCart())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_NO_BILLON_ON_CART);
            }
            else if (pTool.getProcessedBillon().isLocked())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_BILLON_LOCKED);
            }

            return WFCouldPerformResult.C_VALID;
        }

        // ACTION
        public static WFAction C_ACTION = WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_UP;
    }

    public static class WFCouldPerform_ACT_CART_TRUNK_CLAWS_ROTATE_DOWN
    {
        public static WFCouldPerformResult CouldPerform(float pValue,
        WFEventSender pSender,
        WFHeadrigG4Tool pTool)
        {
            // Lowering the claws has no precondition.
            return WFCouldPerformResult.C_VALID;
        }

        // ACTION
        public static WFAction C_ACTION = WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_DOWN;
    }


}
