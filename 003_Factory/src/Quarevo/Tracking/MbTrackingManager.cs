using Quarevo.Configuration;
using Quarevo.Tracking.VR;
using System;
using System.Collections.Generic;


namespace Quarevo.Tracking
{
    /// <summary>
    /// Manager that updates the trackable devices and feeds trackable objects with their position and orientation.
    /// </summary>
	public abstract class MbTrackingManager : MbIConfigurable
	{
        // This is the char that splits the tracked device configuration strings
        protected const char cSplitStringSeparator = ',';

        /** A list of tracking data (updated by the device). */
        protected List<MbTrackingData> mTrackedDevices;
        /** A list of all trackable objects that need an update at each frame with their device data. */
        protected List<KeyValuePair<MbTrackingDataBinder, MbITrackableObject>> mTrackedObjects;
        /** The refresh rate (ideal). */
        protected long mRefreshDelay;
        /** The last date this manager has been updated. */
        protected long mLastUpdate;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pConfig">Configuration of the manager. Can be null, in this case nothing is loaded.</param>
        public MbTrackingManager(MbConfiguration pConfig)
        {
            // Devices are filled by loadConfiguration below, so both lists must exist before it
            // runs.
            mTrackedDevices = new List<MbTrackingData>();
            mTrackedObjects = new List<KeyValuePair<MbTrackingDataBinder, MbITrackableObject>>();
            // Zero means the first update call with any time past the refresh delay refreshes at
            // once.
            mLastUpdate = 0;
            // A null configuration leaves the delay at zero, so every later update call with a
            // newer time refreshes.
            loadConfiguration(pConfig);
        }


	    /// <summary>
	    /// Prepare a destroy.
	    /// </summary>
        public virtual void destroy() {}


        /// <summary>
        /// Update the given configuration.
        /// </summary>
        /// <param name="pConfig">Configuration to update. Can be null, in this case nothing is updated.</param>
        public virtual void updateConfiguration(MbConfiguration pConfig)
        {
            if (pConfig != null)
                pConfig.setKeyValue(MbVRConstants.C_CONFIG_SECTION, "trackingRefreshDelay", mRefreshDelay);
	    }


        /// <summary>
        /// Load the given configuration.
        /// </summary>
        /// <param name="pConfig">Configuration to load.</param>
        public virtual void loadConfiguration(MbConfiguration pConfig)
        {
            // A null configuration loads nothing and adds no devices.
            if (pConfig != null)
            {
                // Retrieved refresh delay
                setRefreshRate(pConfig.getKeyValueAsInt(MbVRConstants.C_CONFIG_SECTION, "trackingRefreshDelay"));

                // Create tracked devices
                for (int i = 0; i < pConfig.getKeyValueAsInt(MbVRConstants.C_CONFIG_SECTION, "trackedDeviceCount"); ++i)
                {
                    // Each entry reads "slot,name,binder[,position[,rotation]]"; the position and
                    // rotation parts fall back to zero and identity when absent or unparsable.
                    string[] lData = pConfig.getKeyValue(MbVRConstants.C_CONFIG_SECTION, "trackedDevice" + i).Split(MbTrackingManager.cSplitStringSeparator);

                    // In this case we can add default position/rotation
                    if (lData.Length >= 3)
                    {
                        UnityEngine.Vector3 lPosition = UnityEngine.Vector3.zero;
                        UnityEngine.Quaternion lRotation = UnityEngine.Quaternion.identity;

                        if (lData.Length >= 4)
                            lPosition = pConfig.stringToVector3(lData[3], lPosition);
                        
                        if (lData.Length >= 5)
                            lRotation = pConfig.stringToQuaternion(lData[4], lRotation);

                        // Duplicate binders are all kept, but lookup by binder returns only the
                        // first one added.
                        addDevice(new MbTrackingData(Convert.ToInt32(lData[0]), lData[1], MbEnumTools.FromString<MbTrackingDataBinder>(lData[2]), lPosition, lRotation));
                    }
	                else
                    {
	                    // An entry with fewer than three fields is skipped; later entries are
	                    // still read.
	                    Logger.MbLogger.LogError("Invalid data given to the tracking manager");
	                }
	            }
	        }
	    }


