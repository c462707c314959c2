using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;

using System.Collections.Generic;

namespace Factory.Com
{
    /// <summary>
    /// Base class into converting object to/from Json representation
    /// </summary>
    public abstract class WFJsonableObject
    {
        /// <summary>
        ///  Obligatory adding json serialization type
        /// </summary>
        private const string TAG_TYPE = "t";

        /// <summary>
        /// Object implemented functions definition
        /// </summary>
        protected abstract void objectToJson(JSONClass pJson);
        protected abstract void objectFromJson(JSONClass pJson);
        protected abstract string getType();

        /// <summary>
        /// Constructor
        /// </summary>
        public WFJsonableObject()
        {

        }

        /// <summary>
        /// Is object id valid, equals or greatest that 1
        /// </summary>
        /// <returns></returns>
        public bool IsIdValid()
        {
            // Ids of 0 or below are invalid. The default getId returns 0, so an object without an
            // override is never valid.
            return (getId() > 0) ? true : false;
        }

        /// <summary>
        /// Simple id accessor
        /// </summary>
        /// <returns></returns>
        public virtual int getId()
        {
            return 0;
        }

        /// <summary>
        /// Is object an error ? (error.errno != 0)
        /// </summary>
        /// <returns></returns>
        public bool hasError()
        {
            // True for any non-zero errno, including the -1 default of WFErrorObject.
            return (getErrno() == 0) ? false : true;
        }

        /// <summary>
        /// Is object of type Error ?
        /// </summary>
        /// <returns></returns>
        public virtual bool isErrorObject()
        {
            return false;
        }

        /// <summary>
        /// 0 if "ok" else returns the value of errno
        /// </summary>
        /// <returns></returns>
        public virtual int getErrno()
        {
            return 0;
        }

        /// <summary>
        /// Return the expanded error string
        /// </summary>
        /// <returns>The errstr.</returns>
        public virtual string getErrstr()
        {
            return string.Empty;
        }

        /// <summary>
        /// To Json representation
        /// </summary>
        /// <returns></returns>
        public JSONClass toJson()
        {
            JSONClass tJson = new JSONClass();

            // Filling type information
            tJson.Add(TAG_TYPE, new JSONData(getType()));
            // The type tag "t" is written before the subclass fields, so subclasses must not use
            // the key "t".
            objectToJson(tJson);

            return tJson;
        }

        /// <summary>
        /// To Json array representation
        /// </summary>
        /// <returns>The Json array</returns>
        public static JSONArray toJsonArray<_T>(List<_T> pSet) where _T : WFJsonableObject
        {
            JSONArray tJson = new JSONArray();

            foreach (_T tJsonableObject in pSet)
            {
                tJson.Add(tJsonableObject.toJson());
            }

            return tJson;
        }

        /// <summary>
        /// Makes an object from a Json representation.
        /// If one error occurs, returns null as a result
        /// </summary>
        /// <returns></returns>
        public static WFJsonableObject fromJson(JSONClass pJson)
        {
            // Compared as object so the check uses reference equality rather than any overloaded
            // JSONNode operator.
            if ((object)pJson == null)
            {
                return null;
            }

            // Retrieving object type
            string tObjectType = pJson[TAG_TYPE];
            // A missing or empty type returns null without logging.
            if ((tObjectType == null) || (tObjectType == string.Empty))
            {
                // No type
                return null;
            }

            // Object creation
            WFJsonableObject tObject = WFJsonableObjectFactory.Create(tObjectType);
            if (tObject != null)
            {
                // Filling object
                try
                {
                    // If the subclass parser throws, the partly filled object is discarded and
                    // null is returned.
                    tObject.objectFromJson(pJson);
                }
                catch (System.Exception e)
                {
                    MbLogger.LogError("WFJsonableObject.fromJson : exception '" + e + "'");
                    tObject = null;
                }
            }

            return tObject;
        }

        /// <summary>
        /// Safe conversion
        /// </summary>
        /// <returns></returns>
        public static _T fromJsonSafe<_T>(JSONClass pJson) where _T : WFJsonableObject
        {
            // A parsed object of another type also yields null, exactly like a parse failure.
            return fromJson(pJson) as _T;
        }

        /// <summary>
        /// Converts a JSON array to a sequence of object
        /// </summary>
        /// <typeparam name="_T"></typeparam>
        /// <param name="pArray"></param>
        /// <param name="pSet"></param>
        public static void fromJsonArray<_T>(JSONArray pArray, List<_T> pSet) where _T : WFJsonableObject
        {
            // The list is cleared first. Entries that fail to parse or have another type are
            // dropped silently, so the result can be shorter than the array.
            pSet.Clear();

            // foreach casts each element to JSONClass, so a non-object element throws
            // InvalidCastException.
            foreach (JSONClass tJsonObject in pArray)
            {
                _T tObject = fromJsonSafe<_T>(tJsonObject);
                if (tObject != null)
                {
                    pSet.Add(tObject);
                }
            }
        }

        /// <summary>
        /// Json string representation
        /// </summary>
        /// <returns></returns>
        public string toString()
        {
            return toJson().ToString();
        }

        /// <summary>
        /// Clean Json string representation
        /// </summary>
        /// <returns></returns>
        public string toNiceString()
        {
            return toJson().ToString(string.Empty);
        }

        /// <summary>
        /// Makes an object from a string representation.
        /// If no object can be created because of parsing error or json content error, returns WFErrorObject.
        /// </summary>
        /// <returns></returns>
        public static WFJsonableObject fromString(string pJsonString)
        {
            // Never returns null. Any failure falls back to a default error object, which callers
            // can detect through hasError or isErrorObject.
            WFJsonableObject tObject = null;
            try
            {
                // The cast throws when the root is not an object; the catch below handles it.
                tObject = fromJson((JSONClass)JSON.Parse(pJsonString));
                if (tObject == null)
                {
                    MbLogger.LogError("WFJsonableObject.fromString : fail to parse string '" + pJsonString + "'");
                }
            }
            catch (System.Exception e)
            {
                MbLogger.LogError("WFJsonableObject.fromString : exception '" + e + "'");
                tObject = null;
            }

            if (tObject == null)
            {
                tObject = WFErrorObject.createDefault();
            }
            return tObject;
        }
    }

}
