/*
 * Draws a speed dial HUD guide with an animated needle, two range markers and a numeric label. The
 * constructor loads and stacks the prefab, binds the three parts to animations of that prefab, and
 * calls synchronize once. synchronize is meant to be called repeatedly. Each call maps speeds onto
 * 0..1 animation positions through normalizeValue, drives the needle toward the current speed,
 * places the markers, colors the needle and rewrites the label.
 */
using System;
using Quarevo.Animations;
using Quarevo.Rendering;
using Quarevo.Vulcan.Object;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public class WFCartSpeed : WFHUDGuide
    {
        protected static readonly String C_PREFAB_NAME = "cartSpeed";
        protected static readonly float C_ANIM_PLAY_SPEED_FACTOR = 3;
        protected MbAnimatedObject mAiguille;
        protected MbAnimatedObject mSpeedMin;
        protected MbAnimatedObject mSpeedMax;
        protected TextMesh mTextMesh;

        public WFCartSpeed(double pSpeed, double pMinSpeed, double pRefSpeed, double pMaxSpeed, MbExerciseLevel pLevel, WFConstants.SpeedUnit pSpeedUnit)
        {
            String lPrefabName = WFConstants.C_RESOURCES_GUIDES_FOLDER + "CartSpeed/" + C_PREFAB_NAME;
            mObject = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(lPrefabName, C_PREFAB_NAME);
            if (mObject != null)
            {
                register(false);
                // All three animated parts share one animation set built from the prefab root.
                MbAnimations lAnimationsAiguille = new MbAnimations(mObject);
                mAiguille = new MbAnimatedObject("Aiguille", "ico_speed_hand");
                mSpeedMin = new MbAnimatedObject("Speed Min", "ico_speed_min");
                mSpeedMax = new MbAnimatedObject("Speed Max", "ico_speed_max");
                mAiguille.initialize(lAnimationsAiguille, WFConstants.C_UNITY_TO_CM, WFConstants.C_ANIM_EPSILON);
                mSpeedMin.initialize(lAnimationsAiguille, WFConstants.C_UNITY_TO_CM, WFConstants.C_ANIM_EPSILON);
                mSpeedMax.initialize(lAnimationsAiguille, WFConstants.C_UNITY_TO_CM, WFConstants.C_ANIM_EPSILON);
                MbGameObjectTools.SetShader(mAiguille.Object, Quarevo.MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF);
                MbGameObjectTools.SetShader(mSpeedMin.Object, Quarevo.MbConstants.C_SHADER_QUAREVO_UNLIT_COLOR);
                MbGameObjectTools.SetShader(mSpeedMax.Object, Quarevo.MbConstants.C_SHADER_QUAREVO_UNLIT_COLOR);
                MbGameObjectTools.SetShader(MbGameObjectTools.FindByName("ico_speed", mObject), Quarevo.MbConstants.C_SHADER_UNLIT_TRANSPARENT);
                // The range markers start hidden; synchronize shows them only at beginner level.
                MbGameObjectTools.SetRendererEnabled(mSpeedMin.Object, false);
                MbGameObjectTools.SetRendererEnabled(mSpeedMax.Object, false);
                GameObject lTextObj = create3DText("ico_speed_text");
                mTextMesh = lTextObj.GetComponent<TextMesh>();
                setLayer();
            }

            synchronize(pSpeed, pMinSpeed, pRefSpeed, pMaxSpeed, pLevel, pSpeedUnit);
        }

        public void synchronize(double pSpeed, double pMinSpeed, double pRefSpeed, double pMaxSpeed, MbExerciseLevel pLevel, WFConstants.SpeedUnit pSpeedUnit)
        {
            if (mObject == null)
                return;

            double lMin = normalizeValue(pMinSpeed, pSpeedUnit);
            double lMax = normalizeValue(pMaxSpeed, pSpeedUnit);
            double lCurrent = normalizeValue(pSpeed, pSpeedUnit);
            
            // Target and needle positions are rounded to two decimals and compared with a 0.05
            // tolerance. Inside the tolerance, the needle is paused and snapped exactly onto the
            // target. Otherwise it plays forward or backward at three times speed until a later
            // call lands within tolerance. For example, a needle at 0.30 with a target of 0.62
            // plays forward; at 0.60 it snaps to 0.62.
            float lCurrentFractional = (float) Math.Round(lCurrent, 2);
            float lHandCurrenetFractional = (float) Math.Round(mAiguille.Animation.getPosition(), 2);
            if (MbMathTools.IsEqual(lHandCurrenetFractional, lCurrentFractional, 0.05f))
            {
                mAiguille.Animation.pause();
                mAiguille.Animation.setPosition((float) lCurrent);
            }
            else if (lHandCurrenetFractional < lCurrentFractional)
            {
                mAiguille.Animation.play(C_ANIM_PLAY_SPEED_FACTOR);
            }
            else if (lHandCurrenetFractional > lCurrentFractional)
            {
                mAiguille.Animation.play(-C_ANIM_PLAY_SPEED_FACTOR);
            }
            else
            {
                mAiguille.Animation.pause();
                mAiguille.Animation.setPosition((float) lCurrent);
            }
            mSpeedMin.Animation.setPosition((float) lMin);
            mSpeedMax.Animation.setPosition((float) lMax);

            // At expert level the needle is always white. At other levels it is green inside [min,
            // max], red above max and white below min.
            Color lColor = Color.white;
            if (pLevel != MbExerciseLevel.EXPERT)
            {
                if (lCurrent >= lMin && lCurrent <= lMax)
                    lColor = WFConstants.C_DEFAULT_GREEN;
                else if (lCurrent > lMax)
                    lColor = WFConstants.C_DEFAULT_RED;
            }
            mAiguille.Object.GetComponent<Renderer>().material.color = lColor;
            
            // The label uses the raw speed in the chosen unit, truncated and zero-padded to three
            // digits, so 5.8 shows as "005".
            string lCurrentStr = ((int) pSpeed).ToString();
            while (lCurrentStr.Length < 3)
            {
                lCurrentStr = "0" + lCurrentStr;
            }

            mTextMesh.text = lCurrentStr + " " + WFConstants.GetSpeedUnitSIString(pSpeedUnit);
            MbGameObjectTools.SetRendererEnabled(mSpeedMin.Object, pLevel == MbExerciseLevel.BEGINNER);
            MbGameObjectTools.SetRendererEnabled(mSpeedMax.Object, pLevel == MbExerciseLevel.BEGINNER);
        }

        /// <summary>
        /// Clamps the value to [0, max cart speed] and divides by that maximum. With a maximum of
        /// 10, an input of 4 gives 0.4, 12 gives 1, and -3 gives 0.
        /// </summary>
        protected double normalizeValue(double pValue, WFConstants.SpeedUnit pSpeedUnit)
        {
            double lMaxSpeed = WFConstants.GetMaxCartSpeed(pSpeedUnit);

            if (pValue < 0)
                pValue = 0;
            else if (pValue > lMaxSpeed)
                pValue = lMaxSpeed;

            pValue /= lMaxSpeed;
            return (pValue);
        }
    }
}
