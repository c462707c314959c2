/*
 * Flashes a warning overlay. The constructor finds an existing scene object by name. Each onWarn
 * call makes that object's GUITexture visible and pulses its alpha from a fixed-update delegate
 * component, then disables the texture once C_FADING_MS (500) of execution time has passed.
 */
using System;
using UnityEngine;
// ReSharper disable UnusedMember.Local

namespace Factory.Application.Guides
{
    public class WFWarnManipulationError
    {
        protected static readonly String C_GAMEOBJECT_NAME = "guideWarnManipulationError";
        protected static readonly float C_FADING_MS = 500;
        protected static readonly float C_ALPHA_MAX_FADING = 0.5f;
        protected static readonly String C_COMPONENT_NAME = String.Concat(C_GAMEOBJECT_NAME, ":fading");

        protected GameObject mObject;

        public WFWarnManipulationError()
        {
            // GameObject.Find runs only here, so the object must be active in the scene when this
            // guide is built.
            mObject = GameObject.Find(C_GAMEOBJECT_NAME);
        }

        public void onWarn()
        {
            GUITexture lGUITexture = mObject.GetComponent<GUITexture>();
            Color lColor = lGUITexture.color;
            lColor.a = 0f;
            lGUITexture.color = lColor;
            lGUITexture.enabled = true;
            long lStart = MbUtilities.GetExecutionTime();
            Quarevo.Rendering.MbDelegateComponent.Set(mObject, C_COMPONENT_NAME).setFixedUpdateDelegate(delegate(Quarevo.Rendering.MbDelegateComponent pThis)
            {
                // Elapsed execution time since onWarn. Once it passes C_FADING_MS, the texture is
                // hidden and the delegate component destroys itself.
                float lDelta = MbUtilities.GetExecutionTime() - lStart;
                if (lDelta > C_FADING_MS)
                {
                    lGUITexture.enabled = false;
                    Quarevo.Rendering.MbGameObjectTools.DestroyImmediate(ref pThis);
                    return;
                }
                // The angle runs from 0 to 3 radians across the 500 units. Alpha peaks at 0.5 near
                // 262 units, where the angle is pi/2, and falls to about 0.07 before the texture
                // is hidden.
                float lNormalizedAngle = (lDelta * 3f) / C_FADING_MS;
                lColor.a = Mathf.Abs(Mathf.Sin(lNormalizedAngle)) * C_ALPHA_MAX_FADING;
                lGUITexture.color = lColor;
            });
        }
    }
}
