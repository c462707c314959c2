// Stand-in for the Unity engine: what the Headrig exercise uses beyond the rest of the stand-in.
// A copied Animation gets states of its own for the original's clips (times and speeds of the
// copy).

namespace UnityEngine
{
    public partial class Animation
    {
        /// <summary>Instantiate: the copy holds the clips of the original, each in a new state.</summary>
        internal void CopyClips(Animation pOriginal)
        {
            foreach (AnimationState lState in pOriginal) { AddClip(lState.clip, lState.name); this[lState.name].wrapMode = lState.wrapMode; }
            clip = pOriginal.clip;
        }
    }
}
