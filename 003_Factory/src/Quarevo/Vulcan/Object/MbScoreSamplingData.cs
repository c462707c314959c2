/*
 * Holds one piece of sampling data, either the time array or one variable's value series, tagged
 * with a score id and, for values, the variable's UId. Explode splits an MbScoreSampling into such
 * pieces and takes the arrays out of the source as it goes, and toJson writes only the parts that
 * are set.
 */
using Quarevo.Tools;
using System;
using System.Collections.Generic;

namespace Quarevo.Vulcan.Object
{
    public class MbScoreSamplingData : MbJsonableClass
    {
		private const string TAG_SCORE_ID = "scoreId";
		private const string TAG_TIME_ARRAY = "t";
		private const string TAG_VALUES = "v";
        private const string TAG_VAR_UID = "varUId";

        public string ScoreId { get; set; }
        public MbJSONLongArray TimeArray { get; protected set; }
        public MbJSONFloatArray ValueArray { get; protected set; }
        public string VarUId { get; protected set; }

        public MbScoreSamplingData()
        {
            this.ScoreId = string.Empty;
            this.TimeArray = new MbJSONLongArray();
            this.ValueArray = new MbJSONFloatArray();
            this.VarUId = string.Empty;
        }

        /// <summary>
        /// Produces at most one time record followed by one record per variable with defined
        /// values; ScoreId is left empty in every record.
        /// </summary>
        public static List<MbScoreSamplingData> Explode(MbScoreSampling pSampling)
        {
            List<MbScoreSamplingData> lList = new List<MbScoreSamplingData>();
            if (pSampling.TimeArray.isDefined())
            {
                MbScoreSamplingData lData = new MbScoreSamplingData();
                // Popping moves the times out of the sampling and leaves it a fresh array.
                lData.TimeArray = pSampling.popTimeArray();
                lList.Add(lData);
            }

            if (pSampling.LearningVarSamplingSet.Count > 0)
            {
                foreach (MbLearningVarSampling lVar in pSampling.LearningVarSamplingSet)
                {
                    if (lVar.ValueArray.isDefined())
                    {
                        MbScoreSamplingData lData = new MbScoreSamplingData();
                        // The values are taken out of the variable sample through popValueArray.
                        lData.ValueArray = lVar.popValueArray();
                        lData.VarUId = lVar.UId;
                        lList.Add(lData);
                    }
                }
            }
            return lList;
        }
        
        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_SCORE_ID, new JSONData(ScoreId));

            if (this.TimeArray.isDefined())
            {
                pJson.Add(TAG_TIME_ARRAY, this.TimeArray);
            }

            if (this.ValueArray.isDefined())
            {
                pJson.Add(TAG_VALUES, this.ValueArray);
            }

            // The time-only record has an empty VarUId, so its JSON carries no varUId key.
            if (this.VarUId.Length > 0)
            {
                pJson.Add(TAG_VAR_UID, new JSONData(this.VarUId));
            }

            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            this.ScoreId = MbValidator.String(pJson[TAG_SCORE_ID]);
            this.TimeArray.parseJson(pJson[TAG_TIME_ARRAY]);
            this.ValueArray.parseJson(pJson[TAG_VALUES]);
            this.VarUId = MbValidator.String(pJson[TAG_VAR_UID]);
        }
    }
}
