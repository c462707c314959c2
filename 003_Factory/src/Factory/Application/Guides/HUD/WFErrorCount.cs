/*
 * Shows an error counter HUD guide: a red gauge filled by the ratio of errors to the allowed
 * maximum, and a "current / max" label. The constructor loads and stacks the prefab, sets up the
 * gauge on its "red" child and the label, then calls synchronize once. Later calls step the gauge
 * toward the new ratio and rewrite the text. They do nothing if the prefab failed to load.
 */
using Quarevo.Rendering;
using Quarevo.Vulcan.Object;
using UnityEngine;
using String = System.String;

namespace Factory.Application.Guides.HUD
{
    public class WFErrorCount : WFHUDGuide
    {
        protected static readonly string C_PREFAB_NAME = "errorCount";
        protected TextMesh mTextMesh;
        protected WFGauge mGauge;

        public WFErrorCount(int pErrorCount, int pMaxErrorCount, MbExerciseLevel pLevel)
        {
            String lPrefabName = WFConstants.C_RESOURCES_GUIDES_FOLDER + "ErrorCount/" + C_PREFAB_NAME;
            mObject = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(lPrefabName, C_PREFAB_NAME);
            if (mObject != null)
            {
                register(false);
                mGauge = new WFGauge(MbGameObjectTools.FindByName("red", mObject));
                mGauge.setFullColor(WFConstants.C_DEFAULT_RED);
                MbGameObjectTools.SetShader(MbGameObjectTools.FindByName("ico_error", mObject), Quarevo.MbConstants.C_SHADER_UNLIT_TRANSPARENT);
                GameObject lTextObj = create3DText("error_count_text");
                mTextMesh = lTextObj.GetComponent<TextMesh>();
                setLayer();
            }
            
            synchronize(pErrorCount, pMaxErrorCount, pLevel);
        }

        public void synchronize(int pErrorCount, int pMaxErrorCount, MbExerciseLevel pLevel)
        {
            if (mObject == null)
                return;

            // This is a float division, so a zero maximum gives infinity or NaN instead of an
            // exception.
            float lNormalizedValue = (float) pErrorCount / pMaxErrorCount;
            mGauge.updateLevelSmoothly(lNormalizedValue);
            // set text
            String lMax = pMaxErrorCount.ToString();
            string lCurrent = pErrorCount.ToString();
            // Pads the count to the digit width of the maximum, so 3 of 10 shows as "03 / 10".
            while (lCurrent.Length < lMax.Length)
            {
                lCurrent = "0" + lCurrent;
            }
            lCurrent = lCurrent + " / " + lMax;
            mTextMesh.text = lCurrent;
        }
    }
}
