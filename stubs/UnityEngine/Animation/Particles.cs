// Stand-in for the Unity engine: ParticleSystem. Nothing is drawn: it holds whether it plays.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
