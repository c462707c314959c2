/*
 * Drives the cart's travel animation from the two cart speed actions and eases the playback speed
 * toward a target instead of jumping to it. onValidatedEventImpl turns an action value into a
 * target playback speed, stores it in mExpectedSpeed and takes one easing step at once. update
 * then calls updateSpeed every frame to keep moving the animation speed toward that target.
 * Whichever speed action first sets a non-zero value holds control until it returns to zero, so
 * the forward and inverted inputs cannot overwrite each other. getSpeed converts the animation
 * speed back to a physical speed for display.
 */
using Factory.Application;
using Quarevo;
using Quarevo.Logger;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Exercise.Headrig.CartMoveController
{
    public class WFCartMoveController : WFExerciseAController<WFHeadrigTool>
    {
        /// <summary>
        /// Upper bound on the inertia used for easing. With inertia capped at 20, the speed always
        /// changes by at least deltaTime / 20 per frame.
        /// </summary>
        protected static readonly float C_MAX_INERTIA = 20.0f;

        /// <summary>
        /// Centimetres of cart travel per second when the animation plays at speed 1; used to
        /// convert between physical speed and playback speed.
        /// </summary>
        protected float mAnimSpeedCMperS;
        /// <summary>
        /// The speed action that currently controls the cart, or ACT_UNKNOWN when neither does.
        /// </summary>
        protected WFAction mActionPriority;
        /// <summary>
        /// Target playback speed that updateSpeed moves the animation toward a little more each
        /// frame.
        /// </summary>
        protected float mExpectedSpeed;

        public WFCartMoveController(WFHeadrigTool pTool)
            : base(pTool)
        {

            // At playback speed 1, the whole animation distance is covered in the default long
            // duration.
            mAnimSpeedCMperS = mTool.Cart.AnimationDistance / MbConstants.C_ANIM_DEFAULT_LONG_DURATION_S;
            mActionPriority = WFAction.ACT_UNKNOWN;
            mExpectedSpeed = 0.0f;
        }

        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if (pAction == WFAction.ACT_CART_CHANGE_SPEED || pAction == WFAction.ACT_CART_CHANGE_SPEED_INV)
            {
                float lSpeed = pValue;
                if (pAction == WFAction.ACT_CART_CHANGE_SPEED_INV)
                {
                    lSpeed = -pValue;
                }
                // The value is read as a fraction of the maximum cart speed: lSpeed * maxSpeed /
                // mAnimSpeedCMperS. For example, a value of 0.5 with a 100 cm/s maximum and 50
                // cm/s per unit of playback gives playback speed 1.
                lSpeed = (float)(lSpeed / (mAnimSpeedCMperS / WFConstants.GetMaxCartSpeed(WFConstants.SpeedUnit.CM_S)));

                // Only the controlling action, or any action when none controls, may set the
                // target. A value near zero hands control back.
                if (mActionPriority == WFAction.ACT_UNKNOWN || mActionPriority == pAction)
                {
                    setExpectedSpeedCM_S(lSpeed);
                    if (MbMathTools.IsEqual(lSpeed, 0.0f, MbMathTools.C_EPSILON))
                    {
                        mActionPriority = WFAction.ACT_UNKNOWN;
                    }
                    else
                    {
                        mActionPriority = pAction;
                    }
                }
            }
        }

        protected void setExpectedSpeedCM_S(float pSpeed)
        {
            // A target that points past the end the cart is already at becomes zero, so the cart
            // stops at its limits.
            if ((mTool.Cart.Animation.isAtStart() && pSpeed < 0.0f) || (mTool.Cart.Animation.isAtEnd() && pSpeed > 0.0f))
                pSpeed = 0.0f;
            mExpectedSpeed = pSpeed;
            updateSpeed();
        }

        protected void updateSpeed()
        {
            float lCartInertia = mTool.getCartInertia();
            // Zero or negative inertia means no easing: the target speed is applied at once.
            if (lCartInertia <= 0.0f)
            {
                mTool.Cart.Animation.play(mExpectedSpeed);
                return;
            }
            if (lCartInertia > C_MAX_INERTIA)
            {
                lCartInertia = C_MAX_INERTIA;
            }

            float lSpeed = mTool.Cart.Animation.getSpeed();

            // The current and target speeds have opposite signs, so the cart is reversing. Inertia
            // is divided by the deceleration, which is capped at the inertia and forced to 1 when
            // not positive. For example, inertia 10 and deceleration 5 give an inertia of 2 for
            // this step, so the speed changes five times faster.
            if (lSpeed * mExpectedSpeed < 0.0f)
            {
                float lDeceleration = mTool.getCartDeceleration();
                if (lDeceleration > lCartInertia)
                {
                    lDeceleration = lCartInertia;
                }
                else if (lDeceleration <= 0.0f)
                {
                    lDeceleration = 1.0f;
                }
                lCartInertia = lCartInertia / lDeceleration;

            }


            if (lSpeed != mExpectedSpeed)
            {

                float lSpeedDiff = lSpeed - mExpectedSpeed;
                // The step per frame is deltaTime / inertia, capped at the remaining gap. For
                // example, deltaTime 0.02 with inertia 2 gives a step of 0.01.
                float lDeltaSpeed = Time.deltaTime / lCartInertia;
                if (lDeltaSpeed > Mathf.Abs(lSpeedDiff))
                {
                    lDeltaSpeed = Mathf.Abs(lSpeedDiff);
                }
                if (lSpeedDiff > 0.0f)
                {
                    lDeltaSpeed = -lDeltaSpeed;
                }
                float lSpeedUpdated = lSpeed + lDeltaSpeed;
                // Clamps the result so the step never passes the target, whichever direction it is
                // approaching from.
                if (lSpeedDiff > 0.0f)
                {
                    if (lSpeedUpdated < mExpectedSpeed)
                    {
                        lSpeedUpdated = mExpectedSpeed;
                    }
                }
                else
                {
                    if (lSpeedUpdated > mExpectedSpeed)
                    {
                        lSpeedUpdated = mExpectedSpeed;
                    }
                }

                mTool.Cart.Animation.play(lSpeedUpdated);
            }
        }

        public override void update()
        {
            base.update();
            updateSpeed();
        }

        public float getSpeed(WFConstants.SpeedUnit pSpeedUnit)
        {
            // The speed reads zero at either end of travel, even if the animation still has a
            // non-zero speed.
            if (mTool.Cart.Animation.isAtStart() || mTool.Cart.Animation.isAtEnd())
            {
                return 0.0f;
            }
            else if (pSpeedUnit == WFConstants.SpeedUnit.M_MIN)
            {
                // Multiplying by 0.6 converts cm/s to m/min (60 s / 100 cm).
                return Mathf.Abs(mTool.Cart.Animation.getSpeed()) * mAnimSpeedCMperS * 0.6f;
            }
            else if (pSpeedUnit == WFConstants.SpeedUnit.CM_S)
            {
                return Mathf.Abs(mTool.Cart.Animation.getSpeed()) * mAnimSpeedCMperS;
            }
            else
            {
                MbLogger.LogError("CartMoveController.getSpeed : unknwon speed unit " + pSpeedUnit);
                return Mathf.Abs(mTool.Cart.Animation.getSpeed()) * mAnimSpeedCMperS;
            }
        }
    }
}
