using System;
using Quarevo.Rendering;
using UnityEngine;
using Quarevo;

namespace Factory.Application.Guides
{
    /// <summary>
    /// Shows one of two arrow quads at the workpiece, whose color and alpha follow the angle error:
    /// green fading in up to the max angle, then solid red.
    /// </summary>
    public class WFBillonOrientation
    {
        protected static readonly float C_MAX_ALPHA = 0.5f;
        
        protected static readonly float C_ADVANCED_DELTA_ANGLE = 10;
        
        protected GameObject mObject;

        protected GameObject mNarrowUp;

        protected GameObject mNarrowDown;

        /// <summary>
        /// Both arrows are built once here and then updated through synchronize; the constructor
        /// ends by calling it so the first frame already shows the right arrow.
        /// </summary>
        public WFBillonOrientation(GameObject pBillon, float pAngleError, double pMaxAngle, bool pAlwaysDisplay, WFSimulatorStation.WFLayout pLayout)
        {
            // Half the mesh width along X puts the arrows at the workpiece edge; LAYOUT2 mirrors
            // the offset and turns the quads 180 instead of 90 degrees.
            float lSizeX = pBillon.GetComponent<MeshFilter>().mesh.bounds.size.x / 2;
            float lAngle = 90;

            if (pLayout == WFSimulatorStation.WFLayout.LAYOUT2)
            {
                lSizeX = -lSizeX;
                lAngle = 180;
            }
            
            mObject = MbGameObjectTools.BuildGameObject("guideBillonOrientation");
            var lNarrowUp = GameObject.CreatePrimitive(PrimitiveType.Quad);
            lNarrowUp.name = "narrow:up";
            // The collider is removed so the guide quad cannot take part in physics or raycasts.
            UnityEngine.Object.Destroy(lNarrowUp.GetComponent<Collider>());
            MbGameObjectTools.Attach(mObject, lNarrowUp, MbAttachOptions.AO_NONE);
            lNarrowUp.transform.localPosition = new Vector3(-lSizeX, 0, 0);
            lNarrowUp.transform.localRotation = Quaternion.Euler(new Vector3(0, lAngle, 0));
            lNarrowUp.GetComponent<Renderer>().material.shader = Shader.Find(MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF);
            // The texture name ends with the layout enum name, so each layout needs its own asset
            // under Resources/Guides.
            lNarrowUp.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(string.Concat("Guides/" + "guideBillonOrientationUp_", pLayout.ToString()));
            lNarrowUp.GetComponent<Renderer>().material.color = new Color(1, 0, 0, C_MAX_ALPHA);
            lNarrowUp.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            lNarrowUp.GetComponent<Renderer>().receiveShadows = false;
            mNarrowUp = lNarrowUp;
            
            var lNarrowDown = GameObject.CreatePrimitive(PrimitiveType.Quad);
            lNarrowDown.name = "narrow:down";
            UnityEngine.Object.Destroy(lNarrowDown.GetComponent<Collider>());
            MbGameObjectTools.Attach(mObject, lNarrowDown, MbAttachOptions.AO_NONE);
            lNarrowDown.transform.localPosition = new Vector3(-lSizeX, 0, 0);
            lNarrowDown.transform.localRotation = Quaternion.Euler(new Vector3(0, lAngle, 0));
            lNarrowDown.GetComponent<Renderer>().material.shader = Shader.Find(MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF);
            lNarrowDown.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>(string.Concat("Guides/" + "guideBillonOrientationDown_", pLayout.ToString()));
            lNarrowDown.GetComponent<Renderer>().material.color = new Color(1, 0, 0, C_MAX_ALPHA);
            lNarrowDown.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            lNarrowDown.GetComponent<Renderer>().receiveShadows = false;
            mNarrowDown = lNarrowDown;

            synchronize(pBillon, pAngleError, pMaxAngle, pAlwaysDisplay);
        }

        public void destroy()
        {
            // Destroying the root also removes both arrow children attached to it.
            MbGameObjectTools.DestroyImmediate(ref mObject);
        }

        /// <summary>
        /// pAngleError is expected in degrees within 0 to 360; above 180 it is folded to 360 -
        /// angle and the other arrow is used, so 350 is shown as 10 on the up arrow.
        /// </summary>
        public void synchronize(GameObject pBillon, float pAngleError, double pMaxAngle, bool pAlwaysDisplay)
        {
            mObject.transform.position = MbTransform.World(pBillon).T;

            // choose the good narrows
            GameObject lSelectedNarrow;
            GameObject lHiddenNarrow;
            if (pAngleError <= 180)
            {
                lSelectedNarrow = mNarrowDown;
                lHiddenNarrow = mNarrowUp;
            }
            else
            {
                pAngleError = 360 - pAngleError;
                lSelectedNarrow = mNarrowUp;
                lHiddenNarrow = mNarrowDown;
            }
            
            // choose the good color
            Color lColor;
            // Green alpha grows with the error: with max 20 and error 10, alpha is 10 / 20 * 0.5 =
            // 0.25; a zero max angle divides by zero here.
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

            SynchronizeNarrow(lSelectedNarrow, lColor, lHiddenNarrow);
        }

        /// <summary>
        /// Only the alpha of the hidden arrow is cleared so its RGB is kept for when it is selected
        /// again.
        /// </summary>
        protected static void SynchronizeNarrow(GameObject pSelectedNarrow, Color pSelectedColor, GameObject pHiddenNarrow)
        {
            Color lColorHidden = pHiddenNarrow.GetComponent<Renderer>().material.color;
            lColorHidden.a = 0;
            pHiddenNarrow.GetComponent<Renderer>().material.color = lColorHidden;
            pSelectedNarrow.GetComponent<Renderer>().material.color = pSelectedColor;
        }
    }
}
