using Factory.Application;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.ProvisionController
{
    public static class WFCouldPerform_ACT_PROVISION_CONVEYOR_OFF
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Stopping the conveyor is always accepted.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_PROVISION_CONVEYOR_OFF;
    }
}
