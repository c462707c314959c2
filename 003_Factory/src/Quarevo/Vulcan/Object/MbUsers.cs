/*
 * Wraps a user list under the users key of a JSON object, reading it into UserSet and writing it
 * back.
 */
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbUsers : MbJsonableClass
    {
        private const string TAG_SIZE = "size";
        
        private const string TAG_USERS = "users";

        public MbUserSet UserSet { get; protected set; }

        public MbUsers()
        {
            UserSet = new MbUserSet();
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_USERS, UserSet.toJson());
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            // Replaces UserSet with a newly parsed set instead of adding to the old one.
            UserSet = ParseNode<MbUserSet>(pJson[TAG_USERS]);
        }
    }
}
