/*
 * Describes one learning variable: its identifiers, a weight coefficient, min, target and max
 * bounds, and a scoring method, with JSON conversion in both directions. The coefficient and the
 * method are normalised while parsing, so a parsed variable has a coefficient of at least 1 and a
 * defined method.
 */
using Quarevo.Tools;
using System;

namespace Quarevo.Vulcan.Object
{
    public class MbLearningVar : MbJsonableClass
    {
        protected const string TAG_ID = "id";
        /// <summary>
        /// The UId property is stored under the JSON key "tag".
        /// </summary>
        protected const string TAG_UID = "tag";
        protected const string TAG_COEF = "coef";
        protected const string TAG_MIN = "min";
        protected const string TAG_TARGET = "target";
        protected const string TAG_MAX = "max";
        protected const string TAG_METHOD = "method";

        public string Id { get; protected set; }
        public string UId { get; protected set; }
        public float Coef { get; protected set; }
        public float Min { get; protected set; }
        public float Target { get; protected set; }
        public float Max { get; protected set; }
        public MbLearningVarScoreMethod Method { get; protected set; }

        public MbLearningVar()
        {
            this.Id = string.Empty;
            this.UId = string.Empty;
            this.Coef = 1;
            this.Min = 0;
            this.Target = 0;
            this.Max = 0;
            this.Method = MbLearningVarScoreMethod.RANGE;
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_ID, new JSONData(this.Id));
            pJson.Add(TAG_UID, new JSONData(this.UId));
            pJson.Add(TAG_COEF, new JSONData(this.Coef));
            pJson.Add(TAG_MIN, new JSONData(this.Min));
            pJson.Add(TAG_TARGET, new JSONData(this.Target));
            pJson.Add(TAG_MAX, new JSONData(this.Max));
            // The method is written by its enum name, so parseJson can read it back through
            // MbEnumTools.FromString.
            pJson.Add(TAG_METHOD, new JSONData(this.Method.ToString()));
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            this.Id = MbValidator.String(pJson[TAG_ID]);
            this.UId = MbValidator.String(pJson[TAG_UID]);
            this.Coef = pJson[TAG_COEF].AsFloat;
            this.Min = pJson[TAG_MIN].AsFloat;
            this.Target = pJson[TAG_TARGET].AsFloat;
            this.Max = pJson[TAG_MAX].AsFloat;
            var lMethod = MbValidator.String(pJson[TAG_METHOD]);
            // An empty method string is replaced by "RANGE" before conversion, and RANGE is also
            // the fallback passed to FromString.
            this.Method = MbEnumTools.FromString(lMethod.Equals("") ? "RANGE" : lMethod, MbLearningVarScoreMethod.RANGE);
            // Coefficients below 1 are raised to 1; for example, 0.5 or 0 becomes 1, while 2.5
            // stays 2.5. This check has to run after Coef is read.
            if (this.Coef < 1)
            {
                this.Coef = 1;
            }
        }
    }
}
