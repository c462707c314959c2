namespace Quarevo.Replay
{
    using System;
    using System.IO;
    using System.Text;
    using System.Security;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;
    using UnityEngine;

    /// <summary>
    /// Record data class.
    /// </summary>
    public class MbRecordDataChain
    {
        /**
         * Data time.
         */
        public long                mTime;
        /**
         * Data position.
         */
        public Vector3             mPosition;
        /**
         * Data rotation.
         */
        public Quaternion          mRotation;
        /**
         * Raw attached data.
         */
        public string              mData;
        /**
         * Next chained record data.
         */
        [XmlIgnore]
        public MbRecordDataChain   mNextData;
        /**
         * Previous chained record data.
         */
        [XmlIgnore]
        public MbRecordDataChain   mPreviousData;
        /**
         * Serialized data string.
         */
        [XmlIgnore]
        protected string           mSerializedData;
        /**
         * Is the instance serialized ?
         */
        [XmlIgnore]
        protected bool             mSerialized;

        /**
         * Default constructor. Build a data record at time pTime, chained to a previous data.
         * \param pTime     Data time.
         * \param pPosition Data position.
         * \param pRotation Data rotation.
         * \param pData     Raw attached data.
         */
        public MbRecordDataChain(long pTime, Vector3 pPosition, Quaternion pRotation, string pData)
        {
            mTime = pTime;
            mPosition = pPosition;
            mRotation = pRotation;
            mData = pData;

            mNextData = null;
            mPreviousData = null;
            mSerialized = false;
            // The XML form is prepared eagerly because Serialize writes this string as is; mData
            // is escaped before it is inserted into the attribute.
            mSerializedData = "<D T=\"" + mTime +
                              "\" P=\"" + MbUtilities.VectorToString(mPosition) +
                              "\" R=\"" + MbUtilities.QuaternionToString(mRotation) +
                              "\" S=\"" + SecurityElement.Escape(mData) +
                              "\"/>";
        }

        /// <summary>
        /// Lazy node: only the XML is kept; time and data are set by Deserialize, position and
        /// rotation on unserialize.
        /// </summary>
        private MbRecordDataChain(string lSerializedData)
        {
            mSerializedData = lSerializedData;
            mSerialized = true;
        }

        /**
         * Is the content of the associated object differents from this ?
         * \param pObject Object to compare.
         * \return Different ?
         */
        public bool areContentDifferent(MbRecordDataChain pObject)
        {
            // Time is not compared; only position, rotation or data changes count.
            return((pObject.mPosition != mPosition)||(pObject.mRotation != mRotation)||(pObject.mData != mData));
        }

        /**
         * Does this record data chain contains a subdata ?
         * \param pSeekData subdata to seek.
         * \return Exist ?
         */
        public bool containsData(string pSeekData)
        {
            return(mData.Contains(pSeekData));
        }

        /**
         * Get next record time corresponding to a specific seek data.
         * \param pData     Record chained starting point.
         * \param pSeekData subdata to seek.
         * \return Time of the first next record having the wanted subdata. -1 if not found.
         */
        public static long GetNextRecordTimeFromData(MbRecordDataChain pData, string pSeekData)
        {
            // Skips the run of records that already match at the start, then returns the first
            // match after a non-matching record.
            bool lFound = false;
            while(pData != null)
            {
                if(pData.containsData(pSeekData))
                {
                    if(lFound)
                    {
                        return(pData.mTime);
                    }
                }
                else
                    lFound = true;

                pData = pData.mNextData;
            }

            // -1 means no later matching record.
            return(-1);
        }

        /**
         * Get record time corresponding to a specific seek data.
         * \param pData     Record chained starting point.
         * \param pSeekData subdata to seek.
         * \return Time of the first record having the wanted subdata. -1 if not found.
         */
        public static long GetRecordTimeFromData(MbRecordDataChain pData, string pSeekData)
        {
            // Returns the time of the first matching record at or after the start node.
            while(pData != null)
            {
                if(pData.containsData(pSeekData))
                {
                    return(pData.mTime);
                }

                pData = pData.mNextData;
            }

            return(-1);
        }

        /**
         * Get the record data related to a specific time.
         * \param pTime         Wanted record data time.
         * \param pInterpolate  Do we need to interpolate the record between precise record ?
         * \return The wanted record data.
         */
        public MbRecordDataChain getRecordFromTime(long pTime, bool pInterpolate)
        {
            // Position and rotation must be decoded before they are used or compared.
            if(mSerialized)
                unserialize();

            if(mTime < pTime)
            {
                // Walks forward to the last record before pTime, then recurses from it so that
                // node becomes the anchor.
                if((mNextData != null)&&(mNextData.mTime < pTime))
                {
                    MbRecordDataChain lTempData = mNextData;
                    bool lRun = true;

                    while(lRun)
                    {
                        if(pTime > lTempData.mTime)
                            return(lTempData.getRecordFromTime(pTime, pInterpolate));
                        else if(lTempData.mNextData != null)
                            lTempData = lTempData.mNextData;
                        else
                            lRun = false;
                    }
                }
            }
            else if(mTime > pTime)
            {
                // Walks backward to the first record after pTime in the same way.
                if((mPreviousData != null)&&(mPreviousData.mTime > pTime))
                {
                    MbRecordDataChain lTempData = mPreviousData;
                    bool lRun = true;

                    while(lRun)
                    {
                        if(pTime < lTempData.mTime)
                            return(lTempData.getRecordFromTime(pTime, pInterpolate));
                        else if(lTempData.mPreviousData != null)
                            lTempData = lTempData.mPreviousData;
                        else
                            lRun = false;
                    }
                }
            }

            // Without interpolation, or on an exact match, the nearest anchor record itself is
            // returned.
            if(pInterpolate&&(mTime != pTime))
            {
                if((pTime > mTime)&&(mNextData != null))
                {
                    mNextData.unserialize();
                    // Fraction is elapsed time over the segment length; at 25 between records at 0
                    // and 100 it is 0.25.
                    Vector3 lPositionLerp = Vector3.Lerp(mPosition, mNextData.mPosition, (pTime - mTime) / (float)(mNextData.mTime - mTime));
                    Quaternion lRotationLerp = Quaternion.Lerp(mRotation, mNextData.mRotation, (pTime - mTime) / (float)(mNextData.mTime - mTime));
                    // The interpolated record is a new node that links into the chain but is not
                    // referenced by its neighbours.
                    return(new MbRecordDataChain(pTime, lPositionLerp, lRotationLerp, mData){ mNextData = mNextData, mPreviousData = this });
                }
                else if((pTime < mTime)&&(mPreviousData != null))
                {
                    mPreviousData.unserialize();
                    // Same fraction from the other side: between records at 0 and 100, time 75
                    // gives 1 - (75-100)/(0-100) = 0.75.
                    Vector3 lPositionLerp = Vector3.Lerp(mPreviousData.mPosition, mPosition, 1.0f - (pTime - mTime) / (float)(mPreviousData.mTime - mTime));
                    Quaternion lRotationLerp = Quaternion.Lerp(mPreviousData.mRotation, mRotation, 1.0f - (pTime - mTime) / (float)(mPreviousData.mTime - mTime));
                    return(new MbRecordDataChain(pTime, lPositionLerp, lRotationLerp, mData){ mNextData = this, mPreviousData = mPreviousData });
                }
            }

            return(this);
        }
        /**
         * Unserialize this instance.
         */
        protected void unserialize()
        {
            // Decodes only once; attributes are read by position, so order must stay T, P, R, S.
            if(mSerialized)
            {
                XmlDocument lParser = new XmlDocument();
                lParser.LoadXml(mSerializedData);
                foreach(XmlNode lNode in lParser.GetElementsByTagName("D"))
                {
                    mPosition = MbUtilities.StringToVector(lNode.Attributes[1].InnerText);
                    mRotation = MbUtilities.StringToQuaternion(lNode.Attributes[2].InnerText);
                }
                mSerialized = false;
            }
        }

        /**
         ** Serialize a chained record data.
         * \param pData Chained record data to serialize.
         * \return Serialized string.
         */
        public static string Serialize(MbRecordDataChain pData)
        {
            StringBuilder lBuilder = new StringBuilder();
            XmlWriter lWriter = XmlWriter.Create(lBuilder);
            lWriter.WriteStartDocument();
            lWriter.WriteStartElement("RDATA");
            MbRecordDataChain lData = pData;

            while(lData != null)
            {
                // Each node's stored XML is written raw, so lazy nodes round-trip without
                // decoding.
                lWriter.WriteRaw(lData.mSerializedData);
                lData = lData.mNextData;
            }
            lWriter.WriteEndElement();
            lWriter.WriteEndDocument();
            lWriter.Flush();
            lWriter.Close();
            return(lBuilder.ToString());
        }

        /**
         * Deserialize a serialized record data string.
         * \param pData     Serialized string.
         * \param pLength   Additional information : length of the record.
         * \return Chained record.
         */
        public static MbRecordDataChain Deserialize(string pData, ref long pLength)
        {
            XmlDocument lParser = new XmlDocument();
            // No external resolution of entities or DTDs while parsing recorded data.
            lParser.XmlResolver = null;
            lParser.LoadXml(pData);
            MbRecordDataChain lFirstData = null, lLastData = null;
            foreach(XmlNode lNode in lParser.GetElementsByTagName("D"))
            {
                MbRecordDataChain lNewRecordData = new MbRecordDataChain(lNode.OuterXml);
                // Time and data are decoded now because searching and navigation need them; pose
                // waits for unserialize.
                lNewRecordData.mTime = Convert.ToInt64(lNode.Attributes[0].InnerText);
                lNewRecordData.mData = lNode.Attributes[3].InnerText;

                if(lFirstData == null)
                {
                    lFirstData = lNewRecordData;
                }
                else
                {
                    lLastData.mNextData = lNewRecordData;
                    lNewRecordData.mPreviousData = lLastData;
                }
                lLastData = lNewRecordData;
            }

            // Length is the time of the last record; an empty input leaves pLength unchanged and
            // returns null.
            if(lLastData != null)
                pLength = lLastData.mTime;

            return(lFirstData);
        }

        /**
         * Serialize a list of chained record data.
         * \param pDatas List of record data to serialize.
         * \return Serialized string.
         */
        public static string SerializeList(List<KeyValuePair<int, MbRecordDataChain>> pDatas)
        {
            StringBuilder lBuilder = new StringBuilder();
            XmlWriter lWriter = XmlWriter.Create(lBuilder);
            lWriter.WriteStartDocument();
            lWriter.WriteStartElement("DATAS");
            foreach(KeyValuePair<int, MbRecordDataChain> lData in pDatas)
            {
                lWriter.WriteStartElement("DATA");
                lWriter.WriteAttributeString("ID", lData.Key.ToString());
                // Each chain is nested as CDATA so its own XML stays intact inside the list.
                lWriter.WriteCData(Serialize(lData.Value));
                lWriter.WriteEndElement();
            }
            lWriter.WriteEndElement();
            lWriter.WriteEndDocument();
            lWriter.Flush();
            lWriter.Close();
            return(lBuilder.ToString());
        }

        /**
         * Deserialize a serialized record data list string.
         * \param pData     Serialized string.
         * \param pLength   Additional information : length of the record.
         * \return List of chained record.
         */
        public static List<KeyValuePair<int, MbRecordDataChain>> DeserializeList(string pData, ref long pLength)
        {
            XmlReader lParser = XmlReader.Create(new StringReader(pData));
            int lId = -1;
            List<KeyValuePair<int, MbRecordDataChain>> lDatas = new List<KeyValuePair<int, MbRecordDataChain>>();
            while(lParser.Read())
            {
                switch(lParser.NodeType)
                {
                    case XmlNodeType.Element:
                    {
                        // The ID from the latest DATA element labels the CDATA that follows it.
                        if(lParser.Name == "DATA")
                            lId = Convert.ToInt32(lParser.GetAttribute("ID"));
                        break;
                    }
                    case XmlNodeType.CDATA:
                    {
                        long lTemp = 0;
                        MbRecordDataChain lNewRecordData = Deserialize(lParser.Value, ref lTemp);
                        lDatas.Add(new KeyValuePair<int, MbRecordDataChain>(lId, lNewRecordData));
                        // The overall length is the longest chain, not their sum.
                        if(lTemp > pLength)
                            pLength = lTemp;
                        break;
                    }
                }
            }
            return(lDatas);
        }
    }
}
