using Quarevo.Tools;
using Quarevo.Logger;

namespace Quarevo.Vulcan.Object
{
    /// <summary>
    /// Class that defines an exercise block for empty sampling
    /// </summary>
    public class MbCursusResults : MbJsonableClass
    {
        /// <summary>
        /// The number of successfully finished exercises
        /// </summary>
        public int Succeed { get; protected set; }

        /// <summary>
        /// The number of failed exercises
        /// </summary>
        public int Failed { get; protected set; }

        /// <summary>
        /// The total number of exercises
        /// </summary>
        public int Total { get; protected set; }

        /// <summary>
        /// The statys of the result
        /// </summary>
        public MbProgressionStatus Status { get; protected set; }
        /// <summary>
        /// Build a bloc
        /// </summary>
        public MbCursusResults()
        {
            Succeed = 0;
            Failed = 0;
            Total = 0;
            Status = MbProgressionStatus.TODO;
        }

        /// <summary>
        /// Json element names
        /// </summary>
        private static readonly string TAG_SUCCEED = "succeed";
        private static readonly string TAG_FAILED = "failed";
        private static readonly string TAG_TOTAL = "total";
        private static readonly string TAG_STATUS = "status";

        /// <summary>
        /// Export to json format
        /// </summary>
        /// <param name="pJson">The json class node to update. It must not be NULL</param>
        /// <returns>The node exported in json format</returns>
        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_SUCCEED, new JSONData(Succeed));
            pJson.Add(TAG_FAILED, new JSONData(Failed));
            pJson.Add(TAG_TOTAL, new JSONData(Total));
            pJson.Add(TAG_STATUS, new JSONData(Status.ToString()));
            return pJson;
        }

        /// <summary>
        /// Parse from Json format
        /// </summary>
        /// <param name="pJson">The json class node to parse. It must not be NULL</param>
        protected override void parseJson(JSONClass pJson)
        {
            // Counts are read as floats and truncated, so a value like 3.7 becomes 3; Total is
            // read directly as an integer.
            Succeed = (int)pJson[TAG_SUCCEED].AsFloat;
            Failed = (int)pJson[TAG_FAILED].AsFloat;
            Total = pJson[TAG_TOTAL].AsInt;
            Status = MbEnumTools.FromString<MbProgressionStatus>(MbValidator.String(pJson[TAG_STATUS]), MbProgressionStatus.TODO, true);
        }
    }
}
