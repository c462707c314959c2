/*
 * Keeps two disabled eye cameras fitted to a screen. init creates them once as children offset by
 * half the eye distance, with the given clip planes. Update then recomputes both projections from
 * the screen's transform every frame, with frustum estimation on. The cameras are disabled, so
 * they hold projections without rendering.
 */
using Quarevo.Rendering;
using UnityEngine;


namespace Quarevo.Tracking.VR
{
    public class MbVRUpdateProjectionPlane : MonoBehaviour
    {
        protected bool mEstimateViewFrustum = false;
        protected MbVRScreenNode mScreen;
        protected bool mInitialized;

        protected Camera mLeftCamera = null;
        protected Camera mRightCamera = null;

        public MbVRScreenNode getScreenNode()
        {
            return mScreen;
        }


        public float getFar()
        {
            // Reads the first Camera found on this object or its children, which after init is the
            // left eye.
            return GetComponentInChildren<Camera>().farClipPlane;
        }


        public float getNear()
        {
            return GetComponentInChildren<Camera>().nearClipPlane;
        }


        /// <summary>
        /// Measured from current world positions, so it reflects any scaling of the hierarchy; init
        /// must have run first, or both cameras are null.
        /// </summary>
        public float getInterEyesDistance()
        {
            return Vector3.Distance(mLeftCamera.transform.position, mRightCamera.transform.position);
        }


        public void init(float pInterEyeDistance, float pNear, float pFar, MbVRScreenNode pScreenNode)
        {
            if (!mInitialized)
            {
                mScreen = pScreenNode;
                mEstimateViewFrustum = true;
                GameObject lLeft = MbGameObjectTools.BuildGameObject(name + ".Left", gameObject, new Vector3(-pInterEyeDistance / 2, 0, 0), MbAttachOptions.AO_NONE);
                GameObject lRight = MbGameObjectTools.BuildGameObject(name + ".Right", gameObject, new Vector3(pInterEyeDistance / 2, 0, 0), MbAttachOptions.AO_NONE);
                mLeftCamera = lLeft.AddComponent<Camera>();
                mRightCamera = lRight.AddComponent<Camera>();
                mLeftCamera.nearClipPlane = pNear;
                mLeftCamera.farClipPlane = pFar;
                mRightCamera.nearClipPlane = pNear;
                mRightCamera.farClipPlane = pFar;
                mLeftCamera.enabled = false;
                mRightCamera.enabled = false;

                mInitialized = true;
            }
        }


        void Update()
        {
            if (mInitialized && mScreen != null)
            {
                MbVRToolbox.UpdateCameraProjection(mLeftCamera, mScreen.getGraphObject().transform, mEstimateViewFrustum);
                MbVRToolbox.UpdateCameraProjection(mRightCamera, mScreen.getGraphObject().transform, mEstimateViewFrustum);
            }
        }
    }
}
