/*
 * Switches the main camera between a standby view and normal rendering. setStatus(true) adds the
 * background layer, where the wallpaper object is placed, to the culling mask and disables four
 * named camera effects; setStatus(false) does the reverse.
 */
using Quarevo.Logger;
using UnityEngine;

namespace Factory.Application
{
    public class WFStandbyScreen
    {
        public static readonly string[] C_EFFECTS = { "ScreenSpaceAmbientOcclusion", "TonemappingColorGrading", "ContrastEnhance", "Antialiasing" };
        public static readonly string C_NO_PJ_MASK = "background";

        protected GameObject mObject;
        protected Camera mCamera;

        public WFStandbyScreen()
        {
            // The camera is captured once, so later changes to Camera.main are not followed.
            mCamera = Camera.main;

            mObject = GameObject.Find("wallpaper");
            if (mObject != null)
                mObject.layer = LayerMask.NameToLayer(C_NO_PJ_MASK);
        }

        public void setStatus(bool pStatus)
        {
            // The layer index becomes one bit of the mask; for example, layer 8 is 1 << 8 = 256.
            // OR adds that bit, and AND with its complement removes it.
            if (pStatus)
                mCamera.cullingMask |= 1 << LayerMask.NameToLayer(C_NO_PJ_MASK);
            else
                mCamera.cullingMask &= ~(1 << LayerMask.NameToLayer(C_NO_PJ_MASK));

            foreach (string vEffect in C_EFFECTS)
            {
                // Effects are looked up by component type name. A missing one is logged, and the
                // remaining effects are still handled.
                var vComponent = mCamera.gameObject.GetComponent(vEffect) as MonoBehaviour;
                if (vComponent == null)
                    MbLogger.LogFatal("StandbyScreen: failed to find effect " + vEffect);
                else
                    vComponent.enabled = !pStatus;
            }
        }
    }
}
