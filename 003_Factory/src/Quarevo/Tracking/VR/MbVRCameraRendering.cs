/*
 * Renders one eye into an off-screen texture. initialize adds a camera with the node's clip planes
 * and points it at a render texture the size of the viewport. It also allocates a same-sized
 * Texture2D that this class never fills. Update recomputes the projection from the screen object
 * each frame, with frustum estimation off.
 */
using UnityEngine;


namespace Quarevo.Tracking.VR
{
    public class MbVRCameraRendering : MonoBehaviour
    {
        protected Camera mCamera;
        protected GameObject mScreenObject;
        protected bool mEstimateFrustum;
        protected RenderTexture mRenderTexture;
        protected Texture2D mTexture;


        public void initialize(MbVRMainStereoCameraNode pNode, MbVRScreenNode pScreen, MbVRViewportNode pViewport)
        {
	        if (pNode != null && pScreen != null && pViewport != null)
            {
                mEstimateFrustum = false;
                mCamera = gameObject.AddComponent<Camera>();
                mCamera.nearClipPlane = pNode.getNear();
                mCamera.farClipPlane = pNode.getFar();

				mScreenObject = pScreen.getGraphObject();
                // 16-bit depth, ARGB32 colour and sRGB conversion, sized in pixels to the
                // viewport.
                mRenderTexture = new RenderTexture(pViewport.getWidth(), pViewport.getHeight(), 16, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
                mRenderTexture.Create();
                mCamera.targetTexture = mRenderTexture;

                mTexture = new Texture2D(pViewport.getWidth(), pViewport.getHeight(), TextureFormat.ARGB32, false);

                // The camera's name is its GameObject's name, so an object named Eye.Left gives
                // txtR.Eye.Left and txt.Eye.Left.
                mRenderTexture.name = "txtR." + mCamera.name;
                mTexture.name = "txt." + mCamera.name;
            }

        }


        public Texture2D getTexture()
        {
            return mTexture;
        }


        public RenderTexture getRenderTexture()
        {
            return mRenderTexture;
        }


        private void Update()
        {
            // Skipped until initialize has set the screen object; if initialize got a null node,
            // mScreenObject stays null.
            if (mScreenObject == null)
                return;
            MbVRToolbox.UpdateCameraProjection(mCamera, mScreenObject.transform, mEstimateFrustum);
        }
    }
}
