/*
 * Builds a stereo pair of off-screen eye renderers under a main camera node. initialize runs once,
 * creates left and right child objects offset by half the inter-eye distance, and gives each an
 * MbVRCameraRendering. destroy only clears the flag and logs, and it runs at application quit.
 */
using Quarevo.Rendering;
using UnityEngine;


namespace Quarevo.Tracking.VR
{
    public class MbVRQuadBufferRendering : MonoBehaviour
    {
        protected MbVRCameraRendering mLeftRendering;
        protected MbVRCameraRendering mRightRendering;
        protected bool mInitialized;


        public void initialize(MbVRMainStereoCameraNode pNode, MbVRScreenNode pScreen, MbVRViewportNode pViewport)
	    {
            // The isInitialized guard stops a second call from building another pair.
            if (!isInitialized() && pNode != null && pScreen != null && pViewport != null)
            {
                // An inter-eye distance of 0.065 places the eyes at x -0.0325 and +0.0325 under
                // the node's graph object.
                GameObject lLNode = MbGameObjectTools.BuildGameObject(pNode.getName() + ".Left", pNode.getGraphObject(), new Vector3(-pNode.getInterEyesDistance() / 2, 0, 0), MbAttachOptions.AO_NONE);
                GameObject lRNode = MbGameObjectTools.BuildGameObject(pNode.getName() + ".Right", pNode.getGraphObject(), new Vector3(pNode.getInterEyesDistance() / 2, 0, 0), MbAttachOptions.AO_NONE);

                mLeftRendering = lLNode.AddComponent<MbVRCameraRendering>();
                mRightRendering = lRNode.AddComponent<MbVRCameraRendering>();

                mLeftRendering.initialize(pNode, pScreen, pViewport);
                mRightRendering.initialize(pNode, pScreen, pViewport);

                mInitialized = true;

            }
        }


        public void destroy()
        {
            if (isInitialized())
            {
                mInitialized = false;
            
                Quarevo.Logger.MbLogger.LogWarning("Trying to release MbVRQuadBufferRendering plugin...");
                Quarevo.Logger.MbLogger.LogWarning("MbVRQuadBufferRendering plugin released");
            }
        }


        public bool isInitialized()
        {
            return mInitialized;
        }


        private void OnApplicationQuit()
        {
            destroy();
        }
    }
}
