/*
 * Turns an exercise into standalone variations, one per step, each with no steps of its own. A
 * variation's sensors, duration, status and tries come from its step. Create copies the exercise
 * by writing it to a JSON string and parsing that back as this subclass, so the variation holds
 * new objects; it then records which step it came from. CreateAll calls Create once per step.
 * toJson and parseJson extend the exercise format with the step UId and id.
 */
using System;
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbExerciseVariation : MbExercise
    {
        private const string TAG_EXERCISE_STEP_UID = "exerciseStepUId";
        
        private const string TAG_EXERCISE_STEP_ID = "stepId";

        public string ExerciseStepUId { get; protected set; }
        
        public string ExerciseStepId { get; protected set; }


        public MbExerciseVariation()
        {
        }

        /// <summary>
        /// When no step has pStepUId, for instance the empty default on an exercise without steps,
        /// the exercise-level values stay and only ExerciseStepUId is set.
        /// </summary>
        public static MbExerciseVariation Create(MbExercise pExercise, string pStepUId = "")
        {
            string vJsonString = pExercise.toJsonString();
            MbExerciseVariation variation = ParseString<MbExerciseVariation>(vJsonString);
            MbExerciseStep step = variation.getStepByUId(pStepUId);
            if (step != null)
            {
                variation.LearningVars = step.LearningVars;
                variation.MaxDuration = step.MaxDuration;
                variation.Status = step.Status;
                variation.Scores = step.Scores;
            }
            variation.Steps = new MbExerciseStepSet();
            variation.ExerciseStepUId = pStepUId;
            if (pExercise.Steps.Count != 0)
            {
                // Find returns null when no step has pStepUId; the step id is then left unset.
                MbExerciseStep sourceStep = pExercise.Steps.Values.Find(s => s.UId == pStepUId);
                if (sourceStep != null)
                {
                    variation.ExerciseStepId = sourceStep.Id;
                }
            }
            return variation;
        }

        /// <summary>
        /// Three steps give three variations in step order. An exercise with no steps gives one
        /// variation built with an empty step UId.
        /// </summary>
        public static MbExerciseVariationSet CreateAll(MbExercise pExercise)
        {
            MbExerciseVariationSet variationSet = new MbExerciseVariationSet();
            if (pExercise.Steps.isDefined())
            {
                foreach (MbExerciseStep step in pExercise.Steps)
                {
                    variationSet.Values.Add(Create(pExercise, step.UId));
                }
            }
            else
            {
                variationSet.Values.Add(Create(pExercise, string.Empty));
            }
            return variationSet;
        }

        /// <summary>
        /// The base call fills pJson and returns it, so the two step keys are added to the same
        /// object.
        /// </summary>
        protected override JSONClass toJson(JSONClass pJson)
        {
            JSONClass vJson = base.toJson(pJson);
            pJson.Add(TAG_EXERCISE_STEP_UID, new JSONData(ExerciseStepUId));
            pJson.Add(TAG_EXERCISE_STEP_ID, new JSONData(ExerciseStepId));
            return vJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            base.parseJson(pJson);
            ExerciseStepUId = MbValidator.String(pJson[TAG_EXERCISE_STEP_UID]);
            ExerciseStepId = MbValidator.String(pJson[TAG_EXERCISE_STEP_ID]);
        }
    }
}
