/*
 * Two HUD guides built from prefabs in the guides resources folder. Each constructor instantiates
 * its prefab, registers the object and wraps a named child in a WFGauge. It sets the unlit
 * transparent shader on the icon child, sets layers, then calls synchronize with the initial
 * values. WFSawingOff fills a red gauge with pCurrent/pMax and writes the remaining time in whole
 * seconds. WFYield uses a green gauge under a "Yield/" subfolder.
 */
using Quarevo.Rendering;
using Quarevo.Vulcan.Object;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public class WFSawingOff : WFHUDGuide
    {
        protected static readonly string C_PREFAB_NAME = "sawingOff";

        public WFSawingOff(double pCurrent, double pMax, MbExerciseLevel pLevel)
        {
            // Folder and file share the prefab name: the guides folder + "sawingOff/sawingOff".
            string tResourcesPath = WFConstants.C_RESOURCES_GUIDES_FOLDER + C_PREFAB_NAME + "/" + C_PREFAB_NAME;
            mObject = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(tResourcesPath, C_PREFAB_NAME);

            if (mObject != null)
            {
                // WFYield also passes false here, while WFLeftBillons passes true.
                register(false);

                // Gauge
                mGauge = new WFGauge(MbGameObjectTools.FindByName("ico_offSaw_red", mObject));
                mGauge.setFullColor(WFConstants.C_DEFAULT_RED);

                MbGameObjectTools.SetShader(MbGameObjectTools.FindByName("ico_offSaw", mObject), Quarevo.MbConstants.C_SHADER_UNLIT_TRANSPARENT);

                // Text
                mTextMesh = create3DText("sawingoff_text").GetComponent<TextMesh>();

                setLayer();
            }
            // Called even when the prefab failed to load; synchronize then returns at once.
            synchronize(pCurrent, pMax, pLevel);
        }

        public void synchronize(double pCurrent, double pMax, MbExerciseLevel pLevel)
        {
            if (mObject == null)
                return;
            // Clamping keeps the gauge level at most 1 and the remaining time at least 0.
            if (pCurrent > pMax)
                pCurrent = pMax;

            // Gauge
            float tLevel = (float)(pCurrent / pMax);
            mGauge.updateLevelSmoothly(tLevel);

            // Timer
            string tTimer =((int) ((pMax - pCurrent) / 1000.0)).ToString();
            int tMaxLength = ((int) (pMax / 1000.0)).ToString().Length;
            while (tTimer.Length < tMaxLength)
            {
                tTimer = '0' + tTimer;
            }

            mTextMesh.text = tTimer + " " + WFConstants.C_SI_SECOND;
        }

        protected TextMesh mTextMesh;
        protected WFGauge mGauge;
    }


    //------------------------------------------------------------------------------------------
    public class WFYield : WFHUDGuide
    {
        protected static readonly string C_PREFAB_NAME = "yield";

        public WFYield(double pCurrent, double pMin, double pMax)
        {
            // The folder name is capitalised "Yield/" while the file name is the lower-case prefab
            // name.
            string tResourcesPath = WFConstants.C_RESOURCES_GUIDES_FOLDER + "Yield/" + C_PREFAB_NAME;
            mObject = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(tResourcesPath, C_PREFAB_NAME);

            if (mObject != null)
            {
                register(false);

                mGauge = new WFGauge(MbGameObjectTools.FindByName("ico_yield_red", mObject));
                mGauge.setFullColor(WFConstants.C_DEFAULT_GREEN);

                MbGameObjectTools.SetShader(MbGameObjectTools.FindByName("ico_yield", mObject), Quarevo.MbConstants.C_SHADER_UNLIT_TRANSPARENT);

                setLayer();
            }
            synchronize(pCurrent, pMin, pMax);
        }

        public void synchronize(double pCurrent, double pMin, double pMax)
        {
        }

        protected WFGauge mGauge;
    }
}
