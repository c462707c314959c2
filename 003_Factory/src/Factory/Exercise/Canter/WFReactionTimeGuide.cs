/*
 * HUD gauge for the reaction time, using the 'reactionTime' prefab with a red gauge. synchronize
 * fills the gauge with the elapsed time and writes the time left before the limit, in seconds.
 */
using Factory.Application.Guides.HUD;

namespace Factory.Exercise.Canter
{
    public class WFReactionTimeGuide : WFGaugeTextIcon
    {
        protected static readonly string C_PREFAB_NAME = "reactionTime";

        public WFReactionTimeGuide() : base(WFConstants.C_RESOURCES_GUIDES_FOLDER + C_PREFAB_NAME + "/" + C_PREFAB_NAME, C_PREFAB_NAME, C_PREFAB_NAME, false)
        {
        }

        protected override void onInit(string pPrefabName, string pObjectName, string pIconName, bool pFreePlacement)
        {
            base.onInit(pPrefabName, pObjectName, pIconName, pFreePlacement);

            this.setGaugeColor(WFConstants.C_DEFAULT_RED);
        }

        public void synchronize(float pCurrent, float pMax)
        {
            // Only runs when isCorrect() reports true. With pMax 10 and pCurrent 4, the gauge is
            // at 0.4 and the text shows 6. Clamping keeps the remaining time from going negative.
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
