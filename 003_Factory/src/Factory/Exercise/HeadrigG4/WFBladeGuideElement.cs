/*
 * Wraps the blade guide's animated object and lets callers move it in centimetres. The constructor
 * reads the animation's vertical movement bounds and scales them to centimetres. The autopilot
 * methods turn a target distance into a normalized animation position and pin the animation there
 * with position bounds. The manual moves play the animation forward or in reverse at a fixed half
 * speed.
 */
using Quarevo.Animations;
using Quarevo.Rendering;

using UnityEngine;

namespace Factory.Exercise.HeadrigG4
{
    public class WFBladeGuideElement
    {
        protected static readonly string C_BLADE_GUIDE_NAME = "guideLame";
        protected static readonly float C_PLAY_SPEED = 0.5f;

        public static readonly float C_DEFAUT_DIST_CM = 10.0f;

        protected MbAnimatedObject BladeGuide;
        protected float mEndPositionCM;
        protected float mStartPositionCM;


        public WFBladeGuideElement(MbAnimations pAnimations, WFHeadrigG4Tool pTool) {
            BladeGuide = new MbAnimatedObject("Guide Lame", pTool.parseGOName(C_BLADE_GUIDE_NAME,
                WFExerciseTool.WFParseGONameOption.PN_LAYOUT));
            BladeGuide.initialize(pAnimations, WFConstants.C_UNITY_TO_CM, WFConstants.C_ANIM_EPSILON);

            Quaternion refMin, refMax;
            Vector3 posMin, posMax;
            BladeGuide.Animation.getMovementsBounds(BladeGuide.Object, out refMin, out refMax,
                out posMin, out posMax);
            // The lowest y of the movement bounds, in centimetres, is the origin for converting an
            // autopilot distance into a normalized animation position.
            mStartPositionCM = posMin.y * WFConstants.C_UNITY_TO_CM;
            mEndPositionCM = posMax.y * WFConstants.C_UNITY_TO_CM;
        }

        public Vector3 getCurrentWorldPosition() {
            return BladeGuide.Object.transform.position;
        }

        /// <summary>
        /// Any distance under 1 cm is rejected, and 1 cm itself is accepted.
        /// </summary>
        public bool isDistanceValid(float pDistCM) {
            return pDistCM >= 1f;
        }

        /// <summary>
        /// Fully down is the animation's start position, which is the end that moveDown plays
        /// toward in reverse.
        /// </summary>
        public bool isFullyDown() {
            return BladeGuide.Animation.isAtStartPosition();
        }

        public void onAutopilotTurnOn(float pExpectedDistanceCM) {
            // A bounded move that is already running is left alone, so a repeated call does not
            // cut into it.
            if (BladeGuide.Animation.isPosBoundsBusyMoving()) {
                return;
            }

            // Maps centimetres to the 0..1 animation range. For example, with an expected distance
            // of 30, a start of 10 and an AnimationDistance of 40, (30 - 10) / 40 gives 0.5.
            var supPos = (pExpectedDistanceCM - mStartPositionCM) / BladeGuide.AnimationDistance;
            // Rounding to C_ANIM_ROUND decimals keeps float noise from counting as a new target on
            // later calls.
            supPos = (float) System.Math.Round(supPos, WFConstants.C_ANIM_ROUND);
            // The animation is paused and locked again only when no bounds are set, or when the
            // rounded target differs from the current bound by more than the epsilon.
            if (!BladeGuide.Animation.isPosBoundsEnabled() ||
                !MbMathTools.IsEqual(supPos, BladeGuide.Animation.getStartPosBounds(), WFConstants.C_ANIM_EPSILON)) {
                BladeGuide.Animation.pause();
                BladeGuide.Animation.setPosBounds(supPos, supPos, MbAnimation.MbPosBoundsMode.MOVE_NEAREST,
                    C_PLAY_SPEED);
            }
        }

        public void onAutopilotTurnOff() {
            if (BladeGuide.Animation.isPosBoundsEnabled()) {
                BladeGuide.Animation.unsetPosBounds();
            }
        }

        public void moveDown() {
            BladeGuide.Animation.playReverse(C_PLAY_SPEED);
        }

        public void moveUp() {
            BladeGuide.Animation.play(C_PLAY_SPEED);
        }

        public void pause() {
            BladeGuide.Animation.pause();
        }
    }
}
