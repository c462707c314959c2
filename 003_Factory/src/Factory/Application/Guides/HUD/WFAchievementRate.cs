/*
 * Shows a percentage HUD guide. The constructor loads the command prefab and stacks it with the
 * other HUD guides. It builds a green gauge on the ico_command_green child and a bold 3D label,
 * then calls synchronize once. Each later synchronize call moves the gauge one step toward the new
 * value and rewrites the label. If the prefab failed to load, every call returns at once.
 */
using System;
using Quarevo.Rendering;
using Quarevo.Vulcan.Object;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public class WFAchievementRate : WFHUDGuide
    {
        protected static readonly String C_PREFAB_NAME = "command";
        protected TextMesh mTextMesh;
        protected WFGauge mGauge;

        public WFAchievementRate(double pCurrent, double pMin, double pMax, MbExerciseLevel pLevel)
        {
            String lPrefabName = WFConstants.C_RESOURCES_GUIDES_FOLDER + "Command/" + C_PREFAB_NAME;
            mObject = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(lPrefabName, C_PREFAB_NAME);
            if (mObject != null)
            {
                register(false);
                mGauge = new WFGauge(MbGameObjectTools.FindByName("ico_command_green", mObject));
                mGauge.setFullColor(WFConstants.C_DEFAULT_GREEN);
                MbGameObjectTools.SetShader(MbGameObjectTools.FindByName("ico_command", mObject), Quarevo.MbConstants.C_SHADER_UNLIT_TRANSPARENT);
                GameObject lTextObj = create3DText("command_text");
                mTextMesh = lTextObj.GetComponent<TextMesh>();
                setLayer();
            }
            
            synchronize(pCurrent, pMin, pMax, pLevel);
        }

        public void synchronize(double pCurrent, double pMin, double pMax, MbExerciseLevel pLevel)
        {
            if (mObject == null)
                return;

            // pCurrent is read as a percentage, so 75 becomes a gauge level of 0.75.
            float lNormalizedValue = (float) (pCurrent / 100);
            mGauge.updateLevelSmoothly(lNormalizedValue);
            String lCurrent = ((int) pCurrent).ToString();
            
            // Truncates the value and zero-pads it to three digits: 7 shows as "007" and 42 as
            // "042", while 100 is left unchanged.
            while (lCurrent.Length < 3)
            {
                lCurrent = "0" + lCurrent;
            }
            
            mTextMesh.text = lCurrent + " " + WFConstants.C_SI_PERCENT;
        }
    }
}
