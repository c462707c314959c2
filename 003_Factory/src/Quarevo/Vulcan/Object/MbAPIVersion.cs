using Quarevo.Logger;
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    /// <summary>
    /// The Vulcan JSON API version
    /// </summary>
    public class MbAPIVersion
    {
        /// <summary>
        /// The product the version is defined
        /// </summary>
        public string Product { get; protected set; }

        /// <summary>
        /// The actual API version
        /// </summary>
        public string Version { get; protected set; }

        /// <summary>
        /// Constructor
        /// </summary>
        protected MbAPIVersion()
        {
        }

        /// <summary>
        /// Create a version from a string
        /// </summary>
        /// <param name="pJson">Json text</param>
        /// <returns>Version</returns>
        public static MbAPIVersion ParseString(string pJson)
        {
            // The version is read from the short keys "p" and "v"; missing keys give whatever the
            // JSON library returns for an absent node.
            JSONNode lJson = JSONNode.Parse(pJson);
            return new MbAPIVersion
            {
                Product = lJson["p"],
                Version = lJson["v"],
            };
        }
    }
}
