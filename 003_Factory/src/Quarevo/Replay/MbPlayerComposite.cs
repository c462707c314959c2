namespace Quarevo.Replay
{
    using System.Collections;
    using System.Collections.Generic;
    using Quarevo.Logger;

    /// <summary>
    /// Record data composite class. Allow to handle multiple players.
    /// </summary>
    public class MbPlayerComposite : IEnumerable
    {
        /**
         * Associated players.
         */
        protected Dictionary<int, MbPlayer>       mPlayers;
        /**
         * Record data composite total length.
         */
        protected long                            mLength;

        /**
         * Default constructor.
         */
        public MbPlayerComposite()
        {
            mPlayers = new Dictionary<int, MbPlayer>();
        }

        /**
         * Get the enumerator.
         * \return The enumerator.
         */
        public IEnumerator GetEnumerator()
        {
            return(mPlayers.GetEnumerator());
        }

        /**
         * Build a player of a specific id.
         * \param pId The associated player Id.
         * \return The built player.
         */
        public MbPlayer buildPlayer(int pId)
        {
            // A duplicate id logs an error and returns the existing player.
            if(!existsPlayer(pId))
                mPlayers[pId] = new MbPlayer(pId);
            else
                MbLogger.LogError("Player of id " + pId + " already exists.");

            return(getPlayer(pId));
        }

        /**
         * Rewind all players.
         */
        public void rewind()
        {
            foreach(KeyValuePair<int, MbPlayer> lPlayerData in mPlayers)
            {
                lPlayerData.Value.rewind();
            }
        }

        /**
         * Set all players time.
         * \param pTime         New time to set.
         * \param pInterpolate  Does the recording is continuous ?
         */
        public void setTime(long pTime, bool pInterpolate)
        {
            foreach(KeyValuePair<int, MbPlayer> lPlayerData in mPlayers)
            {
                // Every player seeks independently; the returned records are discarded here.
                lPlayerData.Value.getData(pTime, pInterpolate);
            }
        }

        /**
         * Does the player of the specified Id exists ?
         * \return Player exists ?
         */
        public bool existsPlayer(int pId)
        {
            return(mPlayers.ContainsKey(pId));
        }

        /**
         * Get the player by Id.
         * \param pId The wanted player Id.
         * \return The wanted player.
         */
        public MbPlayer getPlayer(int pId)
        {
            if(existsPlayer(pId))
                return(mPlayers[pId]);
            else
                return(null);
        }

        /**
         * Get the record data of the associated player at a corresponding time.
         * \param pId   Associated player id.
         * \param pTime Record data time.
         * \param pInterpolate Does the recording is continuous ?
         * \return The wanted record data.
         */
        public MbRecordDataChain getData(int pId, long pTime, bool pInterpolate)
        {
            if(existsPlayer(pId))
                return(mPlayers[pId].getData(pTime, pInterpolate));
            else
                return(null);
        }

        /**
         * Clear all players.
         */
        public void clear()
        {
            mPlayers.Clear();
            mLength = 0;
        }

        /**
         * Deserialize all record data and replace.
         * \param pData Deserialized string.
         */
        public void deserialize(string pData)
        {
            if(!string.IsNullOrEmpty(pData))
            {
                // Length keeps the larger of its old value and the longest new chain, as it is
                // passed by reference.
                List<KeyValuePair<int, MbRecordDataChain>> lParsedValue = MbRecordDataChain.DeserializeList(pData, ref mLength);
                foreach(KeyValuePair<int, MbRecordDataChain> lSubData in lParsedValue)
                {
                    // Existing ids have their player reused and their data replaced.
                    MbPlayer lSubPlayer = buildPlayer(lSubData.Key);
                    lSubPlayer.setRecordData(lSubData.Value);
                }
            }
        }

        /**
         * Get total length of the record.
         * \return Record length.
         */
        public long getLength()
        {
            return(mLength);
        }
    }
}
