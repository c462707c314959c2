/*
 * Records the values sampled for one sensor during a try, together with a score and a weight, and
 * writes only the UId and score to JSON. Values go in through addValue unless IsLocked is set.
 * popValueArray hands over the collected array and starts a new empty one. The set class at the
 * end looks samplings up by UId.
 */
using System;

using Quarevo.Tools;
using UnityEngine;

namespace Quarevo.Vulcan.Object
{
    /// <summary>
    /// Analyzed Sensor, can be used to serialize an Array into a Json 
    /// Warning : by calling the "popValueArray" method the sampled values are cleared
    /// </summary>
    public class MbLearningVarSampling : MbJsonableClass
    {
        private const string TAG_UID = "tag";
        private const string TAG_SCORE = "result";

        public string UId { get; protected set; }

        public MbJSONFloatArray ValueArray { get; protected set; }

        public float Score { get; set; }

        /// <summary>
        /// Taken from the sensor or from another sampling, but not written to or read from JSON, so
        /// it is 1 after parsing.
        /// </summary>
        public float Coef { get; protected set; }

        public bool IsLocked { get; set; }
        
        public MbLearningVarSampling() 
        {
            UId = string.Empty;
            ValueArray = new MbJSONFloatArray();
            Score = 0;
            Coef = 1;
            IsLocked = false;
        }

        public MbLearningVarSampling(MbLearningVar pLearningVar)
        {
            UId = pLearningVar.UId;
            ValueArray = new MbJSONFloatArray();
            Score = 0;
            Coef = pLearningVar.Coef;
            IsLocked = false;
        }

        /// <summary>
        /// Copies UId, Score and Coef but starts with no values and unlocked, whatever the source
        /// held.
        /// </summary>
        public MbLearningVarSampling(MbLearningVarSampling pLearningVarSampling)
        {
            UId = pLearningVarSampling.UId;
            ValueArray = new MbJSONFloatArray();
            Score =  pLearningVarSampling.Score;
            Coef = pLearningVarSampling.Coef;
            IsLocked = false;
        }

        /// <summary>
        /// While locked, the value is dropped and false is returned.
        /// </summary>
        public bool addValue(float pValue)
        {
            if(IsLocked)
            {
                return false;
            }

            ValueArray.add(pValue);
            return true;
        }

        public int Count
        {
            get
            {
                return ValueArray.Count;
            }
            // Sets the array's count directly without touching its text.
            set
            {
                ValueArray.setCount(value); 
            }
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_UID, new JSONData(UId));
            // A negative score is written as the text null instead of a number: -1 gives "null",
            // while 0 and above are written as numbers.
            if (this.Score >= 0)
                pJson.Add(TAG_SCORE, new JSONData(Score));
            else
                pJson.Add(TAG_SCORE, new JSONData("null"));
            return pJson;
        }

        /// <summary>
        /// Only UId and Score are read; the values and Coef keep their constructor defaults.
        /// </summary>
        protected override void parseJson(JSONClass pJson)
        {
            UId = MbValidator.String(pJson[TAG_UID]);
            Score = pJson[TAG_SCORE].AsFloat;
        }

        public MbJSONFloatArray popValueArray()
        {
            MbJSONFloatArray lPoppedValues = ValueArray;
            ValueArray = new MbJSONFloatArray();
            return lPoppedValues;
        }
    }
    
    public class MbLearningVarSamplingSet : MbJsonableArray<MbLearningVarSampling>
    {
        public MbLearningVarSamplingSet()
        {
        }

        /// <summary>
        /// Returns the first sampling with that UId, or null.
        /// </summary>
        public MbLearningVarSampling getByUId(string pUId)
        {
            return this.Values.Find(x => x.UId == pUId);
        }
    }
}
