/*
 * Autopilot variant of the cart caisson controller. On each update with autopilot enabled, it
 * picks a caisson velocity and may send cart shift, claw position or step-unstacking actions, then
 * always runs the base update. The decisions follow the processed billon through its states.
 * Caissons retreat when there is no valid billon on the cart, and an unlocked billon is clamped
 * and advanced. A billon whose orientation is out of tolerance is backed up. Otherwise the active
 * consign step is carried out through the division program and a final position correction.
 * isAutoMoveDone applies the same conditions to tell whether that movement is finished.
 */
using Factory.Application;
using System;
using UnityEngine;
namespace Factory.Exercise.Headrig.CartCaissonControllerAutopilot
{
    public class WFCartCaissonControllerAutopilot : CartCaissonController.WFCartCaissonController
    {
        /// <summary>
        /// Autopilot speeds reuse the base controller's division speeds; the low one is used within
        /// 50 mm of the target.
        /// </summary>
        protected static readonly float C_AUTOPILOT_HIGH_SPEED = CartCaissonController.WFCartCaissonController.C_CAISSONS_DIVISION_HIGH_SPEED;
        protected static readonly float C_AUTOPILOT_LOW_SPEED = CartCaissonController.WFCartCaissonController.C_CAISSONS_DIVISION_LOW_SPEED;
        public WFCartCaissonControllerAutopilot(WFHeadrigTool pTool) : base(pTool)
        {
        }

