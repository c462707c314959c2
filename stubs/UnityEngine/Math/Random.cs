// Stand-in for the Unity engine: Random (one global xorshift128 generator), real numbers as the project's results depend on them.
using System;

namespace UnityEngine
{
    public static partial class Random
    {
        private static uint s0, s1, s2, s3;
        private static readonly object sLock = new object();

        static Random() { InitState(Environment.TickCount); }

        // Same seed, same sequence.
        public static void InitState(int seed)
        {
            lock (sLock)
            {
                s0 = (uint)seed;
                s1 = s0 * 1812433253u + 1u;
                s2 = s1 * 1812433253u + 1u;
                s3 = s2 * 1812433253u + 1u;
            }
        }

        private static uint Next()
        {
            lock (sLock)
            {
                uint t = s0 ^ (s0 << 11);
                s0 = s1; s1 = s2; s2 = s3;
                s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
                return s3;
            }
        }

        // 0..1, both ends included.
        public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

        // Float range: min and max both included.
        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }

        // Int range: max excluded (if max < min, min is excluded and max included); min == max gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + Next() % (long)((long)maxExclusive - minInclusive));
            if (minInclusive > maxExclusive) return (int)(minInclusive - Next() % (long)((long)minInclusive - maxExclusive));
            return minInclusive;
        }
    }
}
