using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    /// Not really a JSON object, BUT very fast for real-time (no copy) when you want to add floating points
    public class MbJSONFloatArray : MbJSONArray<float>
    {
        /// <summary>
        /// Elements are read as floats.
        /// </summary>
        protected override float parseNode(JSONNode pJson)
        {
            return pJson.AsFloat;
        }
    }
}
