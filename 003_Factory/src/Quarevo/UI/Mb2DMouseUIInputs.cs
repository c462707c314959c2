/*
 * Each frame, casts a ray from the main camera through the mouse position and finds the Coherent
 * view on the hit object or its parent. It then turns the hit texture coordinate into view pixels
 * and forwards the mouse state to that view.
 */
using UnityEngine;
using Quarevo.Logger;

namespace Quarevo.UI
{
    public class Mb2DMouseUIInputs : MbAUIInputs
    {
        protected int mLayer;
        public Mb2DMouseUIInputs()
            : base()
        {
            // As a layer mask, int.MaxValue sets bits 0 to 30, so the ray hits every layer except
            // 31.
            mLayer = int.MaxValue;
        }

        public override void update()
        {
            if (Camera.main != null)
            {
                RaycastHit lRayCastHit;

                if (MbUIInputsUtils.LaunchRay(Camera.main.ScreenPointToRay(Input.mousePosition), out lRayCastHit, 1000.0f, mLayer))
                {
                    if (lRayCastHit.transform != null)
                    {
                        CoherentUIView lView = MbUIInputsUtils.GetView(lRayCastHit.transform.gameObject);
                        if (lView != null)
                        {
                            forwardMouseEventToView(lView, MbUIInputsUtils.GetViewCoordinates(lView, lRayCastHit.textureCoord));
                        }
                    }
                }
            }
            else
            {
                MbLogger.LogWarning(GetType().Name + " don't have a valid camera");
            }
        }
    }
}
