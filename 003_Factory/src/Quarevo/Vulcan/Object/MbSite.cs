/*
 * Holds a site's set of classes and maps it to the JSON key "classes", delegating the nested array
 * to MbClassSet.
 */
using Quarevo.Tools;
using System;

namespace Quarevo.Vulcan.Object
{
    public class MbSite : MbJsonableClass
    {
        const string TAG_CLASSES = "classes";

        public MbClassSet ClassSet { get; protected set; }

        public MbSite()
        {
            this.ClassSet = new MbClassSet();
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_CLASSES, this.ClassSet.toJson());
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            // Parsing replaces the set built by the constructor with the one read from "classes".
            this.ClassSet = MbJsonable.ParseNode<MbClassSet>(pJson[TAG_CLASSES]);
        }
    }
}
