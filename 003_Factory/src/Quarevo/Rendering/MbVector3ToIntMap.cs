using UnityEngine;

namespace Quarevo.Rendering
{
    /// <summary>
    /// Map from positions to integers (e.g. vertex indices) where positions no farther apart than
    /// the epsilon are the same key.
    /// </summary>
    public class MbVector3ToIntMap : MbSimilarKeyToValueMap<Vector3, int>
    {
        public MbVector3ToIntMap(float pEpsilon) : base(IsSimilar, pEpsilon, CompareMagnitude)
        {
        }

        public static bool IsSimilar(Vector3 pA, Vector3 pB, float pEpsilon)
        {
            return (pA - pB).sqrMagnitude <= pEpsilon * pEpsilon;
        }

        /// <summary>
        /// Orders by distance from the origin: two positions epsilon apart differ by at most
        /// epsilon in it.
        /// </summary>
        public static float CompareMagnitude(Vector3 pA, Vector3 pB)
        {
            return pA.magnitude - pB.magnitude;
        }
    }
}
