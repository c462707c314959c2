using UnityEngine;
using Quarevo.Rendering;

namespace Quarevo.Tracking
{
    /// <summary>
    /// Binds a GameObject to a tracking data binder.
    /// </summary>
    public class MbTrackedObject : MbITrackableObject
    {
        protected MbTrackingDataBinder mTrackedData;
        protected GameObject mObject;

        protected Vector3 mPosOffset;

        public MbTrackedObject(MbTrackingDataBinder pTrackedData, GameObject pObject) : this(pTrackedData, pObject,
            Vector3.zero)
        {
	       
        }

        public MbTrackedObject(MbTrackingDataBinder pTrackedData, GameObject pObject, Vector3 pPosOffset)
        {
            mObject = pObject;
            mTrackedData = pTrackedData;
            mPosOffset = pPosOffset;
            // pObject must not be null here. The offset is stored and written once as the local position.
            // Later calls to setPositionAndOrientation set the world position with the offset applied.
            mObject.transform.localPosition = pPosOffset;
        }

        //Set the object position and orientation
        public void setPositionAndOrientation(Vector3 pPosition, Quaternion pRotation)
        {
            // Does nothing after clear has removed the object.
            if (mObject != null)
            {
                mObject.transform.position = pPosition + pRotation * mPosOffset;
                mObject.transform.rotation = pRotation;
            }
        }

        public MbTrackingDataBinder getTrackedDevice()
        {
            return mTrackedData;
        }

        public void clear()
        {
            MbGameObjectTools.DestroyImmediate(ref mObject);
        }
    }
}
