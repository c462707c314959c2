/*
 * Icon guide with a text label and a gauge. It adds a gauge on the prefab's "gauge" child to what
 * WFTextIcon sets up, and forwards colors and smoothly updated fill values to it. Both setters do
 * nothing unless the prefab, label and gauge all exist.
 */
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public class WFGaugeTextIcon : WFTextIcon
    {
        private WFGauge mGauge;
        
        protected WFGaugeTextIcon(string pPrefabName, string pObjectName, string pIconName, bool pFreePlacement) : base(pPrefabName, pObjectName, pIconName, pFreePlacement)
        {
        }

        /// <summary>
        /// Called from the WFSimpleIcon constructor, so the gauge exists before this class's
        /// constructor body runs.
        /// </summary>
        protected override void onInit(string pPrefabName, string pObjectName, string pIconName, bool pFreePlacement)
        {
            base.onInit(pPrefabName, pObjectName, pIconName, pFreePlacement);
            
            if (base.isCorrect())
            {
                mGauge = new WFGauge(MbGameObjectTools.FindByName("gauge", mObject));
            }
        }

        public override bool isCorrect()
        {
            return base.isCorrect() && mGauge != null;
        }

        public void setGaugeColor(Color pColor)
        {
            if (isCorrect())
            {
                mGauge.setFullColor(pColor);
            }
        }

        public void setGaugeNormalizedValue(float pValue)
        {
            if (isCorrect())
            {
                mGauge.updateLevelSmoothly(pValue);
            }
        }
    }
}
