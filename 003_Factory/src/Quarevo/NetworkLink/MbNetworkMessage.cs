/*
 * Represents a message as an integer id plus a string-keyed bag of values that round-trips through
 * XML. Senders build a message with BuildMessage and addData: addData flattens collections into
 * numbered keys and stores enums as their names. serialize writes every entry, plus an "__ID"
 * entry, as a list of MbEntry key/value pairs. The string constructor parses that list back and
 * recovers the id from "__ID". Readers use the typed getters, getDataAsObject to rebuild flattened
 * collections, and getDataAsEnum to turn stored names back into enum values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Quarevo.Logger;
using System.Collections;

namespace Quarevo.NetworkLink
{
    public class MbNetworkMessage
    {
        /// <summary>
        /// Keys must be unique, because addData uses Dictionary.Add, which throws on a duplicate
        /// key.
        /// </summary>
        protected Dictionary<string, object> mDatas;
        protected int mId;

        /// <summary>
        /// XmlSerializer cannot write a Dictionary, so entries travel as a List of these key/value
        /// pairs.
        /// </summary>
        [XmlType("MbEntry")]
        public struct MbEntry<T, V>
        {
            public MbEntry(T pKey, V pValue) : this()
            {
                Key = pKey;
                Value = pValue;
            }

            [XmlElement("Key")]
            public T Key { get; set; }

            [XmlElement("Value")]
            public V Value { get; set; }
        }

        /// <summary>
        /// A null list yields a message carrying only the id.
        /// </summary>
        public static MbNetworkMessage BuildMessage(int pId, List<KeyValuePair<string, object>> pData)
        {
            MbNetworkMessage lMsg = new MbNetworkMessage(pId);
            if(pData != null)
            {
                for (int i = 0; i < pData.Count; ++i)
                {
                    lMsg.addData(pData[i].Key, pData[i].Value);
                }
            }
            return lMsg;
        }

        public static MbNetworkMessage BuildMessage(int pId, KeyValuePair<string, object> pData)
        {
            MbNetworkMessage lMsg = new MbNetworkMessage(pId);
            lMsg.addData(pData.Key, pData.Value);
            return lMsg;
        }

        public static MbNetworkMessage BuildMessage(int pId)
        {
            return new MbNetworkMessage(pId);
        }

        protected MbNetworkMessage(int pId)
        {
            mId = pId;
            mDatas = new Dictionary<string, object>();
        }

        protected MbNetworkMessage(int pId, KeyValuePair<string, object> pData)
        {
            mId = pId;
            mDatas = new Dictionary<string, object>();
            addData(pData.Key, pData.Value);
        }

        /// <summary>
        /// Parses the XML that serialize produces. DTDs are prohibited and no resolver is set, so
        /// no external entities are fetched. Every entry, "__ID" included, goes into mDatas; the id
        /// is then read from "__ID" and defaults to 0 if that entry is absent.
        /// </summary>
        public MbNetworkMessage(string pData)
        {
            mDatas = new Dictionary<string, object>();

            StringReader lStringReader = new StringReader(pData);
            XmlReaderSettings lReaderSettings = new XmlReaderSettings();
            lReaderSettings.DtdProcessing = DtdProcessing.Prohibit;
            lReaderSettings.XmlResolver = null;
            XmlReader lXmlReader = XmlReader.Create(lStringReader, lReaderSettings);

            XmlSerializer lXmlSerializer = new XmlSerializer(typeof(List<MbEntry<string, object>>));
            var lEntries = lXmlSerializer.Deserialize(lXmlReader) as List<MbEntry<string, object>>;
            for(int i = 0; i < lEntries.Count; ++i)
            {
                mDatas.Add(lEntries[i].Key, lEntries[i].Value);
            }

            mId = getData<int>("__ID");
        }

        public int getId()
        {
            return mId;
        }

        public void addData<T>(KeyValuePair<string, T> pData)
        {
            addData(pData.Key, pData.Value);
        }

        /// <summary>
        /// For a collection, addData("pts", new[]{4, 7}) stores "pts_DATA_LENGTH"=2, "pts_DATA_0"=4
        /// and "pts_DATA_1"=7, with no plain "pts" key. Enums are stored as their name string;
        /// other values are stored as given.
        /// </summary>
        public void addData(string pKey, object pValue)
        {
            if(pValue is ICollection)
            {
                var lCollection = pValue as ICollection;

                mDatas.Add(pKey + "_DATA_LENGTH", lCollection.Count);
                int lCounter = 0;
                foreach(var lItem in lCollection)
                {
                    mDatas.Add(pKey + "_DATA_" + lCounter, lItem);
                    ++lCounter;
                }
            }
            else if(pValue is Enum)
            {
                mDatas.Add(pKey, pValue.ToString());
            }
            else
            {
                mDatas.Add(pKey, pValue);
            }
        }

        /// <summary>
        /// Uses a direct cast. A missing key gives default(T), such as 0, false or null. A stored
        /// value of another type throws InvalidCastException; for example, a boxed int read as
        /// float throws.
        /// </summary>
        public T getData<T>(string pKey)
        {
            if (mDatas.ContainsKey(pKey))
            {
                return (T)mDatas[pKey];
            }

            return default(T);
        }

        /// <summary>
        /// Rebuilds a collection that addData flattened into a List&lt;object&gt;, recursing on
        /// each item so that nested flattened keys also come back as lists. A key without a
        /// _DATA_LENGTH entry returns its raw value, or null if the key is absent.
        /// </summary>
        public object getDataAsObject(string pKey)
        {
            if (mDatas.ContainsKey(pKey + "_DATA_LENGTH"))
            {
                List<object> lResult = new List<object>();

                int lCount = getDataAsInt(pKey + "_DATA_LENGTH");
                for (int i = 0; i < lCount; ++i)
                {
                    lResult.Add(getDataAsObject(pKey + "_DATA_" + i));
                }

                return lResult;
            }

            return getData<object>(pKey);
        }

        public bool getDataAsBool(string pKey)
        {
            return getData<bool>(pKey);
        }

        public int getDataAsInt(string pKey)
        {
            return getData<int>(pKey);
        }

        public float getDataAsFloat(string pKey)
        {
            return getData<float>(pKey);
        }

        public string getDataAsString(string pKey)
        {
            return getData<string>(pKey);
        }

        /// <summary>
        /// Enum values were stored as name strings by addData; this parses them back through
        /// MbEnumTools.
        /// </summary>
        public T getDataAsEnum<T>(string pKey)
        {
            return MbEnumTools.FromString<T>(getData<string>(pKey));
        }

        public T getDataAsEnum<T>(string pKey, T pDefault)
        {
            return MbEnumTools.FromString<T>(getData<string>(pKey), pDefault, false);
        }

        /// <summary>
        /// Appends the id as a trailing "__ID" entry after the data entries and returns the XML
        /// text, which the string constructor accepts.
        /// </summary>
        public string serialize()
        {
            List<MbEntry<string, object>> lEntries = new List<MbEntry<string, object>>(mDatas.Count);
            foreach(var lItem in mDatas)
            {
                lEntries.Add(new MbEntry<string, object>(lItem.Key, lItem.Value));
            }
            lEntries.Add(new MbEntry<string, object>("__ID", mId));
            
            XmlSerializer serializer = new XmlSerializer(lEntries.GetType());
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, lEntries);
            return writer.ToString();
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes to it alter this message.
        /// </summary>
        public Dictionary<string, object> getDataList()
        {
            return mDatas;
        }
    }
}
