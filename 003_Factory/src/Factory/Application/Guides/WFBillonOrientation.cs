/*
 * Shows an arrow guide beside a billon that signals its angle error. The constructor builds a root
 * with two textured quads, up and down, offset by half the billon mesh's X size and mirrored for
 * LAYOUT2, then calls synchronize. Each synchronize call moves the root to the billon's world
 * position, picks the arrow for the error's direction and colors it. The other arrow is made
 * transparent.
 */
using System;
using Quarevo.Rendering;
using UnityEngine;
using Quarevo;

namespace Factory.Application.Guides
{
    public class WFBillonOrientation
    {
        /// <summary>
        /// Highest alpha that either arrow is given.
        /// </summary>
        protected static readonly float C_MAX_ALPHA = 0.5f;
        
        /// <summary>
        /// Extra degrees past the maximum within which the arrow stays hidden unless always-display
        /// is on.
        /// </summary>
        protected static readonly float C_ADVANCED_DELTA_ANGLE = 10;
        
        protected GameObject mObject;

        protected GameObject mArrowUp;

        protected GameObject mArrowDown;

        public WFBillonOrientation(GameObject pBillon, float pAngleError, double pMaxAngle, bool pAlwaysDisplay, WFSimulatorStation.WFLayout pLayout)
        {
            // The arrows sit half the mesh bounds' X size from the billon's origin. LAYOUT2 flips
            // them to the other side and turns the quads 180 degrees about Y instead of 90.
            float lSizeX = pBillon.GetComponent<MeshFilter>().mesh.bounds.size.x / 2;
            float lAngle = 90;

            if (pLayout == WFSimulatorStation.WFLayout.LAYOUT2)
            {
                lSizeX = -lSizeX;
                lAngle = 180;
            }
            
            mObject = MbGameObjectTools.BuildGameObject("guideBillonOrientation");
            var lArrowUp = GameObject.CreatePrimitive(PrimitiveType.Quad);
            lArrowUp.name = "narrow:up";
            UnityEngine.Object.Destroy(lArrowUp.GetComponent<Collider>());
            MbGameObjectTools.Attach(mObject, lArrowUp, MbAttachOptions.AO_NONE);
            lArrowUp.transform.localPosition = new Vector3(-lSizeX, 0, 0);
            lArrowUp.transform.localRotation = Quaternion.Euler(new Vector3(0, lAngle, 0));
            lArrowUp.GetComponent<Renderer>().material.shader = Shader.Find(MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF);
            // The texture name ends with the layout enum's name, for example
            // "Guides/guideBillonOrientationUp_LAYOUT2".
            lArrowUp.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(string.Concat("Guides/" + "guideBillonOrientationUp_", pLayout.ToString()));
            // Starts red at half alpha; synchronize sets the real color right after.
            lArrowUp.GetComponent<Renderer>().material.color = new Color(1, 0, 0, C_MAX_ALPHA);
            lArrowUp.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            lArrowUp.GetComponent<Renderer>().receiveShadows = false;
            mArrowUp = lArrowUp;
            
            var lArrowDown = GameObject.CreatePrimitive(PrimitiveType.Quad);
            lArrowDown.name = "narrow:down";
            UnityEngine.Object.Destroy(lArrowDown.GetComponent<Collider>());
            MbGameObjectTools.Attach(mObject, lArrowDown, MbAttachOptions.AO_NONE);
            lArrowDown.transform.localPosition = new Vector3(-lSizeX, 0, 0);
            lArrowDown.transform.localRotation = Quaternion.Euler(new Vector3(0, lAngle, 0));
            lArrowDown.GetComponent<Renderer>().material.shader = Shader.Find(MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF);
            lArrowDown.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(string.Concat("Guides/" + "guideBillonOrientationDown_", pLayout.ToString()));
            lArrowDown.GetComponent<Renderer>().material.color = new Color(1, 0, 0, C_MAX_ALPHA);
            lArrowDown.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            lArrowDown.GetComponent<Renderer>().receiveShadows = false;
            mArrowDown = lArrowDown;

            synchronize(pBillon, pAngleError, pMaxAngle, pAlwaysDisplay);
        }

        public void destroy()
        {
            MbGameObjectTools.DestroyImmediate(ref mObject);
        }

        public void synchronize(GameObject pBillon, float pAngleError, double pMaxAngle, bool pAlwaysDisplay)
        {
            // Only the position follows the billon; the root's rotation is left unchanged.
            mObject.transform.position = MbTransform.World(pBillon).T;

            // choose the good arrows
            GameObject lSelectedArrow;
            GameObject lHiddenArrow;
            // Errors up to 180 degrees use the down arrow. Larger ones are folded and use the up
            // arrow, so 350 becomes 10.
            if (pAngleError <= 180)
            {
                lSelectedArrow = mArrowDown;
                lHiddenArrow = mArrowUp;
            }
            else
            {
                pAngleError = 360 - pAngleError;
                lSelectedArrow = mArrowUp;
                lHiddenArrow = mArrowDown;
            }
            
            // choose the good color
            Color lColor;
            // Within the maximum the arrow is green, with alpha proportional to the error: 5 of 10
            // degrees gives 0.25. Beyond it the arrow is red at 0.5. With always-display off,
            // errors below max plus 10 get alpha 0, so only red arrows show. With a maximum of 15,
            // an error of 20 is hidden and 25 is red.
            if (pAngleError <= pMaxAngle)
            {
                lColor = WFConstants.C_DEFAULT_GREEN;
                lColor.a = pAngleError / (float)pMaxAngle * C_MAX_ALPHA; 
            }
            else
            {
                lColor = WFConstants.C_DEFAULT_RED;
                lColor.a = C_MAX_ALPHA;
            }
            
            // hide the guide if the billon is nearly well oriented and always display is disabled
            if(!pAlwaysDisplay && pAngleError < pMaxAngle + C_ADVANCED_DELTA_ANGLE)
                lColor.a = 0;

            SynchronizeArrow(lSelectedArrow, lColor, lHiddenArrow);
        }

        /// <summary>
        /// Keeps the hidden arrow's RGB and zeroes only its alpha; the selected arrow gets the full
        /// computed color.
        /// </summary>
        protected static void SynchronizeArrow(GameObject pSelectedArrow, Color pSelectedColor, GameObject pHiddenArrow)
        {
            Color lColorHidden = pHiddenArrow.GetComponent<Renderer>().material.color;
            lColorHidden.a = 0;
            pHiddenArrow.GetComponent<Renderer>().material.color = lColorHidden;
            pSelectedArrow.GetComponent<Renderer>().material.color = pSelectedColor;
        }
    }
}
