using Factory.Application;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.ProvisionController
{
    public static class WFCouldPerform_ACT_PROVISION_CONVEYOR_ON
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Starting the conveyor has no precondition in the exercise.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_PROVISION_CONVEYOR_ON;
    }
}
