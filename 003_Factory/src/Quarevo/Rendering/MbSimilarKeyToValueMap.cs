using System;
using System.Collections.Generic;

namespace Quarevo.Rendering
{
    /// <summary>
    /// Map whose keys match when they are similar within an epsilon, not only when equal. The
    /// entries are kept in the order of pCompare, the signed difference (a minus b) of an ordering
    /// key, and a look-up tests only the entries whose ordering key lies within epsilon of the
    /// key's: pCompare must not part two similar keys by more than epsilon.
    /// </summary>
    public class MbSimilarKeyToValueMap<K, V>
    {
        public class MbEntry
        {
            public K Key { get; protected set; }
            public V Value { get; set; }

            public MbEntry(K pKey, V pValue)
            {
                Key = pKey;
                Value = pValue;
            }
        }

        protected List<MbEntry>         mEntries;
        protected Func<K, K, float, bool> mIsSimilar;
        protected float                 mEpsilon;
        protected Func<K, K, float>     mCompare;

        public MbSimilarKeyToValueMap(Func<K, K, float, bool> pIsSimilar, float pEpsilon, Func<K, K, float> pCompare)
        {
            mEntries = new List<MbEntry>();
            mIsSimilar = pIsSimilar;
            mEpsilon = pEpsilon;
            mCompare = pCompare;
        }

        public int Count
        {
            get { return mEntries.Count; }
        }

        /// <summary>
        /// The first entry, in key order, whose key matches pKey: within epsilon when pSimilar,
        /// else equal to it (epsilon 0). When none matches, pCreate adds pKey with the default
        /// value, else null is returned.
        /// </summary>
        public MbEntry getEntry(K pKey, bool pCreate, bool pSimilar)
        {
            float lEpsilon = pSimilar ? mEpsilon : 0f;
            for (int i = lowerBound(pKey, -lEpsilon); i < mEntries.Count && mCompare(mEntries[i].Key, pKey) <= lEpsilon; i++)
            {
                if (mIsSimilar(pKey, mEntries[i].Key, lEpsilon))
                    return mEntries[i];
            }
            return pCreate ? addEntry(pKey, default(V), false) : null;
        }

        /// <summary>
        /// Adds pKey with pValue. With pReplaceSimilar, an entry whose key is within epsilon of
        /// pKey gets pValue instead, and no entry is added.
        /// </summary>
        public MbEntry addEntry(K pKey, V pValue, bool pReplaceSimilar)
        {
            MbEntry lEntry = pReplaceSimilar ? getEntry(pKey, false, true) : null;
            if (lEntry != null)
            {
                lEntry.Value = pValue;
                return lEntry;
            }
            lEntry = new MbEntry(pKey, pValue);
            mEntries.Insert(lowerBound(pKey, 0f), lEntry);
            return lEntry;
        }

        // First index whose ordering key is not below pKey's by more than -pOffset.
        protected int lowerBound(K pKey, float pOffset)
        {
            int lLow = 0;
            int lHigh = mEntries.Count;
            while (lLow < lHigh)
            {
                int lMiddle = (lLow + lHigh) / 2;
                if (mCompare(mEntries[lMiddle].Key, pKey) < pOffset)
                    lLow = lMiddle + 1;
                else
                    lHigh = lMiddle;
            }
            return lLow;
        }
    }
}
