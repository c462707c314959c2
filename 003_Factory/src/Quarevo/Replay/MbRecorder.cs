namespace Quarevo.Replay
{
    using System.Xml.Serialization;
    using UnityEngine;
    using Quarevo.Logger;

    /// <summary>
    /// Record data record class.
    /// </summary>
    public class MbRecorder
    {
        /**
         * Id of the record.
         */
        protected int                  mId;
        /**
         * Start time of record. All next added data will be relative to this time.
         */
        protected long                 mRecordStartTime;
        /**
         * Record data start.
         */
        protected MbRecordDataChain    mRecordDataStart;
        /**
         * Current record data.
         */
        protected MbRecordDataChain    mCurrentRecordData;

        /**
         * Default constructor.
         * \param pId Id of the record. Unique id.
         */
        public MbRecorder(int pId)
        {
            mId = pId;
            mRecordStartTime = 0;
            mRecordDataStart = null;
            mCurrentRecordData = null;
        }

        /**
         * Set record start time.
         * \param pStartTime Record start time.
         */
        public void setStartTime(long pStartTime)
        {
            mRecordStartTime = pStartTime;
        }

        /**
         * Get the record.
         * \return The record data starting point.
         */
        public MbRecordDataChain getData()
        {
            return(mRecordDataStart);
        }

        /**
         * Get the associated Id.
         * \return The associated id.
         */
        public int getId()
        {
            return(mId);
        }

        /**
         * Add a position/rotation and raw data to the record.
         * \param pTime     Relative record time.
         * \param pPosition Position.
         * \param pRotation Rotation.
         * \param pData     Raw data.
         */
        public void addData(long pTime, Vector3 pPosition, Quaternion pRotation, string pData)
        {
            if(mRecordDataStart == null)
            {
                // Stored times are relative to the start time set before recording.
                mRecordDataStart = new MbRecordDataChain(pTime - mRecordStartTime, pPosition, pRotation, pData);
                mCurrentRecordData = mRecordDataStart;
            }
            else
            {
                // The check compares the relative pTime to the stored relative time.
                if(mCurrentRecordData.mTime < pTime - mRecordStartTime)
                {
                    MbRecordDataChain lNewRecordData = new MbRecordDataChain(pTime - mRecordStartTime, pPosition, pRotation, pData);
                    // A sample equal in pose and data to the last one is not stored, so playback
                    // holds the last value across the gap.
                    if(mCurrentRecordData.areContentDifferent(lNewRecordData))
                    {
                        lNewRecordData.mPreviousData = mCurrentRecordData;
                        mCurrentRecordData.mNextData = lNewRecordData;
                        mCurrentRecordData = lNewRecordData;
                    }
                }
                else
                    MbLogger.LogError("Recorder[" + mId + "]: Recording data with wrong time @" + pTime + " ! (last record @" + mCurrentRecordData.mTime + ")");
            }
        }

        /**
         * Get the current record data.
         * \return Current record data.
         */
        public MbRecordDataChain getCurrentRecordData()
        {
            return(mCurrentRecordData);
        }

        /**
         * Clear recorder informations.
         */
        public void clear()
        {
            mRecordStartTime = 0;
            mCurrentRecordData = null;
            mRecordDataStart = null;
        }

        /**
         * Get length described by record in millisecond.
         * \return Record length.
         */
        public long getLength()
        {
            // The stored time is already relative.
            if(mCurrentRecordData != null)
                return(mCurrentRecordData.mTime);
            else
                return(0);
        }
    }
}
