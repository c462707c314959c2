// Stand-in for the Unity engine: AnimationCurve (Hermite between its keys) and Keyframe.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    [System.Serializable]
    public partial struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public Keyframe(float pTime, float pValue) : this(pTime, pValue, 0f, 0f) { }
        public Keyframe(float pTime, float pValue, float pIn, float pOut) { time = pTime; value = pValue; inTangent = pIn; outTangent = pOut; }
    }

    [System.Serializable]
    public partial class AnimationCurve
    {
        private List<Keyframe> mKeys = new List<Keyframe>();
        public AnimationCurve(params Keyframe[] pKeys) { mKeys.AddRange(pKeys.OrderBy(k => k.time)); }
        public int length { get { return mKeys.Count; } }
        public Keyframe this[int i] { get { return mKeys[i]; } }
        /// <summary>
        /// A key at a time the curve already has is added as a second key here, where Unity refuses
        /// it and returns -1.
        /// </summary>
        public int AddKey(Keyframe pKey) { mKeys.Add(pKey); mKeys = mKeys.OrderBy(k => k.time).ToList(); return mKeys.IndexOf(pKey); }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { float s = (v1 - v0) / (t1 - t0); return new AnimationCurve(new Keyframe(t0, v0, 0f, s), new Keyframe(t1, v1, s, 0f)); }

        public float Evaluate(float t)
        {
            if (mKeys.Count == 0) return 0f;
            if (t <= mKeys[0].time) return mKeys[0].value;
            if (t >= mKeys[mKeys.Count - 1].time) return mKeys[mKeys.Count - 1].value;
            int i = 0;
            while (mKeys[i + 1].time < t) i++;
            Keyframe a = mKeys[i], b = mKeys[i + 1];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }
}
