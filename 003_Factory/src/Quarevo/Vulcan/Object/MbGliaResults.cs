/*
 * Holds three float statistics, a minimum, a maximum and a mean, and maps them to and from the
 * JSON keys min, max and mean.
 */
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbGliaResults : MbJsonableClass
    {
        private const string TAG_MIN = "min";
        
        private const string TAG_MAX = "max";
        
        private const string TAG_MEAN = "mean";

        public float Min { get; set; }
        
        public float Max { get; set; }
        
        public float Mean { get; set; }

        public MbGliaResults()
        {
            Min = 0;
            Max = 0;
            Mean = 0;
        }

        /// <summary>
        /// Stores the three values as given, with no check that Min is not above Max or that Mean
        /// lies between them.
        /// </summary>
        public MbGliaResults(float pMin, float pMax, float pMean)
        {
            Min = pMin;
            Max = pMax;
            Mean = pMean;
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            pJson.Add(TAG_MIN, new JSONData(Min));
            pJson.Add(TAG_MAX, new JSONData(Max));
            pJson.Add(TAG_MEAN, new JSONData(Mean));
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            Min = pJson[TAG_MIN].AsFloat;
            Max = pJson[TAG_MAX].AsFloat;
            Mean = pJson[TAG_MEAN].AsFloat;
        }
    }
}
