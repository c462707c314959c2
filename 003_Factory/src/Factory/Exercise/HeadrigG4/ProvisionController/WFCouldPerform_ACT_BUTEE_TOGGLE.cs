using Factory.Application;
using Quarevo.Animations;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.ProvisionController
{
    public static class WFCouldPerform_ACT_BUTEE_TOGGLE
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // The butee's last move picks which rule applies, as the controller inverts it: at
            // start or last moving backward it would open, otherwise close.
            if (pTool.Butee.Animation.isAtStartPosition() == true || pTool.Butee.Animation.getLastDirection() != MbAnimation.MbDirection.FORWARD)
            {
                return WFCouldPerform_ACT_BUTEE_OPEN.CouldPerform(pValue, pSender, pTool);
            } 
                return WFCouldPerform_ACT_BUTEE_CLOSE.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_BUTEE_TOGGLE;
    }

    public static class WFCouldPerform_ACT_BUTEE_CLOSE
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Closing the butee is never refused.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_BUTEE_CLOSE;
    }

    public static class WFCouldPerform_ACT_BUTEE_OPEN
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // First rule reported: the cart must be in front before the butee may open.
            if (pTool.isCartProvisioningAllowed() == false )
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_OPEN_PROVISION_BUTEE_WHILE_CART_IS_NOT_IN_FRONT);
            }

            // The arm rule applies only when no billon is on the cart; a missing billon counts as
            // not on the cart.
            if ((pTool.getProcessedBillon()?.isOnCart() ?? false) == false &&
                pTool.areAllRotateMecaDown() == false)
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_OPEN_PROVISION_BUTEE_WHILE_ROTATE_MECA_UP);
            }

            // Only the first active borne is checked; with none active the caisson rule is
            // skipped.
            if (pTool.CartElement.BorneElementSet.hasActiveBorne() == true)
            {
                if (pTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtStartPosition() == false)
                {
                    return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_OPEN_PROVISION_BUTEE_WHILE_CAISSON_NOT_TOTALLY_BACK);
                }
            }


            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_BUTEE_OPEN;
    }
}
