// Stand-in for the Unity engine: the legacy Animation component, its AnimationStates and
// AnimationClips. Time and speed are real: each frame a playing state's time moves by
// deltaTime * speed (wrapped, clamped or stopped by its wrap mode), and sampling applies the clip's
// curves (local position, rotation, scale of the object or of a child by its path).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        internal readonly List<KeyValuePair<string, KeyValuePair<string, AnimationCurve>>> mCurves = new List<KeyValuePair<string, KeyValuePair<string, AnimationCurve>>>();
        private float mLength = 1f;
        public float length { get { return mCurves.Count == 0 ? mLength : mCurves.Max(c => c.Value.Value.length > 0 ? c.Value.Value[c.Value.Value.length - 1].time : 0f); } set { mLength = value; } }
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// pType is ignored, and the property name alone picks the transform value in Apply, unlike
        /// Unity, which binds the curve to a property of that component type.
        /// </summary>
        public void SetCurve(string pRelativePath, System.Type pType, string pProperty, AnimationCurve pCurve) { mCurves.Add(new KeyValuePair<string, KeyValuePair<string, AnimationCurve>>(pRelativePath, new KeyValuePair<string, AnimationCurve>(pProperty, pCurve))); }

        /// <summary>Applies the curves at this time to the object's transforms.</summary>
        internal void Apply(GameObject pRoot, float pTime)
        {
            foreach (var lCurve in mCurves)
            {
                var lTarget = string.IsNullOrEmpty(lCurve.Key) ? pRoot.transform : pRoot.transform.Find(lCurve.Key);
                if (lTarget == null) continue;
                float v = lCurve.Value.Value.Evaluate(pTime);
                string p = lCurve.Value.Key;
                int i = "xyzw".IndexOf(p[p.Length - 1]);
                if (p.StartsWith("m_LocalPosition") || p.StartsWith("localPosition")) { var t = lTarget.localPosition; t[i] = v; lTarget.localPosition = t; }
                else if (p.StartsWith("m_LocalScale") || p.StartsWith("localScale")) { var t = lTarget.localScale; t[i] = v; lTarget.localScale = t; }
                else if (p.StartsWith("localEulerAngles")) { var t = lTarget.localEulerAngles; t[i] = v; lTarget.localEulerAngles = t; }
                else if (p.StartsWith("m_LocalRotation") || p.StartsWith("localRotation")) { var q = lTarget.localRotation; q[i] = v; lTarget.localRotation = q; }
            }
        }
    }

    public partial class AnimationState
    {
        internal Animation mOwner;
        internal bool mPlaying;
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get { return mPlaying; } set { mPlaying = value; } }
        public float weight { get; set; } = 1f;
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
    }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public partial class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> mStates = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get { return mStates.Any(s => s.mPlaying); } }
        public AnimationState this[string pName] { get { return mStates.FirstOrDefault(s => s.name == pName); } }
        public IEnumerator GetEnumerator() { return mStates.ToList().GetEnumerator(); }

        public void AddClip(AnimationClip pClip, string pName)
        {
            RemoveClip(pName);
            mStates.Add(new AnimationState { mOwner = this, name = pName, clip = pClip, wrapMode = pClip.wrapMode != WrapMode.Default ? pClip.wrapMode : wrapMode });
            if (clip == null) clip = pClip;
        }
        public void RemoveClip(string pName) { mStates.RemoveAll(s => s.name == pName); }
        /// <summary>Instantiate: the copy gets states of its own for the original's clips, as Unity copies them.</summary>
        internal void CopyStates(Animation pOriginal) { foreach (var s in pOriginal.mStates) mStates.Add(new AnimationState { mOwner = this, name = s.name, clip = s.clip, wrapMode = s.wrapMode, layer = s.layer }); }
        public bool Play() { return clip != null && Play(mStates.FirstOrDefault(s => s.clip == clip)?.name); }
        /// <summary>
        /// The play mode is ignored here, unlike Unity, which uses it to decide which animations to
        /// stop.
        /// </summary>
        public bool Play(PlayMode pMode) { return Play(); }
        public bool Play(string pName) { return Play(pName, PlayMode.StopSameLayer); }
        public bool Play(string pName, PlayMode pMode)
        {
            var lState = this[pName];
            if (lState == null) return false;
            foreach (var s in mStates) if (s != lState && (pMode == PlayMode.StopAll || s.layer == lState.layer)) s.mPlaying = false;
            lState.mPlaying = true;
            return true;
        }
        /// <summary>
        /// The fade is ignored and the weight is set at once, unlike Unity, which blends the weight
        /// over pFade seconds.
        /// </summary>
        public void Blend(string pName, float pWeight = 1f, float pFade = 0.3f) { var s = this[pName]; if (s != null) { s.mPlaying = true; s.weight = pWeight; } }
        /// <summary>
        /// pFade is ignored and the state plays at once, unlike Unity, which fades it in over that
        /// time.
        /// </summary>
        public void CrossFade(string pName, float pFade = 0.3f, PlayMode pMode = PlayMode.StopSameLayer) { Play(pName, pMode); }
        /// <summary>
        /// Nothing is queued: the state plays at once and is itself returned, unlike Unity, which
        /// waits for the other animations and returns a new queued state.
        /// </summary>
        public AnimationState CrossFadeQueued(string pName, float pFade = 0.3f, QueueMode pQueue = QueueMode.CompleteOthers, PlayMode pMode = PlayMode.StopSameLayer) { Play(pName, pMode); return this[pName]; }
        public void Stop(string pName) { var s = this[pName]; if (s != null) { s.mPlaying = false; s.time = 0f; } }
        public bool IsPlaying(string pName) { return this[pName]?.mPlaying ?? false; }
        /// <summary>Applies the current time of every enabled state to the object.</summary>
        public void Sample() { foreach (var s in mStates) if (s.mPlaying || s.weight > 0f) s.clip?.Apply(gameObject, s.time); }

        /// <summary>One frame: the playing states move on by deltaTime * speed, then the object takes their pose.</summary>
        internal void Advance(float pDeltaTime)
        {
            foreach (var s in mStates.Where(s => s.mPlaying).ToList())
            {
                s.time += pDeltaTime * s.speed;
                float lLength = s.length;
                if (lLength <= 0f) continue;
                switch (s.wrapMode)
                {
                    case WrapMode.Loop: s.time = Mathf.Repeat(s.time, lLength); break;
                    case WrapMode.PingPong: break;
                    case WrapMode.ClampForever: s.time = Mathf.Clamp(s.time, 0f, lLength); break;
                    default:
                        if (s.time > lLength || s.time < 0f) { s.clip.Apply(gameObject, Mathf.Clamp(s.time, 0f, lLength)); s.mPlaying = false; s.time = 0f; continue; }
                        break;
                }
                s.clip.Apply(gameObject, s.wrapMode == WrapMode.PingPong ? Mathf.PingPong(s.time, lLength) : s.time);
            }
        }
    }

    public static partial class Engine
    {
        static partial void RunAnimations()
        {
            foreach (var lAnimation in Object.FindObjectsOfType<Animation>()) if (lAnimation.enabled) lAnimation.Advance(Time.deltaTime);
        }
    }
}
