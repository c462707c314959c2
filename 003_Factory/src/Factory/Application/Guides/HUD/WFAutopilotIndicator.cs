/*
 * Base class for autopilot on/off lamps. Each subclass passes a prefab folder name, an icon child
 * name, a starting state and an offset. The constructor loads the prefab and attaches it to the
 * free-placement HUD root. It gives the icon a z-test-off transparent shader, shifts the lamp by
 * the offset and applies the state. setState can then switch the lamp between green and faded gray
 * at any time.
 */
using System;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public abstract class WFAutopilotIndicator : WFHUDGuide
    {
        protected static readonly float C_INDICATOR_BASE_HEIGHT = 0.37f;
        protected static readonly float C_DISABLED_TRANSPARENCY = 0.2f;
        
        protected GameObject mIndicator;
        
        protected WFAutopilotIndicator(string pPrefabName, string pIcoName, bool pState, float pX, float pY)
        {
            // The prefab path is the folder name followed by its lowercase form, for example
            // "AutopilotEvac/autopilotevac". The instance is named after the concrete class.
            mObject = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(WFConstants.C_RESOURCES_GUIDES_FOLDER + pPrefabName + "/" + pPrefabName.ToLower(), GetType().Name);
            if (mObject != null)
            {
                register(true);
                mIndicator = MbGameObjectTools.FindByName(pIcoName, mObject);
                MbGameObjectTools.SetShader(mIndicator, Quarevo.MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF);
                setLayer();
            }

            addRelativePosition(pX, pY);
            setState(pState);
        }
        
        protected void addRelativePosition(float pX, float pY)
        {
            if (mObject != null)
            {
                // pX is added to local Y and pY to local Z; X stays unchanged.
                mObject.transform.localPosition = mObject.transform.localPosition + new Vector3(0, pX, pY);
            }
        }

        public void setState(bool pState)
        {
            if (mIndicator != null)
            {
                if (pState)
                {
                    mIndicator.GetComponent<Renderer>().material.color = WFConstants.C_DEFAULT_GREEN;
                }
                else
                {
                    Color lColor = WFConstants.C_DEFAULT_GRAY;
                    // The disabled state uses the default gray at 0.2 alpha.
                    mIndicator.GetComponent<Renderer>().material.color = new Color(lColor.r, lColor.g, lColor.b, C_DISABLED_TRANSPARENCY);
                }
            }
        }
    }
}
