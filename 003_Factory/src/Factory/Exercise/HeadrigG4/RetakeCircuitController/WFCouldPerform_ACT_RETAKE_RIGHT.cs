using Factory.Application;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.RetakeCircuitController
{
    public static class WFCouldPerform_ACT_RETAKE_ON
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Always accepts, with no machine-state condition, and answers with the analog-valid
            // result rather than the plain one.
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        /// <summary>
        /// Names the action this check answers for; keep it matching the class name.
        /// </summary>
        public static WFAction C_ACTION = WFAction.ACT_RETAKE_ON;
    }
    
    public static class WFCouldPerform_ACT_RETAKE_OFF
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Lowering the arm is always allowed, whatever the cart or log state.
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        public static WFAction C_ACTION = WFAction.ACT_RETAKE_OFF;
    }
    
    public static class WFCouldPerform_ACT_RETAKE_LEFT
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Running the chain left has no precondition here, unlike running it right.
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        public static WFAction C_ACTION = WFAction.ACT_RETAKE_LEFT;
    }

    public static class WFCouldPerform_ACT_RETAKE_RIGHT
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Order matters: the cart-position rejection is reported before the loaded-cart one
            // when both apply.
            if (pTool.isCartRetakeCircuitProvisioningAllowed() == false)
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_TAKE_SCRAP_WHILE_CART_IS_NOT_IN_FRONT);
            }

            // With no processed billon the null-coalescing yields false, so an empty tool never
            // blocks on this rule.
            if (pTool.getProcessedBillon()?.isOnCart() ?? false)
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_TAKE_SCRAP_WHILE_CART_ALREADY_LOADED);
            }
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        public static WFAction C_ACTION = WFAction.ACT_RETAKE_RIGHT;
    }

    public static class WFCouldPerform_ACT_RETAKE_STOP
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Stopping the chain is always accepted so it can be halted from any state.
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        public static WFAction C_ACTION = WFAction.ACT_RETAKE_STOP;
    }
}
