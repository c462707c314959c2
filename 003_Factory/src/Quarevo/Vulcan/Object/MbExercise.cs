/*
 * Models one training exercise that is read from and written to JSON. It holds identity,
 * difficulty, duration limit, success threshold, progress status, sensor and variable sets,
 * ordered steps, past tries and domain. parseJson fills every field and then ties each step to the
 * exercise: step sensors are swapped for the exercise's own entries with the same UId, and every
 * step takes the exercise's MaxDuration. toJson writes the same keys back, leaving out steps and
 * tries when they are empty. hasVariationTry and getVariationTries gather tries from the exercise
 * and its steps, and subclasses may override both.
 */
using System;
using System.Collections.Generic;

using Quarevo.Logger;
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbExercise : MbJsonableClass
    {
        /// <summary>
        /// Several keys differ from the property they fill: UId uses "tag", Level uses
        /// "difficulty", LearningVars "sensors", SimulationVars "variables", Steps "levels", Scores
        /// "tries" and Order "pathExerciseOrder".
        /// </summary>
        protected const string TAG_ID = "id";
        protected const string TAG_UID = "tag";
        protected const string TAG_LEVEL = "difficulty";
        protected const string TAG_LEARNING_VARS = "sensors";
        protected const string TAG_SIMULATION_VARS = "variables";
        protected const string TAG_STEPS = "levels";
        protected const string TAG_MODULE = "moduleName";
        protected const string TAG_EXERCISE_ORDER = "pathExerciseOrder";
        protected const string TAG_TYPE = "type";
        protected const string TAG_NAME = "name";
        protected const string TAG_MAX_DURATION = "maxDuration";
        protected const string TAG_SUCCESS_THRESHOLD = "successThreshold";
        protected const string TAG_STATUS = "status";
        protected const string TAG_TRIES = "tries";
        protected const string TAG_DOMAIN = "domain";

        public string Id { get; protected set; }

        public string UId { get; protected set; }

        public string Name { get; protected set; }

        public MbExerciseLevel Level { get; protected set; }

        public long MaxDuration { get; protected set; }

        public float SuccessThreshold { get; protected set; }

        public MbProgressionStatus Status { get; protected set; }

        public MbLearningVarSet LearningVars { get; protected set; }

        public MbSimulationVarSet SimulationVars { get; protected set; }

        public MbExerciseStepSet Steps { get; protected set; }

        public MbScoreSet Scores { get; protected set; }

        public MbDomain Domain { get; protected set; }

        public string Type { get; protected set; }

        public long Order { get; protected set; }

        /// <summary>
        /// Kept as the raw JSON object read under "moduleName" and written back as it is; nothing
        /// here reads inside it.
        /// </summary>
        public JSONClass Module { get; protected set; }

        public MbExercise()
        {
            Id = string.Empty;
            UId = string.Empty;
            Name = string.Empty;
            Level = MbExerciseLevel.BEGINNER;
            MaxDuration = 0;
            SuccessThreshold = 90;
            Status = MbProgressionStatus.TODO;
            LearningVars = new MbLearningVarSet();
            SimulationVars = new MbSimulationVarSet();
            Steps = new MbExerciseStepSet();
            Scores = new MbScoreSet();
            Domain = new MbDomain();
            Type = string.Empty;
            Order = -1;
        }

        /// <summary>
        /// Any Type other than the exact text DEFAULT counts as custom, including the empty
        /// default. The compare is case-sensitive, so "default" is custom too.
        /// </summary>
        public bool isCustom()
        {
            return (Type != "DEFAULT");
        }

        public bool isSupported(MbSimulator pSimulator)
        {
            return pSimulator.isExerciseUIdSupported(UId);
        }

        /// <summary>
        /// Matches on domain UId alone, so two domains whose UIds are both empty match.
        /// </summary>
        public bool isSupported(MbDomain pDomain)
        {
            return (pDomain.UId == Domain.UId);
        }

        /// <summary>
        /// True exactly when getVariationTries would return a non-empty set: the exercise has tries
        /// of its own, or at least one step does.
        /// </summary>
        public virtual bool hasVariationTry()
        {
            if (Scores.isDefined())
            {
                return true;
            }
            if (Steps.isDefined())
            {
                foreach (MbExerciseStep step in Steps)
                {
                    if (step.hasTry())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a new set and leaves Scores unchanged. It takes the exercise's tries first, then
        /// each step's tries in step order, and then sorts the whole set.
        /// </summary>
        public virtual MbScoreSet getVariationTries()
        {
            MbScoreSet scores = new MbScoreSet();
            if (Scores.isDefined())
            {
                scores.Values.AddRange(Scores.Values);
            }
            if (Steps.isDefined())
            {
                foreach (MbExerciseStep step in Steps)
                {
                    if (step.hasTry())
                    {
                        scores.Values.AddRange(step.Scores.Values);
                    }
                }
            }
            // Sorts newest first, so tries dated 1, 3, 2 come out as 3, 2, 1. List.Sort is not
            // stable, so tries with equal dates may end up in any order.
            scores.Values.Sort((x, y) => 
            {
                if (x.Date < y.Date)
                {
                    return 1;
                }
                if (x.Date > y.Date)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            });
            return scores;
        }

        /// <summary>
        /// Linear search that returns the first step whose UId equals pStepUId, or null;
        /// MbExerciseVariation.Create calls it on a parsed copy.
        /// </summary>
        protected MbExerciseStep getStepByUId(string pStepUId)
        {
            foreach (MbExerciseStep step in Steps)
            {
                if (step.UId == pStepUId)
                {
                    return step;
                }
            }
            return null;
        }

        /// <summary>
        /// Level and Status are written as their enum names and Order as text; parseJson reads them
        /// back by name and with AsLong.
        /// </summary>
        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_ID, new JSONData(Id));
            pJson.Add(TAG_UID, new JSONData(UId));
            pJson.Add(TAG_NAME, new JSONData(Name));
            pJson.Add(TAG_LEVEL, new JSONData(Level.ToString()));
            pJson.Add(TAG_MAX_DURATION, new JSONData(MaxDuration));
            pJson.Add(TAG_SUCCESS_THRESHOLD, new JSONData(SuccessThreshold));
            pJson.Add(TAG_STATUS, new JSONData(Status.ToString()));
            pJson.Add(TAG_LEARNING_VARS, LearningVars.toJson());
            pJson.Add(TAG_SIMULATION_VARS, SimulationVars.toJson());
            // Steps and Scores are written only when they hold entries, so an exercise with none
            // has no "levels" or "tries" key.
            if (Steps.isDefined())
            {
                pJson.Add(TAG_STEPS, Steps.toJson());
            }
            if (Scores.isDefined())
            {
                pJson.Add(TAG_TRIES, Scores.toJson());
            }
            pJson.Add(TAG_DOMAIN, Domain.toJson());
            pJson.Add(TAG_TYPE, new JSONData(Type));
            pJson.Add(TAG_EXERCISE_ORDER, new JSONData(Order.ToString()));
            pJson.Add(TAG_MODULE, Module );
            return pJson;
        }

        /// <summary>
        /// LearningVars must be parsed before Steps, because the loop below resolves step sensors
        /// against it.
        /// </summary>
        protected override void parseJson(JSONClass pJson)
        {
            Id = MbValidator.String(pJson[TAG_ID]);
            UId = MbValidator.String(pJson[TAG_UID]);
            Name = MbValidator.String(pJson[TAG_NAME]);
            Level = MbEnumTools.FromString<MbExerciseLevel>(MbValidator.String(pJson[TAG_LEVEL]), MbExerciseLevel.BEGINNER, false);
            MaxDuration = pJson[TAG_MAX_DURATION].AsLong;
            SuccessThreshold = pJson[TAG_SUCCESS_THRESHOLD].AsFloat;
            Status = MbEnumTools.FromString<MbProgressionStatus>(MbValidator.String(pJson[TAG_STATUS]), MbProgressionStatus.TODO, true);
            LearningVars = ParseNode<MbLearningVarSet>(pJson[TAG_LEARNING_VARS]);
            SimulationVars = ParseNode<MbSimulationVarSet>(pJson[TAG_SIMULATION_VARS]);
            Steps = ParseNode<MbExerciseStepSet>(pJson[TAG_STEPS]);
            // Steps may overwritte Learning Vars
            for (int vStepCount = 0; vStepCount < Steps.Count; vStepCount++)
            {
                // Each step sensor is replaced by the first exercise sensor with the same UId, so
                // the step and the exercise then share that object. A sensor with no match stays
                // as parsed and is logged.
                for (int vSensorCount = 0; vSensorCount < Steps[vStepCount].LearningVars.Count; vSensorCount++)
                {
                    MbLearningVar sensor = Steps[vStepCount].LearningVars[vSensorCount];
                    var found = LearningVars.Values.Find(p => p.UId.Equals(sensor.UId));
                    if (found != null)
                    {
                        Steps[vStepCount].LearningVars[vSensorCount] = found;
                    }
                    else
                    {
                        MbLogger.LogError(string.Format("No sensor match the given step sensor \"{0}\"", sensor.UId));
                    }
                }
                // Any step maxDuration from the JSON is discarded. For example, an exercise at 600
                // with a step at 300 leaves the step at 600.
                Steps[vStepCount].MaxDuration = MaxDuration;
            }
            Scores = ParseNode<MbScoreSet>(pJson[TAG_TRIES]);
            Domain = ParseNode<MbDomain>(pJson[TAG_DOMAIN]);
            Type = MbValidator.String(pJson[TAG_TYPE]);
            Order = pJson[TAG_EXERCISE_ORDER].AsLong;

            // AsObject keeps the node itself rather than parsing it into a model type.
            Module = pJson[TAG_MODULE].AsObject;
        }
    }
}
