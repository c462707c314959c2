/*
 * Drives the cart animation and owns the borne set that rides on it. The billon length in
 * millimetres selects a provisioning configuration, meaning which bornes hold the billon, from an
 * ordered length table. InitMaps must run after construction: it builds the two position
 * dictionaries, turning each configuration into a normalized cart position around the provision
 * center and the retake-circuit center from the spacing of the bornes' reference points. The
 * autopilot checks then compare the cart's current position with those targets within a tolerance.
 * lockAutopilotPosition and unlockAutopilotPosition pin and release the cart with position bounds.
 */
using System.Collections.Generic;
using Factory.Application;
using Quarevo.Animations;
using Quarevo.Logger;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4
{
    public class WFCartElement
    {
        protected static readonly float C_CART_AUTOPILOT_END_POS_LAYOUT_1 = 0.77f;
        protected static readonly float C_CART_AUTOPILOT_END_POS_LAYOUT_2 = 0.95f;
        protected static readonly float C_CART_AUTOPILOT_START_POS_LAYOUT_1 = 0.09f;
        protected static readonly float C_CART_AUTOPILOT_START_POS_LAYOUT_2 = 0.4f;
        
        public enum WFProvisionPos
        {
            PP_1_2,
            PP_1_2_3,
            PP_1_2_3_4,
            PP_UNDEFINED
        }

        /// <summary>
        /// InitMaps replaces this starting value with 10 cm expressed as a fraction of the cart
        /// travel. For example, a travel of 500 cm gives 0.02.
        /// </summary>
        protected float CART_PROVISION_POS_EPSILON = 4;
        protected static readonly float CART_PROVISION_POS_EPSILON_CM = 10;

        public WFBorneElementSet BorneElementSet { get; protected set; }
        protected float C_CART_MAX_ROT_POS;


        protected MbAnimatedObject Cart;


        /// <summary>
        /// Entries are upper length limits in millimetres checked in order, so they must stay
        /// ascending for the first match to be the right one.
        /// </summary>
        protected List<KeyValuePair<float, WFProvisionPos[]>> mProvisionPositionMap;
        protected WFProvisionPos[] mUndefinedProvisionPosition;

        protected Dictionary<WFProvisionPos, float> mProvisionToAnimationPositionMap;

        protected Dictionary<WFProvisionPos, float> mRetakeCircuitToAnimationPositionMap;
        protected float mCartProvisionPosEpsilon;
        protected float mAnimSpeedCMperS;


        public WFCartElement(MbAnimations pAnimations, string[] pClawCollideNames) {
            Cart = new MbAnimatedObject("Chariot", "chariot");
            Cart.initialize(pAnimations, WFConstants.C_UNITY_TO_CM, WFConstants.C_ANIM_EPSILON);
            // Default speed in cm/s is the full travel covered in the library's default long
            // duration.
            mAnimSpeedCMperS = getAnimationDistance() / Quarevo.MbConstants.C_ANIM_DEFAULT_LONG_DURATION_S;
            mUndefinedProvisionPosition = new WFProvisionPos[1] {WFProvisionPos.PP_UNDEFINED};
            mProvisionPositionMap = new List<KeyValuePair<float, WFProvisionPos[]>>();
            // The new array holds the enum default, which is PP_1_2, so billons up to 2500 mm use
            // bornes 1 and 2.
            mProvisionPositionMap.Add(new KeyValuePair<float, WFProvisionPos[]>(2500f, new WFProvisionPos[1]));
            mProvisionPositionMap.Add(new KeyValuePair<float, WFProvisionPos[]>(3500f,
                new WFProvisionPos[1] {WFProvisionPos.PP_1_2_3}));
            // The float.MaxValue limit catches every finite length above 3500 mm and maps it to
            // all four bornes.
            mProvisionPositionMap.Add(new KeyValuePair<float, WFProvisionPos[]>(float.MaxValue,
                new WFProvisionPos[1] {WFProvisionPos.PP_1_2_3_4}));

            BorneElementSet = new WFBorneElementSet(pAnimations, pClawCollideNames);
        }

        /// <summary>
        /// The provisioning lookups index dictionaries that are created only here, so this method
        /// must run before any of them.
        /// </summary>
        public void InitMaps(float provisionCenterX, float retakeCircuitCenterX) {
            buildInternalMap(ref mProvisionToAnimationPositionMap, provisionCenterX);
            buildInternalMap(ref mRetakeCircuitToAnimationPositionMap, retakeCircuitCenterX);
            // Only values above zero raise the maximum, so the 0 stored for PP_UNDEFINED never
            // sets it. The result is the farthest provisioning position, which the rotation check
            // uses.
            C_CART_MAX_ROT_POS = 0;
            foreach (var pair in mProvisionToAnimationPositionMap) {
                if (pair.Value > C_CART_MAX_ROT_POS) {
                    C_CART_MAX_ROT_POS = pair.Value;
                }
            }

            CART_PROVISION_POS_EPSILON = CART_PROVISION_POS_EPSILON_CM / Cart.AnimationDistance;
        }

        /// <summary>
        /// Positions are world X values normalized by the cart's X movement bounds. The reference
        /// points are read at their current world positions when this runs.
        /// </summary>
        protected void buildInternalMap(ref Dictionary<WFProvisionPos, float> provisionPos, float pProvisionCenterX) {
            Quaternion refMin, refMax;
            Vector3 posMin, posMax;
            Cart.Animation.getMovementsBounds(Cart.Object, out refMin, out refMax, out posMin, out posMax);

            var diffRef1and2 = BorneElementSet.BorneElement2.getRefPointX() - BorneElementSet.BorneElement1.getRefPointX();
            var diffRef2and3 = BorneElementSet.BorneElement3.getRefPointX() - BorneElementSet.BorneElement2.getRefPointX();
            var diffRef1and3 = BorneElementSet.BorneElement3.getRefPointX() - BorneElementSet.BorneElement1.getRefPointX();
            var com12 = diffRef1and2 / 2;
            var com23 = diffRef2and3 / 2;
            var com13 = diffRef1and3 / 2;
            var min = posMin.x;
            var max = posMax.x;
            var lPositionX = 0.0f;
            provisionPos = new Dictionary<WFProvisionPos, float>();
            // For example, with a center of 5, com23 and com12 both 0.5, and bounds 0..10, PP_1_2
            // sits at X 6, which gives a normalized 0.6.
            lPositionX = pProvisionCenterX + com23 + com12;
            provisionPos.Add(WFProvisionPos.PP_1_2, (lPositionX - min) / (max - min));
            // With evenly spaced bornes d apart, com13 - com23 is d/2, so this is half a spacing
            // from the center.
            lPositionX = pProvisionCenterX - com23 + com13;
            provisionPos.Add(WFProvisionPos.PP_1_2_3, (lPositionX - min) / (max - min));
            lPositionX = pProvisionCenterX;
            provisionPos.Add(WFProvisionPos.PP_1_2_3_4, (lPositionX - min) / (max - min));
            // Undefined lengths map to 0, the start of the cart travel.
            provisionPos.Add(WFProvisionPos.PP_UNDEFINED, 0f);
        }

        /// <summary>
        /// Returns 0 when the cart is within the animation's position tolerance of the target, 1
        /// when the target lies ahead and -1 when it lies behind.
        /// </summary>
        public int GetTargetDirection(float position) {
            if (isAtPosition(position)) {
                return 0;
            }

            return position > GetCartPosition() ? 1 : -1;
        }

        public float GetCartPosition() {
            return Cart.Animation.getPosition();
        }

        public void lockAutopilotPosition(float pPosition, float pSpeed) {
            // Bounds are set only when no bounded move is running and the cart is not already at
            // the target, so a move in progress is not restarted.
            if (!Cart.Animation.isPosBoundsBusyMoving() && !isAtPosition(pPosition)) {
                Cart.Animation.setPosBounds(pPosition, pPosition,
                    MbAnimation.MbPosBoundsMode.MOVE_NEAREST, pSpeed);
            }
        }

        public void unlockAutopilotPosition() {
            // The lock is released only after the bounded move has finished.
            if (Cart.Animation.isPosBoundsEnabled() && !Cart.Animation.isPosBoundsBusyMoving()) {
                Cart.Animation.unsetPosBounds();
            }
        }

        public GameObject getGameObject() {
            return Cart.Object;
        }

        public void play(float pSpeed) {
            // Manual play is ignored while the autopilot is moving the cart.
            if (!Cart.Animation.isPosBoundsBusyMoving()) {
                Cart.Animation.play(pSpeed);
            }
        }

        public float getPosition() {
            return Cart.Animation.getPosition();
        }

        public bool isAtPosition(float pPosition) {
            return Cart.Animation.isAtPosition(pPosition);
        }

        public bool isBorneEnabled(WFBorneId pBorneId) {
            return BorneElementSet.getBorne(pBorneId).isEnabled();
        }

        public bool hasSomeAutopilotBorneChangingState() {
            return BorneElementSet.hasSomeBornesChangingState();
        }

        /// <summary>
        /// Works by matching text: the configuration's enum name is searched for the borne's index
        /// digit. For example, PP_1_2_3 contains "3" but not "4", so borne 3 is expected enabled
        /// and borne 4 is not. PP_UNDEFINED contains no digit, so every borne is expected disabled.
        /// An empty array expects every borne enabled.
        /// </summary>
        public bool getExpectedAutopilotProvisioningBorneState(float pBillonLengthMM, WFBorneId pBorneId) {
            var element = BorneElementSet.getBorne(pBorneId);
            var allowedProvisioningPos = getAllowedProvisioningPos(pBillonLengthMM);
            if (allowedProvisioningPos.Length != 0) {
                if (allowedProvisioningPos[0].ToString().Contains(element.Index.ToString())) {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Claws may come down only when at least two bornes are enabled and every borne's enabled
        /// state exactly matches the configuration. For example, a 3000 mm billon needs bornes 1 to
        /// 3 on and borne 4 off.
        /// </summary>
        public bool couldClawsDown(float pBillonLengthMM) {
            if (!BorneElementSet.hasMinimumEnabledQuantity()) {
                return false;
            }

            var enabledState = new bool[4] {
                BorneElementSet.BorneElement1.isEnabled(),
                BorneElementSet.BorneElement2.isEnabled(),
                BorneElementSet.BorneElement3.isEnabled(),
                BorneElementSet.BorneElement4.isEnabled()
            };
            if (enabledState[0] != getExpectedAutopilotProvisioningBorneState(pBillonLengthMM, WFBorneId.BID_1)
                || enabledState[1] != getExpectedAutopilotProvisioningBorneState(pBillonLengthMM, WFBorneId.BID_2)
                || enabledState[2] != getExpectedAutopilotProvisioningBorneState(pBillonLengthMM, WFBorneId.BID_3)
                || enabledState[3] != getExpectedAutopilotProvisioningBorneState(pBillonLengthMM, WFBorneId.BID_4)) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives the retake-circuit target for the length's configuration, or 0 when no
        /// configuration is returned.
        /// </summary>
        public float getAutopilotRetakeCircuitPos(float pBillonLengthMM) {
            var allowedProvisioningPos = getAllowedProvisioningPos(pBillonLengthMM);
            if (allowedProvisioningPos.Length != 0) {
                return mRetakeCircuitToAnimationPositionMap[allowedProvisioningPos[0]];
            }

            return 0;
        }

        public float getAutopilotProvisioningPos(float pBillonLengthMM) {
            var allowedProvisioningPos = getAllowedProvisioningPos(pBillonLengthMM);
            if (allowedProvisioningPos.Length != 0) {
                return mProvisionToAnimationPositionMap[allowedProvisioningPos[0]];
            }

            return 0;
        }

        public bool isRetakeCircuitProvisioningAllowed(float pBillonLengthMM) {
            var allowedProvisioningPos = getAllowedProvisioningPos(pBillonLengthMM);
            foreach (var provisioningPos in allowedProvisioningPos) {
                // A configuration counts as reached when the cart's normalized position is within
                // CART_PROVISION_POS_EPSILON of its target.
                if (MbMathTools.IsEqual(mRetakeCircuitToAnimationPositionMap[provisioningPos], Cart.Animation.getPosition(), CART_PROVISION_POS_EPSILON))
{
                    return true;
                }
            }

            return false;
        }

        public bool isProvisioningAllowed(float pBillonLengthMM) {
            var allowedProvisioningPos = getAllowedProvisioningPos(pBillonLengthMM);
            foreach (var provisioningPos in allowedProvisioningPos) {
                if (MbMathTools.IsEqual(mProvisionToAnimationPositionMap[provisioningPos], Cart.Animation.getPosition(), CART_PROVISION_POS_EPSILON))
{
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rotation is allowed near either end of the travel. For example, with a maximum of 0.3
        /// and an epsilon of 0.02, the cart must be at or below 0.32, or at or above 0.68.
        /// </summary>
        public bool isAutopilotBillonRotationAllowed() {
            return Cart.Animation.getPosition() <= C_CART_MAX_ROT_POS + CART_PROVISION_POS_EPSILON
                   || Cart.Animation.getPosition() >= 1 - (C_CART_MAX_ROT_POS + CART_PROVISION_POS_EPSILON);
        }

        public void onBillonLocked(Vector3 pPosition, float pLengthMM) {
        }


        /// <summary>
        /// The first limit at or above the length wins. For example, 2500 mm picks the first entry
        /// and 3000 mm the 3500 entry. Only a length that no limit matches, such as NaN, reaches
        /// the fatal log and the undefined result.
        /// </summary>
        protected WFProvisionPos[] getAllowedProvisioningPos(float pBillonLengthMM) {
            foreach (var pair in mProvisionPositionMap) {
                if (pBillonLengthMM <= pair.Key) {
                    return pair.Value;
                }
            }

            MbLogger.LogFatal("CartElement: unsupported billon length " + pBillonLengthMM);
            return mUndefinedProvisionPosition;
        }

        public bool isAutopilotAfterBladePosition(WFSimulatorStation.WFLayout pLayout) {
            // The comparison is strict, so a cart exactly at the threshold is not past it.
            return getPosition() > getAutopilotAfterBladePosition(pLayout);
        }

        protected float getAutopilotAfterBladePosition(WFSimulatorStation.WFLayout pLayout) {
            // Thresholds are in normalized position and depend on the layout: LAYOUT1
            // uses 0.09 and 0.77, and every other layout uses 0.4 and 0.95.
            return pLayout == WFSimulatorStation.WFLayout.LAYOUT1
                ? C_CART_AUTOPILOT_END_POS_LAYOUT_1
                : C_CART_AUTOPILOT_END_POS_LAYOUT_2;
        }

        public bool isAutopilotBeforeBladePosition(WFSimulatorStation.WFLayout pLayout) {
            return getPosition() < getAutopilotBeforeBladePosition(pLayout);
        }

        protected float getAutopilotBeforeBladePosition(WFSimulatorStation.WFLayout pLayout) {
            return pLayout == WFSimulatorStation.WFLayout.LAYOUT1
                ? C_CART_AUTOPILOT_START_POS_LAYOUT_1
                : C_CART_AUTOPILOT_START_POS_LAYOUT_2;
        }

        public float getAnimationSpeed() {
            return Cart.Animation.getSpeed();
        }

        public bool isMovingBackward() {
            // This reflects the last direction played, so it can still be BACKWARD after the cart
            // has stopped.
            return Cart.Animation.getLastDirection() == MbAnimation.MbDirection.BACKWARD;
        }

        public bool couldMove() {
            // True only when the cart is strictly between its start and end positions.
            if (Cart.Animation.isAtStartPosition() || Cart.Animation.isAtEndPosition()) {
                return false;
            }

            return true;
        }

        public bool couldMoveFoward() {
            if (Cart.Animation.isAtEndPosition()) {
                return false;
            }

            return true;
        }

        public bool couldMoveBackward() {
            if (Cart.Animation.isAtStartPosition()) {
                return false;
            }

            return true;
        }

        public bool isAtStartPosition() {
            return Cart.Animation.isAtStartPosition();
        }

        public bool isAtEndPosition() {
            return Cart.Animation.isAtEndPosition();
        }

        public Vector3 getGameObjectPosition() {
            return Cart.Object.transform.position;
        }

        public float getAnimationDistance() {
            return Cart.AnimationDistance;
        }

        public float getDefaultAnimationSpeedCM_S() {
            return mAnimSpeedCMperS;
        }
    }
}
