/*
 * Models one step of an exercise: identity, sensors, duration limit, status, tries, name, enabled
 * flag and column order. parseJson fills all of these from a JSON object. MbExercise.parseJson
 * parses a list of steps, then rebinds each step's sensors and sets its MaxDuration, which is why
 * that setter is public.
 */
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbExerciseStep : MbJsonableClass
    {
        protected const string TAG_ID = "id";
        protected const string TAG_UID = "tag";
        protected const string TAG_LEARNING_VARS = "sensors";
        protected const string TAG_MAX_DURATION = "maxDuration";
        protected const string TAG_STATUS = "status";
        protected const string TAG_TRIES = "tries";
        protected const string TAG_NAME = "name";
        protected const string TAG_ENABLED = "enabled";
        protected const string TAG_ORDER_COL = "orderCol";

        public string Id { get; protected set; }

        public string UId { get; protected set; }

        public MbLearningVarSet LearningVars { get; protected set; }

        public long MaxDuration { get; set; }

        public MbProgressionStatus Status { get; protected set; }

        public MbScoreSet Scores { get; protected set; }

        public string Name { get; protected set; }

        public bool Enabled { get; protected set; }

        public long OrderCol { get; protected set; }

        public MbExerciseStep()
        {
            Id = string.Empty;
            UId = string.Empty;
            LearningVars = new MbLearningVarSet();
            MaxDuration = 0;
            Status = MbProgressionStatus.TODO;
            Scores = new MbScoreSet();
            Name = string.Empty;
            Enabled = false;
            OrderCol = -1;
        }

        /// <summary>
        /// A step has tries when its Scores set holds at least one entry; MbExercise uses this to
        /// decide whether to gather the step's scores.
        /// </summary>
        public bool hasTry()
        {
            return Scores.isDefined();
        }

        /// <summary>
        /// Writes only the id, tag, sensors, maxDuration and status keys, with the status written
        /// as its enum name.
        /// </summary>
        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_ID, Id);
            pJson.Add(TAG_UID, UId);
            pJson.Add(TAG_LEARNING_VARS, LearningVars.toJson());
            pJson.Add(TAG_MAX_DURATION, new JSONData(MaxDuration));
            pJson.Add(TAG_STATUS, new JSONData(Status.ToString()));
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            Id = MbValidator.String(pJson[TAG_ID]);
            UId = MbValidator.String(pJson[TAG_UID]);
            LearningVars = ParseNode<MbLearningVarSet>(pJson[TAG_LEARNING_VARS]);
            MaxDuration = pJson[TAG_MAX_DURATION].AsLong;
            Status = MbEnumTools.FromString<MbProgressionStatus>(MbValidator.String(pJson[TAG_STATUS]), MbProgressionStatus.TODO, true);
            Scores = ParseNode<MbScoreSet>(pJson[TAG_TRIES]);
            Name = MbValidator.String(pJson[TAG_NAME]);
            Enabled = pJson[TAG_ENABLED].AsBool;
            OrderCol = pJson[TAG_ORDER_COL].AsLong;
        }
    }
}