        /// <summary>
        /// Returns the devices count, tracked by this manager.
        /// </summary>
        /// <returns>The devices count, tracked by this manager.</returns>
        public int getDevicesCount()
        {
            return mTrackedDevices.Count;
        }


        /// <summary>
        /// Returns the device data at the given context.
        /// </summary>
        /// <param name="pType"> The device context.</param>
        /// <returns>The device data at the given context.</returns>
        public MbTrackingData getDeviceData(MbTrackingDataBinder pType)
        {
            // Linear scan in insertion order; the first device with a matching binder wins.
            foreach (MbTrackingData lData in mTrackedDevices)
                if (lData.getType() == pType)
                    return lData;
            return null;
        }


        /// <summary>
        /// Returns the device data at the given slot number.
        /// </summary>
        /// <param name="pIndex"> The given slot number.</param>
        /// <returns>The device data at the given slot number.</returns>
        public MbTrackingData getDeviceData(int pIndex)
        {
            // Out-of-range slots, including negative ones, give null instead of throwing.
            if (mTrackedDevices.Count > pIndex && pIndex >= 0)
                return mTrackedDevices[pIndex];
            return null;
        }


        /// <summary>
        /// Specifies the refresh rate.
        /// </summary>
        /// <param name="pRefreshRate">Refresh rate. Should be positive.</param>
        public void setRefreshRate(long pRefreshRate)
        {
            // Negative values are ignored and the previous delay is kept.
            if (pRefreshRate >= 0) mRefreshDelay = pRefreshRate;
        }


        /// <summary>
        /// Update the manager.
        /// </summary>
        /// <param name="pTime">Current time.</param>
        /// <return>True if the manager has been updated, false otherwise.</return>
        public bool update(long pTime)
        {
            // If the refresh delay is exceeded, we need to update devices
            // Second condition is to manage restart of a simulation
            if (pTime - mLastUpdate > mRefreshDelay || pTime < mLastUpdate)
            {
                // Devices are refreshed before objects read them, so objects see this cycle's
                // data.
                updateImpl();

                // A time earlier than the last update also triggers a refresh, so rewinding the
                // clock does not freeze tracking.
                mLastUpdate = pTime;

                foreach (KeyValuePair<MbTrackingDataBinder, MbITrackableObject> tracked in mTrackedObjects)
                {
	                // Objects whose device is missing or unavailable keep their last pose.
	                MbTrackingData device = getDeviceData(tracked.Key);

	                if (device != null && device.isAvailable())
	                {
	                    tracked.Value.setPositionAndOrientation(device.getPosition(), device.getRotation());
	                }
	            }

                return true;
	        }

            return false;
	    }


        /// <summary>
        /// Update the manager (implementation).
        /// </summary>
        protected abstract void updateImpl();


        /// <summary>
        /// Add a device to track.
        ///  
        /// The device is added at the end of the tracked devices.
        /// </summary>
        /// <param name="pDevice">Device to track.</param>
        protected void addDevice(MbTrackingData pDevice)
        {
            // Null devices are dropped silently.
            if (pDevice != null)
                mTrackedDevices.Add(pDevice);
	    }


        /// <summary>
        /// Adds a trackable object tracked by this manager.
        /// </summary>
        /// <param name="pObject">Trackable object to add.</param>
        public void addTrackedObject(MbITrackableObject pObject)
        {
            // The binder is read once here; changing the object's tracked device later does not
            // move it to another device.
            if (pObject != null)
                mTrackedObjects.Add(new KeyValuePair<MbTrackingDataBinder, MbITrackableObject>(pObject.getTrackedDevice(), pObject));
	    }


	    /// <summary>
	    /// Reset the object to clear all saved data.
	    /// </summary>
        public virtual void reset()
        {
            // Devices are only reset, not removed; tracked objects are cleared and forgotten, so
            // they must be added again.
            foreach (MbTrackingData device in mTrackedDevices)
                device.reset();

            foreach (KeyValuePair<MbTrackingDataBinder, MbITrackableObject> tracked in mTrackedObjects)
                tracked.Value.clear();
            mTrackedObjects.Clear();
            // With zero, the next update call with a positive time past the delay refreshes
            // immediately.
            mLastUpdate = 0;
	    }

	}
}
