using Quarevo.Logger;
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    /**
     * This class represents a serializable class.
     */
    public abstract class MbJsonableClass : MbJsonable
    {
        /**
         * This method transforms an object to JSON.
         */
        protected abstract JSONClass toJson(JSONClass pJson);

        /**
         * This method parses a given JSON object and sets current object's attributes.
         */
        protected abstract void parseJson(JSONClass pJson);

        /// <summary>
        /// Subclasses fill in a fresh JSONClass supplied here.
        /// </summary>
        public override JSONNode toJson()
        {
            return toJson(new JSONClass());
        }

        protected override void parseNode(JSONNode pJson)
        {
            // A node that is not an object leaves the defaults from the constructor in place and
            // logs an error.
            JSONClass nodeJson = pJson.AsObject;
            if (nodeJson != null)
            {
                parseJson(nodeJson);
            }
            else
            {
                MbLogger.LogError("MbJsonableClass.parseNode: JSONClass expected");
            }
        }
    }
}
