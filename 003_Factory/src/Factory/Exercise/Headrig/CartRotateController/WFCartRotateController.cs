/*
 * Handles rotation of the billon on the cart: precondition checks for the rotate meca, analog
 * rotation and claw actions, and the controller that carries them out. Raising the meca sets
 * mAllowRotation and begins billon rotation. While that flag is set, analog CW/CCW values rotate
 * the billon in steps and spin the meca wheel animation. Lowering the meca clears the flag, ends
 * the rotation and stops the wheel. Each frame, update stops raising claws once the billon reports
 * contact with both claws and caissons. It also completes a rotation-only consign step once the
 * orientation error is within tolerance.
 */
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Headrig;

namespace Factory.Exercise.Headrig.CartRotateController
{
    public static class WFCouldPerform_ACT_CART_TRUNK_MECA_ROTATE_UP
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // Raising the meca requires a billon on the cart that is not locked.
            if (!pTool.getProcessedBillon().isOnCart())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_NO_BILLON_ON_CART);
            }
            if (pTool.getProcessedBillon().isLocked())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_BILLON_LOCKED);
            }
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_CART_TRUNK_MECA_ROTATE_UP;
    }

    public static class WFCouldPerform_ACT_CART_TRUNK_MECA_ROTATE_DOWN
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // Lowering the meca is always allowed.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_CART_TRUNK_MECA_ROTATE_DOWN;
    }

    public static class WFCouldPerform_ACT_CART_TRUNK_MECA_ROTATE_TOGGLE
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // A toggle is checked as the move it will make: a meca that is down is raised,
            // otherwise it is lowered.
            if (pTool.isRotateMecaDown())
            {
                return WFCouldPerform_ACT_CART_TRUNK_MECA_ROTATE_UP.CouldPerform(pValue,pSender, pTool);
            }
            return WFCouldPerform_ACT_CART_TRUNK_MECA_ROTATE_DOWN.CouldPerform(pValue, pSender, pTool);
            
        }

        public static WFAction C_ACTION = WFAction.ACT_CART_TRUNK_MECA_ROTATE_TOGGLE;
    }

    public static class WFCouldPerform_ACT_ANALOG_CART_TRUNK_ROTATE_CW
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // A zero value is always valid so the wheel can be stopped when the input is released.
            if (pValue != 0)
            {
                // Both billon checks are skipped when no billon is being processed, leaving only
                // the meca test.
                if (pTool.getProcessedBillon() != null && !pTool.getProcessedBillon().isOnCart())
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_NO_BILLON_ON_CART);
                }
                if (pTool.getProcessedBillon() != null && pTool.getProcessedBillon().isLocked())
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_BILLON_LOCKED);
                }
                // Analog rotation needs the meca raised.
                if (pTool.isRotateMecaDown())
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_ROTATE_MECA_IS_DOWN);
                }
            }
            
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        public static WFAction C_ACTION = WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW;
    }

    public static class WFCouldPerform_ACT_ANALOG_CART_TRUNK_ROTATE_CCW
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // Counter-clockwise rotation uses the same conditions as clockwise.
            return WFCouldPerform_ACT_ANALOG_CART_TRUNK_ROTATE_CW.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CCW;
    }

    public static class WFCouldPerform_ACT_CART_TRUNK_CLAWS_ROTATE_UP
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // Same conditions as raising the meca: a billon on the cart that is not locked.
            if (!pTool.getProcessedBillon().isOnCart())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_NO_BILLON_ON_CART);
            }
            if (pTool.getProcessedBillon().isLocked())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_ROTATE_WHILE_BILLON_LOCKED);
            }
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_UP;
    }

    public static class WFCouldPerform_ACT_CART_TRUNK_CLAWS_ROTATE_DOWN
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // Lowering the claws is always allowed.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_DOWN;
    }

    /// <summary>
    /// Turns validated rotation, meca and claw actions into billon rotation and animation playback,
    /// and polls collisions and consign progress in update.
    /// </summary>
    public class WFCartRotateController : WFExerciseAController<WFHeadrigTool>
    {
        public WFCartRotateController(WFHeadrigTool pTool) : base(pTool)
        {
        }

        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if (pAction == WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW)
            {
                // mAllowRotation changes only on meca up/down events. A zero value, or rotation
                // while not allowed, pauses the wheel if it is spinning.
                if (pValue != 0 && mAllowRotation)
                {
                    // Clockwise passes a negative angle and plays the wheel forward;
                    // counter-clockwise does the opposite. For example, a value of 0.5 rotates by
                    // -2 per event.
                    mTool.doRotateBillon(-C_CART_ROTATE_ANGLE*pValue);
                    mTool.RotateMecaWheel.Animation.play(pValue);
                } 
                else if (mTool.RotateMecaWheel.Animation.getSpeed() != 0)
                {
                    mTool.RotateMecaWheel.Animation.pause();
                }
            }
            else if (pAction == WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CCW) 
            {
                if (pValue != 0 && mAllowRotation)
                {
                    mTool.doRotateBillon(C_CART_ROTATE_ANGLE * pValue);
                    mTool.RotateMecaWheel.Animation.play(-pValue);
                }
                else if (mTool.RotateMecaWheel.Animation.getSpeed() != 0)
                {
                    mTool.RotateMecaWheel.Animation.pause();
                }
            }
            else if (pAction == WFAction.ACT_CART_TRUNK_MECA_ROTATE_TOGGLE)
            {
                // The toggle re-enters this method with the explicit up or down action, chosen
                // from the current meca state.
                if (mTool.isRotateMecaDown())
                {
                    onValidatedEventImpl(WFAction.ACT_CART_TRUNK_MECA_ROTATE_UP, pValue, pSender);
                }
                else
                {
                    onValidatedEventImpl(WFAction.ACT_CART_TRUNK_MECA_ROTATE_DOWN, pValue, pSender); 
                }
            }
            else if (pAction == WFAction.ACT_CART_TRUNK_MECA_ROTATE_UP)
            {
                // Rotation is enabled before the meca animation starts, so analog events take
                // effect immediately.
                mAllowRotation = true;
                mTool.beginRotateBillon();
                mTool.RotateMeca.Animation.play(C_CART_ROTATE_PLAY_SPEED);
            }
            else if(pAction == WFAction.ACT_CART_TRUNK_MECA_ROTATE_DOWN)
            {
                mAllowRotation = false;
                mTool.endRotateBillon();
                mTool.RotateMeca.Animation.playReverse(C_CART_ROTATE_PLAY_SPEED);
                // The wheel is paused so it does not keep spinning after the meca is lowered.
                mTool.RotateMecaWheel.Animation.pause();
            }
            else if(pAction == WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_UP)
            {
                // Both claw locks are driven together at the same speed.
                mTool.RotateLock1.Animation.play(C_CART_ROTATE_CLAWS_PLAY_SPEED);
                mTool.RotateLock2.Animation.play(C_CART_ROTATE_CLAWS_PLAY_SPEED);
            }
            else if(pAction == WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_DOWN)
            {
                mTool.RotateLock1.Animation.playReverse(C_CART_ROTATE_CLAWS_PLAY_SPEED);
                mTool.RotateLock2.Animation.playReverse(C_CART_ROTATE_CLAWS_PLAY_SPEED);
            }
        }

        public override void update()
        {
            // Only raising claws (positive speed) are stopped, and only when the billon state
            // reports contact with both claws and caissons.
            if (mTool.getProcessedBillon().getState().CollideCartRotateClaws && mTool.getProcessedBillon().getState().CollideCartCaissons &&
                mTool.RotateLock1.Animation.getSpeed() > 0)
            {
                mTool.RotateLock1.Animation.pause();
                mTool.RotateLock2.Animation.pause();
            }

            // Checked every frame. Once the orientation error is within the 360° tolerance, the
            // step is unstacked, the division program is notified and the texts are refreshed.
            if(mTool.getConsignManager().hasActiveStep() && mTool.getConsignManager().getActiveStep().isRotationOnly() 
                && WFConstants.Is360DegOrientationErrorWithinTolerances(mTool.getBillonOrientationError()))
            {
                mTool.getConsignManager().unstackStep();
                mTool.getDivisionProgram().onRotateStepPerformed();
                mTool.updateDivisionTexts();
            }
        }

        /// <summary>
        /// True only between a meca up event and the next meca down event; false at construction.
        /// </summary>
        protected bool mAllowRotation;

        protected static readonly float C_CART_ROTATE_PLAY_SPEED = 4;
        protected static readonly float C_CART_ROTATE_CLAWS_PLAY_SPEED = 4;
        /// <summary>
        /// Angle, multiplied by the analog value, passed to doRotateBillon on each analog event.
        /// </summary>
        protected static readonly float C_CART_ROTATE_ANGLE = 4f;
        

    }
}
