using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    /// Not really a JSON object, BUT very fast for real-time (no copy) when you want to add long
    public class MbJSONLongArray : MbJSONArray<long>
    {
        /// <summary>
        /// Elements are read as longs.
        /// </summary>
        protected override long parseNode(JSONNode pJson)
        {
            return pJson.AsLong;
        }
    }
}
