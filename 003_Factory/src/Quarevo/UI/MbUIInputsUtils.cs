/*
 * Static helpers for the mouse input path: a raycast wrapper, a lookup of the Coherent view that
 * was hit, and a conversion from texture coordinates to view pixels.
 */
using UnityEngine;

namespace Quarevo.UI
{
    public class MbUIInputsUtils
    {
        public static bool LaunchRay(Ray pRay, out RaycastHit pRaycastHit, float pLenght, int pLayer)
        {
            return Physics.Raycast(pRay, out pRaycastHit, pLenght, pLayer);
        }
        /// <summary>
        /// Checks the object and then only its direct parent. It returns null unless the view's
        /// underlying View exists, and it turns ClickToFocus off on any view it returns.
        /// </summary>
        public static CoherentUIView GetView(GameObject pObject)
        {
            if (pObject != null)
            {
                CoherentUIView lView = pObject.GetComponent<CoherentUIView>();
                if (lView == null && pObject.transform.parent != null)
                {
                    lView = pObject.transform.parent.gameObject.GetComponent<CoherentUIView>();
                }

                if (lView != null && lView.View != null)
                {
                    lView.ClickToFocus = false;
                    return lView;
                }
            }

            return null;
        }

        public static Vector2 GetViewCoordinates(CoherentUIView pView, Vector2 pTextureCoord)
        {
            // Scales the UV by the view size: (0.25, 0.75) on a 1024x512 view gives (256, 384),
            // and with FlipY the y becomes 512 - 384 = 128.
            Vector2 lViewCoord = pTextureCoord;
            lViewCoord.x *= pView.Width;
            lViewCoord.y *= pView.Height;
            if (pView.FlipY)
            {
                lViewCoord.y = pView.Height - lViewCoord.y;
            }

            return lViewCoord;
        }
    }
}
