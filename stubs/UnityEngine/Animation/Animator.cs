// Stand-in for the Unity engine: Animator and its controller. Nothing is drawn: the parameters hold
// their values, and the controller's placeholder clips, set by the scene, move the animated object
// (or a child by its path) between two local poses once a frame (Engine.RunPhysics): a float
// parameter gives the place along the clip (0 to 1); a bool plays the clip forward while true and
// back while false, in the clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class RuntimeAnimatorController : Object
    {
        public partial class PlaceholderClip
        {
            public string parameter;
            public string path = "";
            public Vector3 fromPosition, toPosition, fromEuler, toEuler;
            public float length = 1f;
        }
        public readonly List<PlaceholderClip> placeholderClips = new List<PlaceholderClip>();
    }

    public partial class Animator : Behaviour
    {
        private readonly Dictionary<int, float> mFloats = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> mBools = new Dictionary<int, bool>();
        private readonly Dictionary<RuntimeAnimatorController.PlaceholderClip, float> mClipTimes = new Dictionary<RuntimeAnimatorController.PlaceholderClip, float>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public static int StringToHash(string pName) { int h = 17; foreach (char c in pName ?? "") h = h * 31 + c; return h; }

        public void SetFloat(int pId, float pValue) { mFloats[pId] = pValue; }
        public float GetFloat(int pId) { return mFloats.TryGetValue(pId, out var v) ? v : 0f; }
        public float GetFloat(string pName) { return GetFloat(StringToHash(pName)); }
        public void SetBool(int pId, bool pValue) { mBools[pId] = pValue; }
        public bool GetBool(int pId) { return mBools.TryGetValue(pId, out var v) && v; }
        public bool GetBool(string pName) { return GetBool(StringToHash(pName)); }

        /// <summary>Moves what each placeholder clip moves, by the time that passed.</summary>
        internal void Animate(float pDeltaTime)
        {
            if (runtimeAnimatorController == null) return;
            foreach (var lClip in runtimeAnimatorController.placeholderClips)
            {
                int lId = StringToHash(lClip.parameter);
                mClipTimes.TryGetValue(lClip, out float t);
                if (mBools.ContainsKey(lId)) t = Mathf.Clamp01(t + (GetBool(lId) ? 1f : -1f) * pDeltaTime * speed / lClip.length);
                else t = Mathf.Clamp01(GetFloat(lId));
                mClipTimes[lClip] = t;
                var lTarget = string.IsNullOrEmpty(lClip.path) ? transform : transform.Find(lClip.path);
                if (lTarget == null) continue;
                lTarget.localPosition = Vector3.Lerp(lClip.fromPosition, lClip.toPosition, t);
                lTarget.localRotation = Quaternion.Euler(Vector3.Lerp(lClip.fromEuler, lClip.toEuler, t));
            }
        }
    }
}
