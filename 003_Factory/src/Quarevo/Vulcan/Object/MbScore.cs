/*
 * Records the outcome of one exercise attempt: the exercise and step it belongs to, its timing,
 * its status, its weighted score and its per-variable sampling. Callers use begin to bind it to an
 * exercise variation and reset the sampling, then finished to compute the duration, score and
 * final status; Sampling is fed in between, and finished switches it off. toJson writes a narrower
 * set of fields than parseJson reads, since parseJson also reads the id, date, comment, sampling
 * and extra data. Heart-rate and cognitive-load results are serialised separately through
 * gliaResultsToJson.
 */
using Quarevo.Tools;
using System;
using UnityEngine;

namespace Quarevo.Vulcan.Object
{
    public class MbScore : MbJsonableClass
    {
        /// <summary>
        /// Set by the second constructor and copied to Sampling.IsEnabled by begin; with the
        /// parameterless constructor it stays false, so begin turns sampling off.
        /// </summary>
        private bool mScoreSamplingEnabled;

        private const string TAG_ID = "id";
        private const string TAG_CURSUS_ID = "learningPathId";
        private const string TAG_EXERCISE_ORDER = "pathExerciseOrder";
        private const string TAG_COMMENT = "comment";
        /// <summary>
        /// Learning variables go under the JSON key "sensors".
        /// </summary>
        private const string TAG_LEARNING_VARS = "sensors";
        private const string TAG_EXERCISE_STEP_ID = "stepId";
        private const string TAG_EXERCISE_ID = "exerciseId";
        private const string TAG_EXERCISE_STEP_UID = "exerciseStepUId";
        private const string TAG_DATE = "date";
        private const string TAG_DURATION = "duration";
        private const string TAG_STATUS = "status";
        private const string TAG_FAILURE_CODE = "failureCode";
        private const string TAG_SCORE = "score";
        private const string TAG_SAMPLING = "sampling";
        private const string TAG_XDATA = "xdata";
        private const string TAG_HEART_RATE = "heartRate";
        private const string TAG_COGNITIVE_LOAD = "cognitiveLoad";

        public string Id { get; set; }
        public string ExerciseId { get; set; }
        public string CursusId { get; set; }
        public string PathExerciseOrder { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Holds the learning-variable samples read by parseJson; toJson prefers it over the live
        /// sampling set whenever it is non-empty.
        /// </summary>
        public MbLearningVarSamplingSet LearningVars { get; set; }
        public string ExerciseStepId { get; set; }
        public string ExerciseStepUId { get; set; }
        public long Date { get; set; }
        public long Duration { get; set; }
        public MbScoreStatus Status { get; set; }
        public string FailureCode { get; set; }
        public float Score { get; set; }

        public MbScoreSampling Sampling { get; set; }

        public MbScoreXDataSet XDataSet { get; set; }

        /// <summary>
        /// Neither constructor sets these, so both stay null until assigned, and gliaResultsToJson
        /// needs them set.
        /// </summary>
        public MbGliaResults HeartRate { get; set; }
        public MbGliaResults CognitiveLoad { get; set; }

        public MbScore()
        {
            this.Id = string.Empty;
            this.CursusId = string.Empty;
            this.PathExerciseOrder = string.Empty;
            this.Comment = string.Empty;
            this.LearningVars = new MbLearningVarSamplingSet();
            this.ExerciseId = string.Empty;
            this.ExerciseStepUId = string.Empty;
            this.Date = 0;
            this.Duration = 0;
            this.Status = MbScoreStatus.SUCCEED;
            this.FailureCode = string.Empty;
            this.Score = 0;
            this.Sampling = new MbScoreSampling();
            this.XDataSet = new MbScoreXDataSet();
        }

        /// <summary>
        /// Uses the same defaults as the parameterless constructor, but passes pEnableSampling to
        /// the new sampling and keeps it for begin. begin re-applies it after resetting the
        /// sampling set.
        /// </summary>
        public MbScore(bool pEnableSampling)
        {
            this.Id = string.Empty;
            this.CursusId = string.Empty;
            this.PathExerciseOrder = string.Empty;
            this.Comment = string.Empty;
            this.LearningVars = new MbLearningVarSamplingSet();
            this.ExerciseStepId = string.Empty;
            this.ExerciseId = string.Empty;
            this.ExerciseStepUId = string.Empty;
            this.Date = 0;
            this.Duration = 0;
            this.Status = MbScoreStatus.SUCCEED;
            this.FailureCode = string.Empty;
            this.Score = 0;
            this.Sampling = new MbScoreSampling(pEnableSampling);
            this.mScoreSamplingEnabled = pEnableSampling;
            this.XDataSet = new MbScoreXDataSet();
        }

        /// <summary>
        /// Any status other than SUCCEED and FAILED counts as a failure, so a plain FAILED attempt,
        /// such as one downgraded by finished, returns false.
        /// </summary>
        public bool hasFailure()
        {
            if(this.Status == MbScoreStatus.SUCCEED || this.Status == MbScoreStatus.FAILED)
            {
                return false;
            }
            return true;
        }

        public void begin(MbExerciseVariation pExercise)
        {
            this.ExerciseId = pExercise.Id;
            this.ExerciseStepUId = pExercise.ExerciseStepUId;
            this.PathExerciseOrder = pExercise.Order.ToString();
            this.ExerciseStepId = pExercise.ExerciseStepId;

            // Samples from a previous attempt are dropped first, then one sample is created per
            // learning variable of the exercise, in the exercise's order.
            this.Sampling.LearningVarSamplingSet.Values.Clear();

            foreach(MbLearningVar var in pExercise.LearningVars)
            {
                this.Sampling.LearningVarSamplingSet.Values.Add(new MbLearningVarSampling(var));
            }

            // Date is the start time in UTC milliseconds; computeDuration later subtracts it from
            // the current time.
            this.Date = MbDateTime.TimestampMillisecondsUtcNow();
            this.Sampling.IsEnabled = mScoreSamplingEnabled;
        }

        /// <summary>
        /// Ends the attempt by fixing the duration, computing the score, possibly downgrading the
        /// status, and then stopping sampling.
        /// </summary>
        public void finished(MbScoreStatus pStatus, float pSuccessThreshold)
        {
            this.computeDuration();
            double lScore = 0;
            if (this.Sampling.LearningVarSamplingSet.Count > 0)
            {
                double lTotalCoef = 0;
                foreach (MbLearningVarSampling lSample in this.Sampling.LearningVarSamplingSet)
                {
                    // Samples with a negative score are left out of both sums, so they neither
                    // lower the score nor dilute the weights.
                    if (lSample.Score >= 0)
                    {
                        lScore += lSample.Coef * lSample.Score;
                        lTotalCoef += lSample.Coef;
                    }
                }
                if (lTotalCoef > 0)
                {
                    // This is a weighted mean rounded to one decimal: coefficients 2 and 1 with
                    // scores 80 and 50 give (160 + 50) / 3 = 70.0. With no counted samples, the
                    // score stays 0.
                    lScore = Math.Round(lScore / lTotalCoef, 1);
                }
            }
            this.Score = (float)lScore;

            // Only a reported success can be downgraded: with a threshold of 75, a score of 70
            // turns SUCCEED into FAILED, while any other status is kept as passed.
            if (pStatus == MbScoreStatus.SUCCEED
                && this.Score < pSuccessThreshold)
            {
                pStatus = MbScoreStatus.FAILED;
            }
            this.Status = pStatus;
            this.Sampling.IsEnabled = false;
        }

        public void computeDuration()
        {
            // A duration that is already non-zero, for example one set by the caller or parsed, is
            // kept, so calling this twice does not extend it.
            if (this.Duration == 0)
            {
                this.Duration = MbDateTime.TimestampMillisecondsUtcNow() - this.Date;
            }
        }

		/// <summary>
		/// Writes the cursus id, exercise order, learning variables, step and exercise ids,
		/// duration, status, failure code and score; the id, comment, date, sampling and extra data
		/// are not written here.
		/// </summary>
		protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_CURSUS_ID, new JSONData(this.CursusId));
            pJson.Add(TAG_EXERCISE_ORDER, new JSONData(this.PathExerciseOrder));
            // Parsed learning variables win when present; otherwise the samples gathered since
            // begin are written.
            JSONNode lSingleValue = this.LearningVars.Count == 0
                                    ? this.Sampling.LearningVarSamplingSet.toJson()
                                    : this.LearningVars.toJson();
            pJson.Add(TAG_LEARNING_VARS, lSingleValue);
            pJson.Add(TAG_EXERCISE_STEP_ID, new JSONData(this.ExerciseStepId));
            pJson.Add(TAG_EXERCISE_ID, new JSONData(this.ExerciseId));
            pJson.Add(TAG_DURATION, new JSONData(this.Duration));
            pJson.Add(TAG_STATUS, new JSONData(this.Status.ToString()));
            pJson.Add(TAG_FAILURE_CODE, new JSONData(this.FailureCode));
            pJson.Add(TAG_SCORE, new JSONData(this.Score));
            return pJson;
        }

