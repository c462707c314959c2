/*
 * Collects time-stamped samples for a score: a time array plus one value series per learning
 * variable, with JSON conversion. addTime decides on each call whether a new time is recorded and
 * sets each variable sample's IsLocked flag to match. popTimeArray, Range and GetMinCount let
 * callers drain the recorded times, cut a window from the data, or find how many entries every
 * series has.
 */
using Quarevo.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quarevo.Vulcan.Object
{
    public class MbScoreSampling : MbJsonableClass
    {
        /// <summary>
        /// The number of calls to skip between recorded times; at 0, every enabled call to addTime
        /// records.
        /// </summary>
        public static int C_VALUES_QUANTITY_TO_SKIP = 0;

        const string TAG_TIME_ARRAY = "t";
        const string TAG_LEARNING_VAR_SAMPLING_ARRAY = "learningVars";
        /// <summary>
        /// Counts the calls skipped since the last recorded time; it starts equal to the skip
        /// count, so the first enabled call records.
        /// </summary>
        protected int mUpdateCount;

        public MbJSONLongArray TimeArray { get; protected set; }
        public MbLearningVarSamplingSet LearningVarSamplingSet { get; protected set; }
        public bool IsEnabled { get; set; }

        public MbScoreSampling()
        {
            this.TimeArray = new MbJSONLongArray();
            this.LearningVarSamplingSet = new MbLearningVarSamplingSet();
            this.IsEnabled = true;
            this.mUpdateCount = C_VALUES_QUANTITY_TO_SKIP;
        }

        public MbScoreSampling(bool pEnableSampling)
        {
            this.TimeArray = new MbJSONLongArray();
            this.LearningVarSamplingSet = new MbLearningVarSamplingSet();
            this.IsEnabled = pEnableSampling;
            this.mUpdateCount = C_VALUES_QUANTITY_TO_SKIP;
        }

        /// <summary>
        /// With a skip count of 2, calls 1, 4, 7 and so on record a time and unlock the samples,
        /// while the calls in between lock them; the method returns true only when a time was
        /// added.
        /// </summary>
        public bool addTime(long pValue)
        {
            if (this.IsEnabled)
            {
                bool lTimeAdded = false;

                if (mUpdateCount == C_VALUES_QUANTITY_TO_SKIP)
                {
                    mUpdateCount = 0;
                    foreach (MbLearningVarSampling lSample in this.LearningVarSamplingSet)
                    {
                        lSample.IsLocked = false;
                    }

                    this.TimeArray.add(pValue);
                    lTimeAdded = true;
                }
                else
                {
                    foreach (MbLearningVarSampling lSample in this.LearningVarSamplingSet)
                    {
                        lSample.IsLocked = true;
                    }
                    mUpdateCount++;
                }
                return lTimeAdded;
            }
            else
            {
                // When sampling is disabled, nothing is recorded and every sample is locked.
                foreach (MbLearningVarSampling lSample in this.LearningVarSamplingSet)
                {
                    lSample.IsLocked = true;
                }
                return false;
            }
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            // The time array is written only when defined, while the variable samples are always
            // written.
            if (this.TimeArray.isDefined())
            {
                pJson.Add(TAG_TIME_ARRAY, this.TimeArray);
            }
            pJson.Add(TAG_LEARNING_VAR_SAMPLING_ARRAY, this.LearningVarSamplingSet.toJson());
            return pJson;

        }

        protected override void parseJson(JSONClass pJson)
        {
            this.TimeArray.parseJson(pJson[TAG_TIME_ARRAY]);
            this.LearningVarSamplingSet = MbJsonable.ParseNode<MbLearningVarSamplingSet>(pJson[TAG_LEARNING_VAR_SAMPLING_ARRAY]);
        }

        /// <summary>
        /// Hands over the recorded times and starts a new array, so the caller owns the returned
        /// one and later addTime calls do not touch it.
        /// </summary>
        public MbJSONLongArray popTimeArray()
        {
            MbJSONLongArray lPopedValues = this.TimeArray;
            this.TimeArray = new MbJSONLongArray();
            return lPopedValues;
        }

        /// <summary>
        /// Copies the pSize entries starting at pFirst; for example, pFirst 10 and pSize 5 takes
        /// entries 10 to 14. List.GetRange throws ArgumentException if the window runs past a
        /// copied array, variables without defined values are left out, and the result is enabled
        /// because it uses the parameterless constructor.
        /// </summary>
        public MbScoreSampling Range(int pFirst, int pSize)
        {
            MbScoreSampling lSampling = new MbScoreSampling();
            if (this.TimeArray.isDefined())
            {
                List<string> lExtract = new List<string>(this.TimeArray.ToArray()).GetRange(pFirst, pSize);
                // The extracted entries are joined back into comma-separated text for the new
                // array, and its count is set explicitly.
                lSampling.TimeArray.setData(String.Join(", ", lExtract.ToArray()));
                lSampling.TimeArray.setCount(pSize);
            }

            foreach (MbLearningVarSampling lValue in this.LearningVarSamplingSet)
            {
                if (lValue.ValueArray.isDefined())
                {
                    MbLearningVarSampling lVarSampling = new MbLearningVarSampling(lValue);
                    List<string> lExtract = new List<string>(lValue.ValueArray.ToArray()).GetRange(pFirst, pSize);
                    lVarSampling.ValueArray.setData(String.Join(", ", lExtract.ToArray()));
                    lVarSampling.Count = pSize;
                    lSampling.LearningVarSamplingSet.Values.Add(lVarSampling);
                }
            }
            return lSampling;
        }

        /// <summary>
        /// Returns the smallest length over the time array and every value array; for example, 10
        /// times with series of 9 and 10 values gives 9.
        /// </summary>
        public int GetMinCount()
        {
            int lMinCount = this.TimeArray.ToArray().Length;
            foreach (MbLearningVarSampling lVar in this.LearningVarSamplingSet)
            {
                int lCount = lVar.ValueArray.ToArray().Length;
                if (lCount < lMinCount)
                {
                    lMinCount = lCount;
                }
            }
            return lMinCount;
        }

    }
}
