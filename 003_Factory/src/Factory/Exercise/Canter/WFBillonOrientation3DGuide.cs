/*
 * Builds and drives a 3D hint made of two textured planes, one for each rotation direction, placed
 * under one parent object. The constructor creates both planes fully transparent and hides the
 * whole guide. show and hide toggle the parent object. synchronize picks the plane that matches
 * the sign of the angle and colors it green, with opacity growing toward the limit, or solid red
 * beyond the limit. It also makes the other plane transparent, and destroy removes the parent
 * object.
 */
using Quarevo;
using Quarevo.Logger;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Exercise.Canter
{
    public class WFBillonOrientation3DGuide
    {
        /// <summary>
        /// Upper bound for the selected arrow's opacity; both the green fade and the red state are
        /// scaled to it.
        /// </summary>
        protected static readonly float C_MAX_ALPHA = 1.0f;

        protected GameObject mObject;
        protected GameObject mArrowUp;
        protected GameObject mArrowDown;

        public WFBillonOrientation3DGuide(Vector3 pPosition)
        {
            // Both planes get the same Euler rotation (0, 180, 270) and the same position, so they
            // overlap and only their textures and alpha tell them apart.
            float lAngleX = 180.0f;
            float lAngleZ = 270.0f;

            mObject = MbGameObjectTools.BuildGameObject("billonOrientation3DGuide");
            mObject.transform.position = pPosition;

            mArrowUp = GameObject.CreatePrimitive(PrimitiveType.Plane);
            mArrowUp.transform.position = pPosition;
            mArrowUp.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, lAngleX, lAngleZ));
            mArrowUp.GetComponent<Renderer>().material.shader = Shader.Find(MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF);
            mArrowUp.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Guides/guideBillonOrientationUp_LAYOUT1");
            // Alpha 0 keeps this arrow invisible until synchronize gives it a color.
            mArrowUp.GetComponent<Renderer>().material.color = new Color(1.0f, 0.0f, 0.0f, 0.0f);
            mArrowUp.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            mArrowUp.GetComponent<Renderer>().receiveShadows = false;
            mArrowUp.name = "arrow:up";

            mArrowDown = GameObject.CreatePrimitive(PrimitiveType.Plane);
            mArrowDown.transform.position = pPosition;
            mArrowDown.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, lAngleX, lAngleZ));
            mArrowDown.GetComponent<Renderer>().material.shader = Shader.Find(MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF);
            mArrowDown.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Guides/guideBillonOrientationDown_LAYOUT1");
            mArrowDown.GetComponent<Renderer>().material.color = new Color(1.0f, 0.0f, 0.0f, 0.0f);
            mArrowDown.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            mArrowDown.GetComponent<Renderer>().receiveShadows = false;
            mArrowDown.name = "arrow:down";

            MbGameObjectTools.Attach(mObject, mArrowUp, MbAttachOptions.AO_NONE);
            MbGameObjectTools.Attach(mObject, mArrowDown, MbAttachOptions.AO_NONE);

            // The guide starts hidden, so the caller must call show before it appears.
            hide();
        }

        public void destroy()
        {
            MbGameObjectTools.DestroyImmediate(ref mObject);
        }

        public void hide()
        {
            mObject.SetActive(false);
        }

        public void show()
        {
            mObject.SetActive(true);
        }

        /// <summary>
        /// A positive angle selects the down arrow; zero or a negative angle selects the up arrow,
        /// with the magnitude used as the value. For example, pAngle -5 with pMaxAngle 10 gives the
        /// up arrow in green at alpha 0.5, while pAngle 12 gives the down arrow in solid red.
        /// </summary>
        public void synchronize(float pAngle, double pMaxAngle, bool pAlwaysDisplay)
        {
            GameObject lSelectedArrow;
            GameObject lHiddenArrow;
            double lValue;
            if (pAngle > 0)
            {
                lSelectedArrow = mArrowDown;
                lHiddenArrow = mArrowUp;
                lValue = pAngle;
            }
            else
            {
                lSelectedArrow = mArrowUp;
                lHiddenArrow = mArrowDown;
                lValue = -pAngle;
            }

            Color lCol;
            if (lValue <= pMaxAngle)
            {
                lCol = WFConstants.C_DEFAULT_GREEN;

                // Opacity rises linearly with the angle, so an angle of zero leaves the green
                // arrow invisible.
                lCol.a = ((float)(lValue / pMaxAngle)) * C_MAX_ALPHA;
            }
            else
            {
                lCol = WFConstants.C_DEFAULT_RED;
                lCol.a = C_MAX_ALPHA;

            }

            SynchronizeArrow(lSelectedArrow, lCol, lHiddenArrow);
        }


        /// <summary>
        /// Keeps the hidden arrow's RGB and only zeroes its alpha, then gives the selected arrow
        /// the full color. Both arrows stay active, so which one shows depends only on alpha.
        /// </summary>
        protected static void SynchronizeArrow(GameObject pSelectedArrow, Color pSelectedColor, GameObject pHiddenArrow)
        {
            Color lHiddenColor = pHiddenArrow.GetComponent<Renderer>().material.color;
            lHiddenColor.a = 0.0f;
            pHiddenArrow.GetComponent<Renderer>().material.color = lHiddenColor;

            pSelectedArrow.GetComponent<Renderer>().material.color = pSelectedColor;
        }
    }
}
