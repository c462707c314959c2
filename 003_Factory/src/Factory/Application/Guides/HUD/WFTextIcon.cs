/*
 * Icon guide with one 3D label named after the object plus "_text". setText writes the label, and
 * setTextFromCurrentAndMaxValue first formats a zero-padded count. Both do nothing unless the
 * prefab and label exist.
 */
using System;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public class WFTextIcon : WFSimpleIcon
    {
        private TextMesh mTextMesh;
        protected WFTextIcon(string pPrefabName, string pObjectName, string pIconName, bool pFreePlacement) : base(pPrefabName, pObjectName, pIconName, pFreePlacement)
        {
        }
        
        protected override void onInit(string pPrefabName, string pObjectName, string pIconName, bool pFreePlacement)
        {
            base.onInit(pPrefabName, pObjectName, pIconName, pFreePlacement);

            if (base.isCorrect())
            {
                GameObject lGameObject = create3DText(pObjectName + "_text");
                mTextMesh = lGameObject.GetComponent<TextMesh>();
            }
        }

        public override bool isCorrect()
        {
            return base.isCorrect() && mTextMesh != null;
        }

        public void setText(string pText)
        {
            if (isCorrect())
            {
                mTextMesh.text = pText;
            }
        }

        /// <summary>
        /// Clamps pCurrent down to pMax, truncates both values and pads the current value to the
        /// maximum's width. Only the current value and pAddionnalText are shown. With a maximum of
        /// 120 and " m", 7 gives "007 m" and 150 gives "120 m".
        /// </summary>
        public void setTextFromCurrentAndMaxValue(float pCurrent, float pMax, string pAddionnalText)
        {
            if (isCorrect())
            {
                if (pCurrent > pMax)
                {
                    pCurrent = pMax;
                }
                
                string lCurrent = ((int) pCurrent).ToString();
                String lMax = ((int) pMax).ToString();
                while (lCurrent.Length < lMax.Length)
                {
                    lCurrent = "0" + lCurrent;
                }
                
                setText(lCurrent + pAddionnalText);
            }           
        }
    }
}
