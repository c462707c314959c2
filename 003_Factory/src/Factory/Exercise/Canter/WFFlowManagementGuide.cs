/*
 * Gauge-and-text HUD icon for the production flow, loaded from the 'flow' prefab with a green
 * gauge. synchronize fills the gauge with the current flow as a fraction of the maximum, and
 * writes both values with the products-per-minute unit.
 */
using Factory.Application.Guides.HUD;

namespace Factory.Exercise.Canter
{
    public class WFFlowManagementGuide : WFGaugeTextIcon
    {
        protected static readonly string C_PREFAB_NAME = "flow";

        public WFFlowManagementGuide() : base(WFConstants.C_RESOURCES_GUIDES_FOLDER + C_PREFAB_NAME + "/" + C_PREFAB_NAME, C_PREFAB_NAME, C_PREFAB_NAME, false)
        {
        }

        protected override void onInit(string pPrefabName, string pObjectName, string pIconName, bool pFreePlacement)
        {
            base.onInit(pPrefabName, pObjectName, pIconName, pFreePlacement);

            this.setGaugeColor(WFConstants.C_DEFAULT_GREEN);
        }

        public void synchronize(float pCurrent, float pMax)
        {
            // Does nothing unless isCorrect() reports true. The current value is clamped to pMax,
            // so 45 against a maximum of 30 shows a full gauge and 30 in the text.
            if (isCorrect())
            {
                if (pCurrent > pMax)
                    pCurrent = pMax;

                this.setGaugeNormalizedValue(pCurrent / pMax);

                this.setTextFromCurrentAndMaxValue(pCurrent, pMax, " " + WFConstants.C_SI_PRODUCTS_PER_M);
            }
        }
    }
}
