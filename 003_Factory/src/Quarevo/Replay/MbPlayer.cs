namespace Quarevo.Replay
{
    /// <summary>
    /// Record data player class.
    /// </summary>
    public class MbPlayer
    {
        /**
         * Unique Id.
         */
        protected int                  mId;
        /**
         * Current record data.
         */
        protected MbRecordDataChain    mCurrentRecordData;
        /**
         * Root record data.
         */
        protected MbRecordDataChain    mRootRecordData;

        /**
         * Default constructor.
         * \param pId   Unique id.
         * \param pData Record data to use.
         */
        public MbPlayer(int pId, MbRecordDataChain pData)
            : this(pId)
        {
            setRecordData(pData);
        }

        /**
         * Default constructor.
         * \param pId   Unique id.
         */
        public MbPlayer(int pId)
        {
            mId = pId;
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
         * Rewind to the begin.
         */
        public void rewind()
        {
            mCurrentRecordData = mRootRecordData;
        }

        /**
         * Set record data.
         * \param pData New record data to use.
         */
        public void setRecordData(MbRecordDataChain pData)
        {
            mCurrentRecordData = pData;
            mRootRecordData = pData;
        }

        /**
         * Get next record iteration starting from a specific time and happening if seek data is present. 
         * \param pTime     Starting time.
         * \param pSeekData seek data.
         */
        public long getNextRecordTimeFromTimeAndData(long pTime, string pSeekData)
        {
            // Moves the cursor to pTime first so the search starts from there.
            MbRecordDataChain lData = getData(pTime, false);
            if(lData != null)
            {
                long lNewTime = MbRecordDataChain.GetNextRecordTimeFromData(lData, pSeekData);
                if(lNewTime != -1)
                {
                    // Moves the cursor onto the found record as a side effect.
                    getData(lNewTime, false);
                    return(lNewTime);
                }
            }
            return(-1);
        }

        /**
         * Get record iteration at a specific time if seek data is present. 
         * \param pTime     Starting time.
         * \param pSeekData seek data.
         */
        public long getRecordTimeFromTimeAndData(long pTime, string pSeekData)
        {
            MbRecordDataChain lData = getData(pTime, false);
            if(lData != null)
            {
                long lNewTime = MbRecordDataChain.GetRecordTimeFromData(lData, pSeekData);
                if(lNewTime != -1)
                {
                    getData(lNewTime, false);
                    return(lNewTime);
                }
            }
            return(-1);
        }

        /**
         * Get the record data of the associated player at a corresponding time.
         * \param pTime Record data time.
         * \param pInterpolate Does the recording is continuous ?
         * \return The wanted record data.
         */
        public MbRecordDataChain getData(long pTime, bool pInterpolate)
        {
            // The cursor is replaced by the returned record, which may be an interpolated node
            // outside the chain; mCurrentRecordData must not be null here.
            mCurrentRecordData = mCurrentRecordData.getRecordFromTime(pTime, pInterpolate);
            return(mCurrentRecordData);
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
         * Go the the next chained record data.
         * \param Next chained record data.
         */
        public MbRecordDataChain goNextRecordData()
        {
            // At the last record the cursor stays put.
            if((mCurrentRecordData != null)&&(mCurrentRecordData.mNextData != null))
            {
                mCurrentRecordData = mCurrentRecordData.mNextData;
            }
            return(mCurrentRecordData);
        }

        /**
         * Is the player ended ?
         * \return Player ended ?
         */
        public bool isEnded()
        {
            // An empty player (null cursor) reports not ended.
            if((mCurrentRecordData != null)&&(mCurrentRecordData.mNextData == null))
            {
                return(true);
            }

            return(false);
        }
    }
}
