/*
 * Holds one tracked item: its id, name, binder type, availability and current pose, plus a default
 * pose. reset marks it unavailable and returns the pose to the default. update overwrites the
 * availability and the pose together.
 */
using UnityEngine;

namespace Quarevo.Tracking
{
    public class MbTrackingData
    {
        protected int mId;
        protected string mName;
        protected MbTrackingDataBinder mType;
        protected bool mAvailable;
        protected Vector3 mPos;
        protected Quaternion mRot;
        /// <summary>
        /// Default pose, fixed at construction. reset copies it back into the current pose.
        /// </summary>
        protected Vector3 mDefaultPos;
        protected Quaternion mDefaultRot;

        public MbTrackingData(int pId, string pName, MbTrackingDataBinder pType)
            : this(pId, pName, pType, Vector3.zero, Quaternion.identity)
        {
            
        }

        public MbTrackingData(int pId, string pName, MbTrackingDataBinder pType, Vector3 pDefaultPosition,
            Quaternion pDefaultRotation)
        {
            mId = pId;
            mName = pName;
            mType = pType;
            mAvailable = false;
            mDefaultPos = pDefaultPosition;
            mDefaultRot = pDefaultRotation;

            // reset copies the default pose into the current one, so getPosition and getRotation
            // return valid values before the first update.
            reset();
        }

        public string getName()
        {
            return mName;
        }

        public int getId()
        {
            return mId;
        }

        public MbTrackingDataBinder getType()
        {
            return mType;
        }

        public Vector3 getPosition()
        {
            return mPos;
        }

        public Quaternion getRotation()
        {
            return mRot;
        }

        public bool isAvailable()
        {
            return mAvailable;
        }

        /// <summary>
        /// All three fields are replaced together with no checks, so an update with pAvailable
        /// false still stores the given pose rather than the default.
        /// </summary>
        public void update(bool pAvailable, Vector3 pPos, Quaternion pRot)
        {
            mAvailable = pAvailable;
            mPos = pPos;
            mRot = pRot;
        }

        public void reset()
        {
            // Only the current pose and the availability change; the id, name and type stay.
            update(false, mDefaultPos, mDefaultRot);
        }
    }
}