        public override void update()
        {
            // Reset to the high speed on every update; only the fine correction lowers it.
            float lForwardSpeed = C_AUTOPILOT_HIGH_SPEED;
            if (isAutopilotEnabled())
            {
                // Zero means that no move command is sent during this update.
                float lVelocity = 0;
                WFHeadrigBillon lBillon = mTool.getProcessedBillon();
                if (lBillon.isValid())
                {
                    if (lBillon.isOnCart())
                    {
                        if (lBillon.isLocked())
                        {
                            // The consign is carried out only once the billon is locked and its
                            // orientation error is within tolerance.
                            if (WFConstants.Is360DegOrientationErrorWithinTolerances(mTool.getBillonOrientationError()))
                            {
                                if (mTool.getConsignManager().hasActiveStep())
                                {
                                    WFHeadrigConsignStep lConsign = mTool.getConsignManager().getActiveStep();
                                    // An evacuation step only shifts the cart, and rotation-only
                                    // steps cause no cart movement here.
                                    if (lConsign.isEvacuation()) {
                                        if (!isShifted())
                                        {
                                            checkAndSendIfValid(WFAction.ACT_CART_SHIFT, 0f, WFEventSender.INTERNAL, false);
                                        }
                                    }
                                    else if (!lConsign.isRotationOnly())
                                    {
                                        bool lPerformKeyFlottant = false;
                                        // On a single-cut saw, a billon already past the blade is
                                        // shifted, and positioning happens only while the billon
                                        // is before the blade. Other cutter types position
                                        // whenever the billon is not over or in front of the
                                        // blade.
                                        if (mTool.getCutterType() == WFCutterType.MONO_CUT)
                                        {
                                            if (lBillon.isAfterBlade() && !lBillon.isOverOrFrontOfBlade())
                                            {
                                                if (!isShifted())
                                                {
                                                    checkAndSendIfValid(WFAction.ACT_CART_SHIFT, 0f, WFEventSender.INTERNAL, false);
                                                }
                                            }

                                            if (lBillon.isBeforeBlade())
                                                lPerformKeyFlottant = true;
                                        }
                                        else if (lBillon.isOverOrFrontOfBlade() != true)
                                        {
                                            lPerformKeyFlottant = true;
                                        }

                                        if (lPerformKeyFlottant)
                                        {
                                            // SHOULD DO THE PROGRAM FIRST

                                            bool lDeltaPositionIsReached;
                                            // The division program is applied first; the fine
                                            // correction starts only once its delta position is
                                            // reached.
                                            getDeltaPositionFromDivisionProgram(out lDeltaPositionIsReached);
                                            if (!lDeltaPositionIsReached)
                                            {
                                                applyDivisionProgram();
                                            }
                                            else
                                            {
                                                // Signed error between the billon's cut position and
                                                // the default cut size, in Unity units; positive
                                                // means move forward, negative means move backward.
                                                // For example, an error of 30 mm is within 50 mm and
                                                // uses the low speed, while 80 mm uses the high
                                                // speed. An error within C_GLOBAL_POSITION_TOLERANCE
                                                // leaves the velocity at zero.
                                                float lError = lBillon.getCutPositionError(getDefaultDosseCutSizeInFlottant(lBillon), mTool.getRefDistanceMM());
                                                float lAbsError = Math.Abs(lError);
                                                if (lAbsError > WFConstants.C_GLOBAL_POSITION_TOLERANCE)
                                                {
                                                    if (lAbsError <= (50.0f * WFConstants.C_MM_TO_UNITY))
                                                    {
                                                        lForwardSpeed = C_AUTOPILOT_LOW_SPEED;
                                                    }

                                                    if (lError > 0.0f)
                                                    {
                                                        lVelocity = lForwardSpeed;

                                                        // If the first claw caisson is already at the end of
                                                        // its travel while the target is still ahead, the
                                                        // active step is removed from the consign manager.
                                                        if (mTool.Claw1Caisson.Animation.isAtEnd())
                                                        {
                                                            Quarevo.Logger.MbLogger.LogError("Autopilot can't perform given consign. Unstacking it");
                                                            mTool.getConsignManager().unstackStep();
                                                        }
                                                    }
                                                    else if (lError < 0.0f)
                                                    {
                                                        lVelocity = -lForwardSpeed;

                                                        // Same rule as for the forward case, applied at the
                                                        // start of travel when moving backward.
                                                        if (mTool.Claw1Caisson.Animation.isAtStart())
                                                        {
                                                            Quarevo.Logger.MbLogger.LogError("Autopilot can't perform given consign. Unstacking it");
                                                            mTool.getConsignManager().unstackStep();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Not in 360 -> move the board before the blade
                                if (mTool.getCutterType() == WFCutterType.MONO_CUT)
                                {
                                    // A single-cut saw shifts a billon that is past the blade, and
                                    // backs up one that is neither past nor over the blade. Other
                                    // cutters back up until the first claw caisson reaches its
                                    // start.
                                    if (lBillon.isAfterBlade() && !lBillon.isOverOrFrontOfBlade())
                                    {
                                        if (!isShifted()) {
                                            checkAndSendIfValid(WFAction.ACT_CART_SHIFT, 0f, WFEventSender.INTERNAL, false);
                                        }
                                    }
                                    else
                                    if ((!lBillon.isAfterBlade() && (!lBillon.isOverOrFrontOfBlade())))
                                    {
                                        lVelocity = -lForwardSpeed;
                                    }
                                }
                                else
                                if (!mTool.Claw1Caisson.Animation.isAtStart())
                                {
                                    lVelocity = -lForwardSpeed;
                                }
                            }
                        }
                        else
                        {
                            // CHECK THE PROGRESSION OF THE JAWS
                            if (mTool.getConsignManager().hasActiveStep() && mTool.getConsignManager().getActiveStep().isLastClaw())
                            {
                                // The last claw step gets the weak horizontal claw position and
                                // every other case gets the strong one; each action is sent only
                                // when the current position differs.
                                if (isClawsHorizontalPosStrong())
                                {
                                    checkAndSendIfValid(WFAction.ACT_CART_CLAWS_POS_WEAK, 0f, WFEventSender.INTERNAL, false);
                                }
                            }
                            else
                            if (!isClawsHorizontalPosStrong())
                            {
                                checkAndSendIfValid(WFAction.ACT_CART_CLAWS_POS_STRONG, 0f, WFEventSender.INTERNAL, false);
                            }


                            // An unlocked billon is advanced when the cart is at its start with
                            // all rotate mechanisms down, or whenever it does not collide with the
                            // cart caissons.
                            if (mTool.Cart.Animation.isAtStart() && mTool.areAllRotateMecaDown())

                            {
                                lVelocity = lForwardSpeed;
                            }
                            else
                            if (!lBillon.getState().CollideCartCaissons)
                            {
                                lVelocity = lForwardSpeed;
                            }
                        }
                    }
                    else
                    {
                        // With no billon on the cart, or an invalid one, the caissons retreat
                        // until the first claw caisson is at its start.
                        if (!mTool.Claw1Caisson.Animation.isAtStart())
                        {
                            lVelocity = -lForwardSpeed;
                        }
                    }
                }
                else
                {
                    if (!mTool.Claw1Caisson.Animation.isAtStart()) {
                        lVelocity = -lForwardSpeed;
                    }
                }

                // Any movement first resets the billon's cut reference. If the velocity command is
                // rejected, a zero-velocity command is tried instead.
                if (lVelocity != 0.0f)
                {
                    lBillon.resetCutReference();
                    if (!checkAndSendIfValid(WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD, lVelocity, WFEventSender.INTERNAL, false))
                    {
                        checkAndSendIfValid(WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD, 0.0f, WFEventSender.INTERNAL, false);
                    }
                }
            }

            // The base update runs even when autopilot is off.
            base.update();
        }

        /// <summary>
        /// Returns true when nothing is left to do: no division commands, no active step or no
        /// billon. On a single-cut saw, a billon past the blade is done once the cart is shifted,
        /// and one that is not before the blade is done at once. On other cutters, a billon over or
        /// in front of the blade is done. Otherwise the result is whether the division program was
        /// applied, until its delta position is reached, and after that whether the cut position
        /// error is within tolerance.
        /// </summary>
        public bool isAutoMoveDone()
        {
            if (mTool.getDivisionProgram().getCommandsQuantity() == 0 || !mTool.getConsignManager().hasActiveStep() || mTool.getProcessedBillon() == null)
                return true;

            WFHeadrigBillon lBillon = mTool.getProcessedBillon();

            // If we are at 90deg program, don't wait to have the same position
            if (mTool.getCutterType() == WFCutterType.MONO_CUT)
            {
                if (lBillon.isAfterBlade() && !lBillon.isOverOrFrontOfBlade())
                {
                    if (!isShifted())
                        return false;

                    return true;
                }
                else if (!lBillon.isBeforeBlade())
                    return true;
            }
            else
            {
                if (lBillon.isOverOrFrontOfBlade())
                    return true;
            }

            bool lDeltaPositionIsReached;
            getDeltaPositionFromDivisionProgram(out lDeltaPositionIsReached);
            if (!lDeltaPositionIsReached)
            {
                // Wait the DVI program done ?
                return mTool.getDivisionProgram().isApplyed();
            }
            else
            {
                // Wait final position
                if (Math.Abs(mTool.getProcessedBillon().getCutPositionError(getDefaultDosseCutSizeInFlottant(lBillon), mTool.getRefDistanceMM())) <= WFConstants.C_GLOBAL_POSITION_TOLERANCE)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Target cut size in millimetres. It is the regular autopilot size, or the humpback
        /// first-cut size when the billon is a humpback with no cut made yet.
        /// </summary>
        private float getDefaultDosseCutSizeInFlottant(WFHeadrigBillon pBillon)
        {
            WFBillonParameters.WFAutopilotDosseCutSize lDosseCutSize = pBillon.getAutopilotDosseCutSize();
            float lSize = lDosseCutSize.CutSizeMM;
            if (pBillon.isHumpback() && pBillon.getCutQuantity() == 0)
                lSize = lDosseCutSize.HBFirstCutSizeMM;
            return lSize;
        }
    }
}
