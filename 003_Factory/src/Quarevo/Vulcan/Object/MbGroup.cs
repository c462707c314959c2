/*
 * Holds a group's id and name and maps them to the JSON keys "_id" and "name" in both directions.
 */
using Quarevo.Tools;
using System;

namespace Quarevo.Vulcan.Object
{
    public class MbGroup : MbJsonableClass
    {
        /// <summary>
        /// Groups use the key "_id", unlike MbClass, which uses "id"; both toJson and parseJson
        /// rely on this constant.
        /// </summary>
        const string TAG_ID = "_id";
        const string TAG_NAME = "name";

        public string Id { get; protected set; }
        public string Name { get; protected set; }

        public MbGroup()
        {
            this.Id = string.Empty;
            this.Name = string.Empty;
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_ID, this.Id);
            pJson.Add(TAG_NAME, this.Name);
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            this.Id = MbValidator.String(pJson[TAG_ID]);
            this.Name = MbValidator.String(pJson[TAG_NAME]);
        }
    }
}
