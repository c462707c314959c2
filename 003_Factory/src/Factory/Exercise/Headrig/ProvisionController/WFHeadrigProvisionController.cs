/*
 * Gates and performs provision actions for a headrig tool: the conveyor, the butee stop and the
 * butee ejector. The static CouldPerform classes decide from animation positions whether an action
 * may run. The butee needs the cart at start, the caisson back, and the rotate mechanisms down
 * unless the billon is on the cart. The ejector needs the butee animation at its end. Toggle
 * checks pick the open or close check from the part's position and last direction.
 * WFProvisionController then turns each handled action into animation calls at fixed speeds,
 * starts or stops the conveyor, and records the on state in mIsOn.
 */
using UnityEngine;

using Factory.Application;
using Quarevo.Animations;

namespace Factory.Exercise.Headrig.ProvisionController
{
    /// <summary>
    /// Conveyor on and off are accepted unconditionally. Neither mIsOn nor the conveyor animation
    /// is consulted, so a repeated ON is also valid.
    /// </summary>
    public static class WFCouldPerform_ACT_PROVISION_CONVEYOR_ON
    {
        public static WFAction C_ACTION = WFAction.ACT_PROVISION_CONVEYOR_ON;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_PROVISION_CONVEYOR_OFF
    {
        public static WFAction C_ACTION = WFAction.ACT_PROVISION_CONVEYOR_OFF;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_BUTEE_EJECTOR_TOGGLE
    {
        public static WFAction C_ACTION = WFAction.ACT_BUTEE_EJECTOR_TOGGLE;

        /// <summary>
        /// The direction is taken from the ejector's last move, as the controller inverts it. A fully
        /// retracted ejector, or one last moving backward, counts as opening and gets the open rules.
        /// Any other ejector is treated as closing, which is always accepted.
        /// </summary>
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // isAtStart is tested first, so an ejector resting at start gets the open rules even
            // if its last recorded direction was FORWARD.
            if (pTool.ButeeEjector.Animation.isAtStart() || pTool.ButeeEjector.Animation.getLastDirection() != MbAnimation.MbDirection.FORWARD)
                return WFCouldPerform_ACT_BUTEE_EJECTOR_OPEN.CouldPerform(pValue, pSender, pTool);
            else
                return WFCouldPerform_ACT_BUTEE_EJECTOR_CLOSE.CouldPerform(pValue, pSender, pTool);
        }
    }

    public static class WFCouldPerform_ACT_BUTEE_EJECTOR_CLOSE
    {
        public static WFAction C_ACTION = WFAction.ACT_BUTEE_EJECTOR_CLOSE;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_BUTEE_EJECTOR_OPEN
    {
        public static WFAction C_ACTION = WFAction.ACT_BUTEE_EJECTOR_OPEN;

        /// <summary>
        /// Opening the ejector requires the butee animation to be at its end. A butee still moving,
        /// or one at start, is rejected with the BUTEE_NOT_OPENED code.
        /// </summary>
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            if (!pTool.Butee.Animation.isAtEnd())
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_USE_PROVISION_EJECTOR_WHILE_BUTEE_NOT_OPENED);

            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_BUTEE_TOGGLE
    {
        public static WFAction C_ACTION = WFAction.ACT_BUTEE_TOGGLE;

        /// <summary>
        /// This mirrors the ejector toggle. A stop resting fully closed, or one last moving backward,
        /// goes through the open checks, and any other stop is checked as a close.
        /// </summary>
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            if (pTool.Butee.Animation.isAtStart() || pTool.Butee.Animation.getLastDirection() != MbAnimation.MbDirection.FORWARD)
                return WFCouldPerform_ACT_BUTEE_OPEN.CouldPerform(pValue, pSender, pTool);
            else
                return WFCouldPerform_ACT_BUTEE_CLOSE.CouldPerform(pValue, pSender, pTool);
        }
    }

    public static class WFCouldPerform_ACT_BUTEE_CLOSE
    {
        public static WFAction C_ACTION = WFAction.ACT_BUTEE_CLOSE;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_BUTEE_OPEN
    {
        public static WFAction C_ACTION = WFAction.ACT_BUTEE_OPEN;

        /// <summary>
        /// The rules are tested in order, and the first failure decides the code: cart, then rotate
        /// mechanisms, then caisson. Example: with the cart away from start and the caisson
        /// forward, only the cart code is returned.
        /// </summary>
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            if (!pTool.Cart.Animation.isAtStart())
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_OPEN_PROVISION_BUTEE_WHILE_CART_IS_NOT_IN_FRONT);

