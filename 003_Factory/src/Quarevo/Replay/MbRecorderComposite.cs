namespace Quarevo.Replay
{
    using System.Xml.Serialization;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Quarevo.Logger;

    /// <summary>
    /// Record composite class. Allow to handle multiple recorders.
    /// </summary>
    public class MbRecorderComposite : IEnumerable
    {
        /**
         * Recorders.
         */
        protected Dictionary<int, MbRecorder>          mRecorders;

        /**
         * Start time applied to the recorders.
         */
        protected long                                 mStartTime;

        /**
         * Default constructor.
         */
        public MbRecorderComposite()
        {
            mRecorders = new Dictionary<int, MbRecorder>();
        }

        /**
         * Add a recorder to the composite.
         * \param pRecorder Recorder to add.
         * \return Initial recorder.
         */
        public MbRecorder addRecorder(MbRecorder pRecorder)
        {
            // A duplicate id is logged and the given recorder is returned without being stored.
            if(!existsRecorder(pRecorder.getId()))
                mRecorders[pRecorder.getId()] = pRecorder;
            else
                MbLogger.LogError("Recorder of id " + pRecorder.getId() + " already exists.");

            return(pRecorder);
        }

        /**
         * Get the enumerator.
         * \return The enumerator.
         */
        public IEnumerator GetEnumerator()
        {
            return(mRecorders.GetEnumerator());
        }

        /**
         * Does the recorder with the specified id exists ?
         * \return Recorder exists ?
         */
        public bool existsRecorder(int pId)
        {
            return(mRecorders.ContainsKey(pId));
        }

        /**
         * Get the recorder by Id.
         * \param pId The wanted recorder Id.
         * \return The wanted recorder.
         */
        public MbRecorder getRecorder(int pId)
        {
            if(existsRecorder(pId))
                return(mRecorders[pId]);
            else
                return(null);
        }

        /**
         * Get the count of the recorders.
         * \return Recorders count.
         */
        public int getCount()
        {
            return(mRecorders.Count);
        }

        /**
         * Add a raw data to the record.
         * \param pId   Associated recorder id.
         * \param pTime Relative record time.
         * \param pData Raw data.
         */
        public void addData(int pId, long pTime, string pData)
        {
            addData(pId, pTime, Vector3.zero, pData);
        }

        /**
         * Add a position and raw data to the record.
         * \param pId       Associated recorder id.
         * \param pTime     Relative record time.
         * \param pPosition Position.
         * \param pData     Raw data.
         */
        public void addData(int pId, long pTime, Vector3 pPosition, string pData)
        {
            addData(pId, pTime, pPosition, Quaternion.identity, pData);
        }

        /**
         * Add a position/rotation and raw data to the record.
         * \param pId       Associated recorder id.
         * \param pTime     Relative record time.
         * \param pPosition Position.
         * \param pRotation Rotation.
         * \param pData     Raw data.
         */
        public void addData(int pId, long pTime, Vector3 pPosition, Quaternion pRotation, string pData)
        {
            // Unknown ids create a recorder on the fly, using the start time set on the composite.
            if(!existsRecorder(pId))
            {
                MbLogger.LogInfo("Creating automatically recorder " + pId);
                addRecorder(new MbRecorder(pId)).setStartTime(mStartTime);
            }

            mRecorders[pId].addData(pTime, pPosition, pRotation, pData);
        }

        /**
         * Define the start time of all recorders.
         * \param pStartTime Start time.
         */
        public void setStartTime(long pStartTime)
        {
            // Existing recorders receive the start time now; recorders created later by addData receive it on creation.
            mStartTime = pStartTime;
            foreach(KeyValuePair<int, MbRecorder> lSubRecorder in mRecorders)
            {
                lSubRecorder.Value.setStartTime(pStartTime);
            }
        }

        /**
         * Clear all recorders.
         */
        public void clearRecorders()
        {
            mStartTime = 0;
            foreach(KeyValuePair<int, MbRecorder> lSubRecorder in mRecorders)
            {
                // Keeps the recorders and their ids but empties their data.
                lSubRecorder.Value.clear();
            }
        }

        /**
         * Clear the composite.
         */
        public void clear()
        {
            mRecorders.Clear();
            mStartTime = 0;
        }

        /**
         * Serialize the recorder composite informations.
         * \return Serialized string of the recorder composite informations.
         */
        public string serialize()
        {
            List<KeyValuePair<int, MbRecordDataChain>> lValues = new List<KeyValuePair<int, MbRecordDataChain>>();
            foreach(KeyValuePair<int, MbRecorder> lSubRecorder in mRecorders)
            {
                // A recorder with no data gives a null chain, which serializes as an empty RDATA
                // element.
                lValues.Add(new KeyValuePair<int, MbRecordDataChain>(lSubRecorder.Key, lSubRecorder.Value.getData())); 
            }
            return(MbRecordDataChain.SerializeList(lValues));
        }
    }
}
