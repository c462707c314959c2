using Quarevo;
using Quarevo.Logger;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4
{
    /// <summary>
    /// WFScreenElement class manages a camera that renders into a texture displayed on a screen of the scene.
    /// </summary>
    public class WFScreenElement
    {
        /// <summary>
        /// The screen name
        /// </summary>
        protected WFScreenElementName mName;

        /// <summary>
        /// The camera placed at the camera position and looking at the target of the screen
        /// </summary>
        protected GameObject mCameraObject;
        
        /// <summary>
        /// The width of the RTT
        /// </summary>
        protected static readonly int C_RTT_RES_X = 640;
        /// <summary>
        /// The height of the RTT
        /// </summary>
        protected static readonly int C_RTT_RES_Y = 360;

        /// <summary>
        /// For a screen named by a value whose text is "x", this gives "screen_x".
        /// </summary>
        protected string C_SCREEN_NAME
        {
            get { return "screen_" + mName; }
        }
        protected string C_CAM_POS_OBJ
        {
            get { return "camera_" + mName; }
        }
        protected string C_CAM_TARGET_OBJ
        {
            // The target is looked up as a child-like name such as "camera_x.Target", so the scene
            // must use that exact suffix.
            get { return C_CAM_POS_OBJ + ".Target"; }
        }

        public WFScreenElement(WFScreenElementName pName, GameObject pRootCamera,
            GameObject pRootScreen, float pFOV)
        {
            mName = pName;



            // Initialize Cameras
            initView(pRootCamera, pFOV);



            // Setup screen
            if (Shader.Find(MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_DIFFUSE) == null)
            {
                // A missing shader is only logged; the screen is still set up with its existing
                // material.
                MbLogger.LogError("WFScreenElement: could not find shader "
                    + MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_DIFFUSE);
            }

            // Check RTT
            RenderTexture vRTT = getRenderTexture();
            // The render texture is null only when no camera exists, so a failed camera creation
            // leaves the screen unassigned.
            if (vRTT != null)
            {
                GameObject vScreenObject = MbGameObjectTools.FindByName(C_SCREEN_NAME, pRootScreen);
                if (vScreenObject != null)
                {
                    vScreenObject.SetActive(true);
                    // Assigning through material creates a per-renderer material instance, so each
                    // screen shows its own camera output.
                    vScreenObject.GetComponent<Renderer>().material.mainTexture = vRTT;
                }
                else
                {
                    MbLogger.LogWarning("WFScreenElement: The requested screen is not available");
                }
            }
            else
            {
                MbLogger.LogWarning("WFScreenElement: The given render texture is invalid");
            }
        }



        /// <summary>
        /// Return the rendering texture with the camera component
        /// </summary>
        /// <returns>Return the rendering texture that the camera use to load</returns>
        protected RenderTexture getRenderTexture()
        {
            if (isOk())
            {
                return mCameraObject.GetComponent<Camera>().targetTexture;
            }
            return null;
        }
        /// <summary>
        /// Initialize the camera position and look at position ot the view with render texture size and camera components
        /// </summary>
        /// <param name="pRoot">The root object of the scene elements</param>
        /// <param name="pFOV">The field of view of the camera</param>
        protected void initView(GameObject pRoot, float pFOV)
        {
            // A second call destroys the previous camera so only one camera renders for this
            // screen.
            if (isOk()) // Clean
            {
                Object.Destroy(mCameraObject);
            }

            // Create camera
            mCameraObject = MbGameObjectTools.CreatePerspectiveCamera(pRoot.name + "_ScreenCam_" + mName,
                pFOV, 0.01f, 30f, Color.white);
            // The camera is parented to the root so it follows that root when the scene moves.
            mCameraObject.transform.parent = pRoot.transform;
            
            // Set camera position
            GameObject vCamPos = MbGameObjectTools.FindByName(C_CAM_POS_OBJ, pRoot);
            if (vCamPos == null)
            {
                // A missing position object is logged but the camera stays at its creation
                // position and still renders.
                MbLogger.LogFatal("ScreenElement: Failed to find camera position " + C_CAM_POS_OBJ);
            }
            else
            {
                mCameraObject.transform.position = vCamPos.transform.position;
            }
            
            // Set camera target
            GameObject vCamTarget = MbGameObjectTools.FindByName(C_CAM_TARGET_OBJ, pRoot);
            if (vCamTarget == null)
            {
                MbLogger.LogFatal("ScreenElement: Failed to find camera target " + C_CAM_TARGET_OBJ);
            }
            else
            {
                // The look direction is set after the position so the camera aims from its final
                // location.
                mCameraObject.transform.LookAt(vCamTarget.transform.position);
            }

            // Update RTT
            mCameraObject.GetComponent<Camera>().targetTexture = new RenderTexture(C_RTT_RES_X, C_RTT_RES_Y, 24);
            mCameraObject.GetComponent<Camera>().targetTexture.name = pRoot.name + "_RenderTexture_" + mName;
        }
        /// <summary>
        /// Check if the camera was set
        /// </summary>
        /// <returns>Return true if the camera object is set, false if not</returns>
        protected bool isOk()
        {
            return mCameraObject != null;
        }
    }
}
