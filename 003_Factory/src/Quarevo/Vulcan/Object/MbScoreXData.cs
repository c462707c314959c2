/*
 * Stores one key/value pair of extra data attached to a score, identified by its own id and the
 * score's id, with JSON conversion; assign links it to a score.
 */
using Quarevo.Logger;
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbScoreXData : MbJsonableClass
    {
        /// <summary>
        /// The record's own id uses the key "_id", while the score reference uses "scoreId".
        /// </summary>
        private const string TAG_ID = "_id";
		private const string TAG_SCORE_ID = "scoreId";
		private const string TAG_KEY = "key";
		private const string TAG_VALUE = "value";

		public string Id { get; protected set; }
		public string ScoreId { get; protected set; }
		public string Key { get; set; }
        public string Value { get; set; }

        public MbScoreXData()
        {
            this.Id = string.Empty;
            this.ScoreId = string.Empty;
            this.Key = string.Empty;
            this.Value = string.Empty;
        }

        /// <summary>
        /// Rejects a score whose Id is empty by logging an error and leaving ScoreId unchanged, so
        /// the score must already carry an id, such as one read by parseJson.
        /// </summary>
        public void assign(MbScore pScore)
        {
            if (pScore.Id.Length == 0)
			{
				MbLogger.LogError("scorexdata.assign: Trying to assign a score with an undefined id");
				return;
			}

            this.ScoreId = pScore.Id;
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_ID, new JSONData(this.Id));
            pJson.Add(TAG_SCORE_ID, new JSONData(this.ScoreId));
            pJson.Add(TAG_KEY, new JSONData(this.Key));
            pJson.Add(TAG_VALUE, new JSONData(this.Value));
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            this.Id = MbValidator.String(pJson[TAG_ID]);
            this.ScoreId = MbValidator.String(pJson[TAG_SCORE_ID]);
            this.Key = MbValidator.String(pJson[TAG_KEY]);
            this.Value = MbValidator.String(pJson[TAG_VALUE]);
        }
    }
}
