/*
 * Carries out provision actions that already passed their CouldPerform checks by driving the
 * conveyor and butee animations at fixed speeds. Only conveyor on, butee open, close and toggle
 * have a branch here; any other action falls through with no effect.
 */
using Factory.Application;
using Quarevo.Animations;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.ProvisionController
{
    public class WFProvisionController : WFExerciseAController<WFHeadrigG4Tool>
    {
        /// <summary>
        /// Opening the butee plays at 3, three times the closing speed of 1.
        /// </summary>
        protected static readonly float C_CONVEOYR_PLAY_SPEED = 0.1f;
        protected static readonly float C_BUTEE_OPEN_PLAY_SPEED = 3f;
        protected static readonly float C_BUTEE_CLOSE_PLAY_SPEED = 1f;
        protected static readonly float C_BUTEE_EJECTOR_PLAY_SPEED = 4f;

        public WFProvisionController(WFHeadrigG4Tool pTool) : base(pTool)
        {
        }

        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {

            if (pAction == WFAction.ACT_PROVISION_CONVEYOR_ON)
            {
                // Rewinding to 0 first makes each conveyor start replay its animation from the
                // beginning.
                mTool.ProvisionConveyor.Animation.setPositionImmediately(0);
                mTool.ProvisionConveyor.Animation.play(C_CONVEOYR_PLAY_SPEED);
            }
            else if (pAction == WFAction.ACT_BUTEE_OPEN)
            {
                mTool.Butee.Animation.play(C_BUTEE_OPEN_PLAY_SPEED);
            }
            else if (pAction == WFAction.ACT_BUTEE_CLOSE)
            {
                mTool.Butee.Animation.playReverse(C_BUTEE_CLOSE_PLAY_SPEED);
            }
            else if (pAction == WFAction.ACT_BUTEE_TOGGLE)
            {
                // Toggle reverses the last move: after a forward (opening) run it plays back at
                // close speed, otherwise forward at open speed, matching the rule
                // WFCouldPerform_ACT_BUTEE_TOGGLE picks.
                if (mTool.Butee.Animation.getLastDirection() == MbAnimation.MbDirection.FORWARD)
                    mTool.Butee.Animation.invertPlay(C_BUTEE_CLOSE_PLAY_SPEED);
                else
                    mTool.Butee.Animation.invertPlay(C_BUTEE_OPEN_PLAY_SPEED);
            }
        }
    }
}
