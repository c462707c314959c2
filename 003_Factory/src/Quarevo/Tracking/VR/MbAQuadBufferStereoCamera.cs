using UnityEngine;
using System.Runtime.InteropServices;


namespace Quarevo.Tracking.VR {
    /// <summary>
    /// Base for one eye's camera drawing into a native quad-buffer stereo target; each subclass
    /// picks its eye before culling.
    /// </summary>
    public abstract class MbAQuadBufferStereoCamera : MonoBehaviour
    {
        /// <summary>
        /// Native library that provides the draw buffer selection and depth clear entry points.
        /// </summary>
        protected const string DLL_NAME = "MbQuadBuffer";

        protected Camera mCamera;
        protected GameObject mScreenObject;
        protected bool mEstimateFrustum;
        protected bool mInitialized;
        /// <summary>
        /// Right is 0 and left is 1; these values go straight to the native call, and 2 is used for
        /// the shared buffer.
        /// </summary>
        protected enum MbEyeIdentifier { EI_RIGHT = 0, EI_LEFT };

        /// <summary>
        /// Select the current draw buffer in an OpenGL context.
        /// </summary>
        /// <param name="pEye">Eye identifier.</param>
        [DllImport(DLL_NAME, EntryPoint="SelectDrawBufferOGL", CallingConvention=CallingConvention.StdCall)]
        private static extern void SelectDrawBufferOGL(short pEye);


        /// <summary>
        /// Clear the depth buffer in the OpenGL context.
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint="ClearDepthBufferOGL", CallingConvention=CallingConvention.StdCall)]
        private static extern void ClearDepthBufferOGL();


        /// <summary>
        /// Initialize the behaviour with a VR main node, a screen node and a viewport node.
        /// </summary>
        /// <param name="pNode">VR main node.</param>
        /// <param name="pScreen">VR screen node.</param>
        /// <param name="pViewport">VR viewport node.</param>
        public void initialize(MbVRMainStereoCameraNode pNode, MbVRScreenNode pScreen, MbVRViewportNode pViewport)
        {
            // If any node is null, nothing is created and the object stays uninitialized, so
            // Update and OnPostRender do nothing.
            if (pNode != null && pScreen != null && pViewport != null)
            {
                mEstimateFrustum = false;
                mCamera = gameObject.AddComponent<Camera>();
				mCamera.nearClipPlane = pNode.getNear();
				mCamera.farClipPlane = pNode.getFar();
				mScreenObject = pScreen.getGraphObject();
                mInitialized = true;
            }
        }

	    /// <summary>
	    /// Indicates if the object is initialized.
	    /// </summary>
	    /// <returns>True if the object is initialized, false otherwise.</returns>
	    public bool isInitialized()
        {
            return mInitialized;
        }


        /// <summary>
        /// Callback called by Unity to update the camera projection.
        /// </summary>
        private void Update()
        {
            // The projection is recomputed every frame so it follows the screen object as it
            // moves.
            if (isInitialized())
                MbVRToolbox.UpdateCameraProjection(mCamera, mScreenObject.transform, mEstimateFrustum);
        }


        /// <summary>
        /// Callback called when post rendering.
        /// </summary>
        private void OnPostRender()
        {
            // Returns to the shared buffer after this eye renders, so later drawing is not left on
            // one eye's buffer.
            if (isInitialized())
                selectCommonDrawBuffer();
        }


        /// <summary>
        /// Select an eye draw buffer.
        /// </summary>
        /// <param name="pEye">Eye to select.</param>
        protected void selectDrawBuffer(MbEyeIdentifier pEye)
        {
            SelectDrawBufferOGL((short)pEye);
        }


        /// <summary>
        /// Select a common draw buffer.
        /// </summary>
        protected void selectCommonDrawBuffer()
        {
            // 2 is the shared value here, next to 0 and 1 for the eyes.
            SelectDrawBufferOGL(2);
        }


        /// <summary>
        /// Clear the depth buffer.
        /// </summary>
        protected void clearDepthBuffer()
        {
            ClearDepthBufferOGL();
        }
    }
}
