/*
 * Renders a camera into an off-screen render texture and copies the result into a texture the CPU
 * can read. From there it can be encoded to PNG, saved, or turned into raw pixel bytes. The static
 * factories create a dedicated inactive camera. capture briefly points that camera at the render
 * texture, renders it and reads the pixels back. Every texture it builds uses the same width,
 * height and RGB24 format, so byte buffers from getBulkDatas can be passed back through
 * textureFromDatas or updateTextureWithDatas.
 */
using System.IO;
using Quarevo.Logger;
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbRenderToTexture
    {
         // Static Rtt Creation

        public static MbRenderToTexture CreateAndConfigureOrthoRenderToTexture(float pOrthoSize, float pNear, float pFar, Color32 pBackgroundColor, int pWidth, int pHeight)
        {
            GameObject lChild = MbGameObjectTools.CreateOrthographicCamera("RTTCam", pOrthoSize, pNear, pFar, pBackgroundColor);
            // The camera object is left inactive so it does not draw on its own each frame;
            // capture renders it by an explicit call.
            lChild.SetActive(false);

            return new MbRenderToTexture(pWidth, pHeight, lChild.GetComponent<Camera>());
        }

        public static MbRenderToTexture CreateAndConfigurePerspectiveRenderToTexture(float pFOV, float pNear, float pFar, Color32 pBackgroundColor, int pWidth, int pHeight)
        {
            GameObject lChild = MbGameObjectTools.CreatePerspectiveCamera("RTTCam", pFOV, pNear, pFar, pBackgroundColor);
            lChild.SetActive(false);

            return new MbRenderToTexture(pWidth, pHeight, lChild.GetComponent<Camera>());
        }

        // Public API

        public MbRenderToTexture(int pWidth, int pHeight)
            : this(pWidth, pHeight, Camera.current != null ? Camera.current : Camera.main)
        {
        }

        public MbRenderToTexture(int pWidth, int pHeight, Camera pCamera)
        {
            // Sizes of zero or less are clamped to 1, so a request of 0 by -5 gives a 1x1 capture.
            mWidth = pWidth > 0 ? pWidth : 1;
            mHeight = pHeight > 0 ? pHeight : 1;

            mT = new Texture2D(mWidth, mHeight, cTexFormat, false);
            // 24 is the depth-buffer bit count, so the camera renders into the target with depth
            // testing.
            mRT = new RenderTexture(mWidth, mHeight, cCamDepth);

            mCaptureRect = new Rect(0, 0, mWidth, mHeight);

            mCamera = pCamera;
        }

        /// <summary>
        /// The textures are always destroyed, and the camera object only when pDestroyCamera is
        /// true; the instance must not be used afterwards.
        /// </summary>
        public void destroy(bool pDestroyCamera)
        {
            if (pDestroyCamera)
            {
                GameObject lObject = mCamera.gameObject;
                MbGameObjectTools.Destroy(ref lObject);
            }
            Object.Destroy(mT);
            Object.Destroy(mRT);

        }

        public GameObject getCameraGameObject()
        {
            return mCamera.gameObject;
        }


        // RTT Process
        public void capture()
        {
            // The render texture must be active before ReadPixels, because ReadPixels copies from
            // the active render target into mT at the origin.
            mCamera.targetTexture = mRT;
            RenderTexture.active = mRT;
            mCamera.Render();
            // No Apply follows, so mT's CPU-side pixels hold the capture for the PNG and byte
            // methods, but its GPU copy is not updated.
            mT.ReadPixels(mCaptureRect, 0, 0);
            // Clearing the active target and the camera's target afterwards sends later rendering
            // back to the screen.
            RenderTexture.active = null;
            mCamera.targetTexture = null;
        }

        // Texture Datas To PNG
        public byte[] getPNGDatas()
        {
            return mT.EncodeToPNG();
        }

        // Texture Datas To Color32 Raw Datas
        public byte[] getBulkDatas()
        {
            byte[] lDatas = null;

            Color32[] lPixels = mT.GetPixels32();
            // An empty result is logged and returned as null.
            if (lPixels == null || lPixels.Length == 0)
            {
                MbLogger.LogError("Error while getting RTT datas");
                return null;
            }

            lDatas = MbUtilities.ConvertColor32ArrayToByteArray(lPixels);

            return lDatas;
        }

        // Texture Datas Save To PNG
        public void savePNG(string pPath)
        {
            // Encode texture into PNG
            byte[] bytes = mT.EncodeToPNG();
            // WriteAllBytes creates the file at pPath or overwrites it.
            File.WriteAllBytes(pPath, bytes);
        }


        // Color32 Raw Datas to Texture
        public Texture2D textureFromDatas(byte[] pDatas)
        {
            // Create Texture
            Texture2D lTex = new Texture2D(mWidth, mHeight, cTexFormat, false);

            // A new texture with the capture's size and format is filled and uploaded.
            updateTextureWithDatas(pDatas, ref lTex);

            // Return Texture
            return lTex;
        }

        public void updateTextureWithDatas(byte[] pDatas, ref Texture2D pTex)
        {
            if (pTex != null && pDatas != null && pDatas.Length > 0)
            {
                // SetPixels32 needs exactly width × height pixels for pTex, for example 640 × 480
                // = 307200; Apply then uploads them to the GPU.
                Color32[] lCheck = MbUtilities.ConvertByteArrayToColor32Array(pDatas);
                pTex.SetPixels32( lCheck );
                pTex.Apply();
            }
            else
            {
                // A null texture, null data and empty data all end here with a logged error and no
                // change.
                MbLogger.LogError("Invalid texture or data given");
            }
        }

        public Texture2D buildEmptyTexture()
        {
            return new Texture2D(mWidth, mHeight, cTexFormat, false);
        }

        // Protected members

        protected const TextureFormat cTexFormat = TextureFormat.RGB24;
        protected const int cCamDepth = 24;


        protected Camera mCamera;
        protected RenderTexture mRT;
        protected Texture2D mT;
        protected Rect mCaptureRect;
        protected int mWidth, mHeight;
    }
}
