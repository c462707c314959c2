/*
 * Holds a class record with an id, a name, a user count and its set of groups, and converts it to
 * and from a JSON object through the toJson and parseJson overrides of MbJsonableClass. The nested
 * "groups" array is delegated to MbGroupSet, which writes and reads it.
 */
using Quarevo.Tools;
using System;
using UnityEngine;

namespace Quarevo.Vulcan.Object
{
    public class MbClass : MbJsonableClass
    {
        const string TAG_ID = "id";
        const string TAG_USERS_COUNT = "usersCount";
        const string TAG_GROUPS = "groups";
        const string TAG_NAME = "name";

        public string Id { get; protected set; }
        public string Name { get; protected set; }
        public int UsersCount { get; protected set; }
        public MbGroupSet GroupSet { get; protected set; }

        public MbClass()
        {
            this.Id = string.Empty;
            this.Name = string.Empty;
            this.UsersCount = 0;
            this.GroupSet = new MbGroupSet();
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_ID, this.Id);
            pJson.Add(TAG_NAME, this.Name);
            // The count is written as a JSON string, matching parseJson, which reads it back as a
            // string before converting it.
            pJson.Add(TAG_USERS_COUNT, this.UsersCount.ToString());
            pJson.Add(TAG_GROUPS, this.GroupSet.toJson());
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            this.Id = MbValidator.String(pJson[TAG_ID]);
            this.Name = MbValidator.String(pJson[TAG_NAME]);
            // A non-numeric string makes Convert.ToInt32 throw FormatException; for example, "12"
            // gives 12 but "twelve" fails.
            this.UsersCount = Convert.ToInt32((string)pJson[TAG_USERS_COUNT]);
            this.GroupSet = MbJsonable.ParseNode<MbGroupSet>(pJson[TAG_GROUPS]);
        }
    }
}
