using Quarevo.Tools;
namespace Quarevo.Vulcan.Object
{
    /// <summary>
    /// Class that defines an exercise of a cursus
    /// </summary>
    public class MbCursus : MbJsonableClass
    {
        /// <summary>
        /// The unique identifier
        /// </summary>
        public string Id
        {
            get;
            protected set;
        }

        /// <summary>
        /// The cursus progression (in percentage)
        /// </summary>
        public float Progress
        {
            get;
            protected set;
        }

        /// <summary>
        /// TRUE if the cursus exercises must be ordered
        /// </summary>
        public bool Ordered
        {
            get;
            protected set;
        }

        /// <summary>
        /// The set of exercises that define the categories of the simulator
        /// </summary>
        public MbExerciseSet Exercises
        {
            get;
            protected set;
        }

        /// <summary>
        /// The computed cursus results based on exercises
        /// </summary>
        public MbCursusResults Results { get; protected set; }

        /// <summary>
        /// The computed list of domains when exercies is filtered
        /// </summary>
        public MbDomainSet Domains { get; protected set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public MbCursus()
        {
            // Defaults give an unordered, empty cursus with zero progress, which is what local
            // users receive.
            Ordered = false;
            Exercises = new MbExerciseSet();
            Results = new MbCursusResults();
            Domains = new MbDomainSet();
            Progress = 0.0f;
        }

        /// <summary>
        /// Get the progression result of the cursus
        /// </summary>
        /// <returns>Value in [0:1.0] range</returns>
        public double getProgressionPercent()
        {
            return Progress;
        }

        /// <summary>
        /// Filter the exercises regarding the capability of the simulator to
        /// support them
        /// </summary>
        /// <param name="pSimulator"></param>
        public virtual void filterExercisesBySimulatorId(MbSimulator pSimulator)
        {
            // Builds a new set rather than removing in place, so a copy made by Copy does not
            // share the filtered list with the original.
            MbExerciseSet lExercises = new MbExerciseSet();
            foreach (MbExercise lExercise in Exercises)
            {
                if (lExercise.isSupported(pSimulator))
                {
                    lExercises.Values.Add(lExercise);
                }
            }
            Exercises = lExercises;
            // Domains are rebuilt after every filter, so parsed domains are replaced by those of
            // the kept exercises.
            rebuildDomains();
        }

        /// <summary>
        /// Filter the exercises regarding the fact that exercises have to be retried
        /// </summary>
        protected virtual void filterExercisesByTries()
        {
            MbExerciseSet lExercises = new MbExerciseSet();
            foreach (MbExercise lExercise in Exercises)
            {
                if (lExercise.hasVariationTry())
                {
                    lExercises.Values.Add(lExercise);
                }
            }
            Exercises = lExercises;
            rebuildDomains();
        }

        /// <summary>
        /// Copy the exercise filtered by simulator uid
        /// </summary>
        /// <param name="pCursus">To copy</param>
        /// <param name="pSimulator">The simulator uid</param>
        /// <returns>A copy</returns>
        public static MbCursus CopyBySimulatorId(MbCursus pCursus, MbSimulator pSimulator)
        {
            MbCursus lCursus = Copy<MbCursus>(pCursus);
            lCursus.filterExercisesBySimulatorId(pSimulator);
            return lCursus;
        }

        /// <summary>
        /// Copy the exercise filtered by retries
        /// </summary>
        /// <param name="pCursus">To copy</param>
        /// <returns>A copy</returns>
        public static MbCursus CopyByTries(MbCursus pCursus)
        {
            MbCursus lCursus = Copy<MbCursus>(pCursus);
            lCursus.filterExercisesByTries();
            return lCursus;
        }

        /// <summary>
        /// Rebuild domains from exercises
        /// </summary>
        protected virtual void rebuildDomains()
        {
            MbDomainSet lDomains = new MbDomainSet();
            foreach(MbExercise lExercise in Exercises)
            {
                MbDomain lDomain = lExercise.Domain;
                // Domains are kept once per UId in first-seen order; an exercise with a null
                // Domain throws here.
                if (lDomains.Values.Find(x => x.UId == lDomain.UId) == null)
                {
                    lDomains.Values.Add(lDomain);
                }
            }
            Domains = lDomains;
        }

        /// <summary>
        /// Json element names
        /// </summary>
        protected static readonly string TAG_ID = "id";
        protected static readonly string TAG_PATHTYPE = "pathType";
        protected static readonly string TAG_TAG = "tag";
        protected static readonly string TAG_NAME = "name";
        protected static readonly string TAG_DIFFICULTY = "difficulty";
        protected static readonly string TAG_TYPE = "type";
        protected static readonly string TAG_STATUS = "status";
        protected static readonly string TAG_PROGRESS = "progress";

        protected static readonly string TAG_ORDERED = "ordered";
        protected static readonly string TAG_EXERCISES = "exercises";
        protected static readonly string TAG_RESULTS = "results";
        protected static readonly string TAG_DOMAINS = "domains";

        /// <summary>
        /// Export to json format
        /// </summary>
        /// <param name="pJson">The json class node to update. It must not be NULL</param>
        /// <returns>The node exported in json format</returns>
        protected override JSONClass toJson(JSONClass pJson)
        {
            // The path type is not written back; only Ordered is, and parseJson also reads it when
            // reading an exported cursus.
            pJson.Add(TAG_ID, new JSONData(Id));
            pJson.Add(TAG_ORDERED, new JSONData(Ordered));
            pJson.Add(TAG_PROGRESS, new JSONData(Progress));
            pJson.Add(TAG_EXERCISES, Exercises.toJson());
            pJson.Add(TAG_RESULTS, Results.toJson());
            // Domains are written only when defined, so an empty domain list leaves the key out.
            if (Domains.isDefined())
            {
                pJson.Add(TAG_DOMAINS, Domains.toJson());
            }
            return pJson;
        }

        /// <summary>
        /// Parse from Json format
        /// </summary>
        /// <param name="pJson">The json class node to parse. It must not be NULL</param>
        protected override void parseJson(JSONClass pJson)
        {
            Id = MbValidator.String(pJson[TAG_ID]);
            // The exact text IMPOSED, after removing quotes, or a true "ordered" value marks the
            // cursus as ordered; otherwise the cursus is unordered.
            Ordered = string.Compare(pJson[TAG_PATHTYPE].ToString().Replace("\"", ""), "IMPOSED") == 0
                || pJson[TAG_ORDERED].AsBool;

            Progress = pJson[TAG_PROGRESS].AsFloat;
            Exercises = ParseNode<MbExerciseSet>(pJson[TAG_EXERCISES]);
            Results = ParseNode<MbCursusResults>(pJson[TAG_RESULTS]);
            Domains = ParseNode<MbDomainSet>(pJson[TAG_DOMAINS]);
        }

        /// <summary>
        /// Tells the current exercise (SUCCEED equals TODO)
        /// </summary>
        /// <returns>Up to date exercise</returns>
        public MbExerciseVariation getCurrent()
        {
            foreach(MbExercise lExercise in Exercises)
            {
                // An exercise whose steps are all SUCCEED is skipped even if its own status is not
                // SUCCEED.
                if (lExercise.Status != MbProgressionStatus.SUCCEED)
                {
                    // aka inner variations
                    if (lExercise.Steps.isDefined())
                    {
                        foreach (MbExerciseStep lChild in lExercise.Steps)
                        {
                            if (lChild.Status != MbProgressionStatus.SUCCEED)
                            {
                                // The first unfinished step of the first unfinished exercise is
                                // the current one; an exercise without steps uses an empty step
                                // id.
                                return MbExerciseVariation.Create(lExercise, lChild.UId);
                            }
                        }
                    }
                    else
                    {
                        return MbExerciseVariation.Create(lExercise, "");
                    }
                }
            }
            // Null means every exercise is SUCCEED or the list is empty.
            return null;
        }

        /// <summary>
        /// Tells if the cursus has a current and active exercise, aha still in "TODO" status
        /// </summary>
        /// <returns>True or false</returns>
        public virtual bool hasCurrent()
        {
            return getCurrent() != null;
        }
    }
}
