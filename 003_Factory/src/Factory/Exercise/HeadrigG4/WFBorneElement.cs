/*
 * Models one borne: a caisson animation, its claw element and a reference point, numbered by a
 * 1-based Index. While enabled, the caisson is held in the normalized range 0.2..1 by position
 * bounds. Disabling it removes the bounds and plays the caisson back toward its start. The manual
 * moves set the position directly inside the enabled range, and they are ignored while the borne
 * is disabled or while a bounded move is running. A shift takes two calls: beginShiftCaisson
 * bounds the caisson and plays it backward by a delta, and endShiftCaisson pauses it and restores
 * the enabled range.
 */
using System;

using Quarevo.Animations;
using Quarevo.Rendering;

using UnityEngine;

namespace Factory.Exercise.HeadrigG4
{
    public class WFBorneElement
    {
        /// <summary>
        /// Index is appended to this prefix by CaissonColliderName, which gives each borne its own
        /// collider name.
        /// </summary>
        protected static readonly string C_COL_CART_CAISSON_NAME_ =
            Quarevo.MbConstants.C_MOVABLE_BOX_COLLIDERS_PATTERN + "caisson0";

        protected static readonly float C_ENABLED_START_POS = 0.2f;
        protected static readonly float C_ENABLED_END_POS = 1f;

        protected static readonly string C_REF_POINT_NAME_ = "refPoint";

        public WFClawElement ClawElement { get; protected set; }

        public string CaissonColliderName {
            get { return C_COL_CART_CAISSON_NAME_ + this.Index; }
        }

        public MbAnimatedObject Caisson { get; protected set; }
        public bool IsShifting { get; private set; }

        protected WFBorneId Id { get; private set; }

        /// <summary>
        /// The set indexes its four-element array with (int)Id, so the ids map to Index values 1 to
        /// 4.
        /// </summary>
        public int Index {
            get { return (int) Id + 1; }
        }

        protected bool mIsEnabled;

        protected Transform mRefPoint;

        public WFBorneElement(WFBorneId pID, string[] pClawCollideNames, MbAnimations pAnimations) {
            Id = pID;
            IsShifting = false;

            Caisson = new MbAnimatedObject("Caisson " + Index, "caisson0" + Index);
            Caisson.initialize(pAnimations, WFConstants.C_UNITY_TO_CM, WFConstants.C_ANIM_EPSILON);
            ClawElement = new WFClawElement(Index, pClawCollideNames, pAnimations);

            // Starting from false makes the setEnabled(true) call below see a state change, so it
            // applies the enabled bounds.
            mIsEnabled = false;

            setEnabled(true);
            // The reference point is looked up under the caisson object by a name such as
            // "refPoint03" for Index 3. Its world X is used by the cart to lay out provisioning
            // positions.
            mRefPoint = MbGameObjectTools.FindByName(
                C_REF_POINT_NAME_ + "0" + Index,
                Caisson.Object
            ).transform;
        }

        public float getRefPointZ() {
            return mRefPoint.position.z;
        }

        public float getRefPointX() {
            return mRefPoint.position.x;
        }

        public bool isEnabled() {
            return mIsEnabled;
        }

        public void setEnabled(bool pIsEnabled) {
            var lastState = mIsEnabled;
            mIsEnabled = pIsEnabled;
            // Only a real transition acts, so repeated calls neither reapply the bounds nor replay
            // the return.
            if (lastState != mIsEnabled) {
                if (mIsEnabled) {
                    Caisson.Animation.setPosBounds(
                        C_ENABLED_START_POS,
                        C_ENABLED_END_POS,
                        MbAnimation.MbPosBoundsMode.MOVE_NEAREST,
                        1.0f
                    );
                } else {
                    Caisson.Animation.unsetPosBounds();
                    // Reverse play at the default speed sends the caisson back toward its start,
                    // below the 0.2 enabled minimum, now that no bounds hold it.
                    Caisson.Animation.playReverse();
                }
            }
        }

        public bool isChangingState() {
            return Caisson.Animation.isPosBoundsBusyMoving();
        }

        public void moveCaisson(float pDelta) {
            if (isEnabled() && !Caisson.Animation.isPosBoundsBusyMoving()) {
                // The result is clamped to the enabled range. For example, 0.95 + 0.1 = 1.05
                // becomes 1.
                var position = Caisson.Animation.getPosition() + pDelta;
                
                if (position < C_ENABLED_START_POS)
                {
                    position = C_ENABLED_START_POS;
                } 
                else if (position > C_ENABLED_END_POS)
                {
                    position = C_ENABLED_END_POS;
                }
                Caisson.Animation.setPosition(position);
            }
        }

        public void moveCaissonToPosition(float target, float speed) {
            // A target outside 0.2..1 is ignored entirely instead of being clamped.
            if (isEnabled() && !Caisson.Animation.isPosBoundsBusyMoving()
                && target.IsInRange(C_ENABLED_START_POS, C_ENABLED_END_POS))
            {
                speed = Mathf.Abs(speed);
                var current = Caisson.Animation.getPosition();
                var delta = target - current;
                // The step is capped at speed per call. For example, from 0.3 toward 0.8 with a
                // speed of 0.1, the caisson moves to 0.4.
                delta = delta.Clamp(-speed, speed);
                var position = current + delta;
                if (position< C_ENABLED_START_POS) {
                    position = C_ENABLED_START_POS;
                }
                else if (position > C_ENABLED_END_POS) {
                    position = C_ENABLED_END_POS;
                }
                Caisson.Animation.setPosition(position);
            }
        }

        public void beginShiftCaisson(float pDelta) {
            // The IsShifting guard makes repeated begin calls do nothing until endShiftCaisson
            // runs.
            if (isEnabled() && !IsShifting) {
                IsShifting = true;
                // The bounds span from delta below the current position up to it. For example, 0.6
                // with a delta of 0.1 gives 0.5..0.6. The negative play speed then runs the
                // caisson backward inside them.
                Caisson.Animation.setPosBounds(
                    Caisson.Animation.getPosition() - pDelta,
                    Caisson.Animation.getPosition(),
                    MbAnimation.MbPosBoundsMode.FORCE_NEAREST,
                    1
                );
                Caisson.Animation.play(-pDelta);
            }
        }

        public void endShiftCaisson() {
            if (isEnabled() && IsShifting) {
                IsShifting = false;
                Caisson.Animation.pause();
                // Restores the enabled range, with FORCE_NEAREST instead of the MOVE_NEAREST used
                // by setEnabled.
                Caisson.Animation.setPosBounds(
                    C_ENABLED_START_POS,
                    C_ENABLED_END_POS,
                    MbAnimation.MbPosBoundsMode.FORCE_NEAREST,
                    1
                );
            }
        }

        public bool isCaissonAnimationSpeedZero() {
            // This is an exact float comparison, so a speed that is only near zero counts as
            // moving.
            if (Caisson.Animation.getSpeed() == 0) {
                return true;
            }

            return false;
        }
    }
}
