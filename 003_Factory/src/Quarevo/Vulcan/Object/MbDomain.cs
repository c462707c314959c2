using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    /// <summary>
    /// Class that defines an exercise block for empty sampling
    /// </summary>
    public class MbDomain : MbJsonableClass
    {
        /// <summary>
        /// The bloc unique identifier
        /// </summary>
        public string UId { get; protected set; }

        /// <summary>
        /// Build a bloc
        /// </summary>
        public MbDomain()
        {
            UId = string.Empty;
        }

        /// <summary>
        /// Build a bloc
        /// </summary>
        /// <param name="pUId">Bloc name</param>
        public MbDomain(string pUId)
        {
            UId = pUId;
        }

        /// <summary>
        /// Test if the domain is supported by the simulator. This domain is the one defined in the user cursus as an id.
        /// </summary>
        /// <param name="pSimulator">Simulator to test</param>
        /// <returns>TRUE if supported, FALSE otherwise</returns>
        public bool isSupported(MbSimulator pSimulator)
        {
            // Requires a non-null simulator; the check is left to the simulator using this UId.
            return pSimulator.isDomainUIdSupported(UId);
        }

        /// <summary>
        /// Json element names
        /// </summary>
        private static readonly string TAG_ID = "id";
        /// <summary>
        /// The unique id is stored under the key "tag"; the "id" key is declared but neither
        /// written nor read.
        /// </summary>
        private static readonly string TAG_UID = "tag";

        /// <summary>
        /// Export to json format
        /// </summary>
        /// <param name="pJson">The json class node to update. It must not be NULL</param>
        /// <returns>The node exported in json format</returns>
        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_UID, new JSONData(UId));
            return pJson;
        }

        /// <summary>
        /// Parse from Json format
        /// </summary>
        /// <param name="pJson">The json class node to parse. It must not be NULL</param>
        protected override void parseJson(JSONClass pJson)
        {
            UId = MbValidator.String(pJson[TAG_UID]);
        }
    }
}