        /// <summary>
        /// Builds a separate JSON object holding the heart-rate and cognitive-load results; both
        /// properties must be non-null, or the toJson calls throw NullReferenceException.
        /// </summary>
        public JSONClass gliaResultsToJson()
        {
			JSONClass lJsonClass = new JSONClass();
            lJsonClass.Add(TAG_HEART_RATE, this.HeartRate.toJson());
            lJsonClass.Add(TAG_COGNITIVE_LOAD, this.CognitiveLoad.toJson());
            return lJsonClass;
        }

        protected override void parseJson(JSONClass pJson)
        {
            this.Id = MbValidator.String(pJson[TAG_ID]);
            this.CursusId = MbValidator.String(pJson[TAG_CURSUS_ID]);
            this.PathExerciseOrder = MbValidator.String(pJson[TAG_EXERCISE_ORDER]);
            this.Comment = MbValidator.String(pJson[TAG_COMMENT]);
            this.LearningVars = MbJsonable.ParseNode<MbLearningVarSamplingSet>(pJson[TAG_LEARNING_VARS]);
            this.ExerciseStepId = MbValidator.String(pJson[TAG_EXERCISE_STEP_ID]);
            this.ExerciseId = MbValidator.String(pJson[TAG_EXERCISE_ID]);
            this.ExerciseStepUId = MbValidator.String(pJson[TAG_EXERCISE_STEP_UID]);
            this.Date = pJson[TAG_DATE].AsLong;
            this.Duration = pJson[TAG_DURATION].AsLong;
            // SUCCEED is the fallback passed to FromString for the status text.
            this.Status = MbEnumTools.FromString(MbValidator.String(pJson[TAG_STATUS]), MbScoreStatus.SUCCEED);
            this.FailureCode = MbValidator.String(pJson[TAG_FAILURE_CODE]);
            this.Score = pJson[TAG_SCORE].AsFloat;
            // The sampling and extra-data objects built by the constructor are replaced by the
            // parsed ones.
            this.Sampling = MbJsonable.ParseNode<MbScoreSampling>(pJson[TAG_SAMPLING]);
            this.XDataSet = MbJsonable.ParseNode<MbScoreXDataSet>(pJson[TAG_XDATA]);
        }
    }
}
