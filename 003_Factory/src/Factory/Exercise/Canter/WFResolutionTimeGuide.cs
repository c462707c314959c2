/*
 * HUD gauge for the resolution time with a red gauge, loading the same 'reactionTime' prefab as
 * the reaction-time guide. synchronize shows the elapsed time on the gauge and the seconds left
 * before the limit as text.
 */
using Factory.Application.Guides.HUD;

namespace Factory.Exercise.Canter
{
    public class WFResolutionTimeGuide : WFGaugeTextIcon
    {
        protected static readonly string C_PREFAB_NAME = "reactionTime";

        public WFResolutionTimeGuide() : base(WFConstants.C_RESOURCES_GUIDES_FOLDER + C_PREFAB_NAME + "/" + C_PREFAB_NAME, C_PREFAB_NAME, C_PREFAB_NAME, false)
        {
        }

        protected override void onInit(string pPrefabName, string pObjectName, string pIconName, bool pFreePlacement)
        {
            base.onInit(pPrefabName, pObjectName, pIconName, pFreePlacement);

            this.setGaugeColor(WFConstants.C_DEFAULT_RED);
        }

        public void synchronize(float pCurrent, float pMax)
        {
            // Skipped unless isCorrect() reports true. For example, pMax 30 and pCurrent 45 clamp
            // to 30, which gives a full gauge and 0 seconds left.
            if (isCorrect())
            {
                if (pCurrent > pMax)
                    pCurrent = pMax;

                this.setGaugeNormalizedValue(pCurrent / pMax);

                this.setTextFromCurrentAndMaxValue(pMax - pCurrent, pMax, " " + WFConstants.C_SI_SECOND);
            }
        }
    }
}