            // The rotate-mechanism rule is waived when the processed billon is on the cart. It
            // rejects only when the billon is off the cart and at least one rotate mechanism is
            // not down.
            if (!pTool.getProcessedBillon().isOnCart() && !pTool.areAllRotateMecaDown())
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_OPEN_PROVISION_BUTEE_WHILE_ROTATE_MECA_UP);

            if (!pTool.Claw1Caisson.Animation.isAtStart())
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_OPEN_PROVISION_BUTEE_WHILE_CAISSON_NOT_TOTALLY_BACK);

            return WFCouldPerformResult.C_VALID;
        }
    }
}

/**
 *
 * WFProvisionController
 *
 **/
namespace Factory.Exercise.Headrig.ProvisionController
{
    /// <summary>
    /// Carries out provision actions by driving the tool's animations. It also keeps its own
    /// conveyor on/off flag alongside the calls that start and stop the tool's conveyor.
    /// </summary>
    public class WFProvisionController : WFExerciseAController<WFHeadrigTool>
    {
        public WFProvisionController(WFHeadrigTool pTool) : base(pTool) { }

        /// <summary>
        /// These are the play speeds passed to the butee and ejector animations. The butee opens at
        /// 3.0 and closes at 1.0, and the ejector moves at 4.0 in both directions.
        /// </summary>
        protected static readonly float C_BUTEE_OPEN_PLAY_SPEED = 3.0f;
        protected static readonly float C_BUTEE_CLOSE_PLAY_SPEED = 1.0f;
        protected static readonly float C_BUTEE_EJECTOR_PLAY_SPEED = 4.0f;

        /// <summary>
        /// Set true by ACT_PROVISION_CONVEYOR_ON and false by ACT_PROVISION_CONVEYOR_OFF. No other
        /// code in this class writes it.
        /// </summary>
        public bool mIsOn;

        /// <summary>
        /// Each branch handles one action and returns. An action that matches no branch falls
        /// through, and nothing happens.
        /// </summary>
        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if (pAction == WFAction.ACT_PROVISION_CONVEYOR_ON)
            {
                mIsOn = true;
                mTool.ProvisionConveyor.Animation.play(1f);
                mTool.startProvisionConveyor();
                return;
            }
            if (pAction == WFAction.ACT_PROVISION_CONVEYOR_OFF)
            {
                mIsOn = false;
                // The conveyor animation is paused rather than played in reverse, and the tool's
                // conveyor is stopped with it.
                mTool.ProvisionConveyor.Animation.pause();
                mTool.stopProvisionConveyor();
                return;
            }

            if (pAction == WFAction.ACT_BUTEE_OPEN)
            {
                mTool.Butee.Animation.play(C_BUTEE_OPEN_PLAY_SPEED);
                return;
            }
            if (pAction == WFAction.ACT_BUTEE_CLOSE)
            {
                mTool.Butee.Animation.playReverse(C_BUTEE_CLOSE_PLAY_SPEED);
                return;
            }
            if (pAction == WFAction.ACT_BUTEE_TOGGLE)
            {
                // The speed follows the last direction: after a forward move the inverted play
                // uses the close speed 1.0, and otherwise it uses the open speed 3.0. This branch
                // tests only the direction, while the toggle check also treats a butee at start as
                // opening.
                if (mTool.Butee.Animation.getLastDirection() == MbAnimation.MbDirection.FORWARD)
                    mTool.Butee.Animation.invertPlay(C_BUTEE_CLOSE_PLAY_SPEED);
                else
                    mTool.Butee.Animation.invertPlay(C_BUTEE_OPEN_PLAY_SPEED);
                return;
            }

            if (pAction == WFAction.ACT_BUTEE_EJECTOR_OPEN)
            {
                mTool.ButeeEjector.Animation.play(C_BUTEE_EJECTOR_PLAY_SPEED);
                return;
            }
            if (pAction == WFAction.ACT_BUTEE_EJECTOR_CLOSE)
            {
                mTool.ButeeEjector.Animation.playReverse(C_BUTEE_EJECTOR_PLAY_SPEED);
                return;
            }
            if (pAction == WFAction.ACT_BUTEE_EJECTOR_TOGGLE)
            {
                // The ejector uses one speed in both directions, so its toggle needs no direction
                // test here.
                mTool.ButeeEjector.Animation.invertPlay(C_BUTEE_EJECTOR_PLAY_SPEED);
                return;
            }
        }

        /// <summary>
        /// Reports the flag written by the two conveyor branches above.
        /// </summary>
        public bool isOn()
        {
            return mIsOn;
        }
    }
}
