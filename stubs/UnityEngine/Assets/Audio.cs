// Stand-in for the Unity engine: audio clips and sources hold their state; nothing is heard.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public partial class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        public static AudioClip Create(string pName, int pSamples, int pChannels, int pFrequency, bool pStream) { return new AudioClip { name = pName, samples = pSamples, channels = pChannels, frequency = pFrequency, length = (float)pSamples / pFrequency }; }
        /// <summary>Nothing is heard: the samples are not kept.</summary>
        public bool SetData(float[] pData, int pOffset) { return true; }
    }

    public partial class AudioSource : Behaviour
    {
        private float mStartTime = -1f;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public float time { get { return isPlaying ? UnityEngine.Time.time - mStartTime : 0f; } set { mStartTime = UnityEngine.Time.time - value; } }
        /// <summary>Playing from Play until Stop, or until the clip's length has passed when it does not loop.</summary>
        public bool isPlaying { get { return mStartTime >= 0f && (loop || clip == null || clip.length <= 0f || UnityEngine.Time.time - mStartTime < clip.length); } }
        public void Play() { mStartTime = UnityEngine.Time.time; }
        /// <summary>
        /// The delay is ignored and play starts at once, where Unity starts the clip only after the
        /// delay.
        /// </summary>
        public void Play(ulong pDelay) { Play(); }
        public void PlayDelayed(float pDelay) { Play(); }
        public void Stop() { mStartTime = -1f; }
        /// <summary>
        /// Pausing forgets the position just as Stop does, where Unity keeps it so that play can go
        /// on from there.
        /// </summary>
        public void Pause() { mStartTime = -1f; }
        /// <summary>
        /// Nothing is played and isPlaying is left unchanged, where Unity plays the clip alongside
        /// whatever the source is playing.
        /// </summary>
        public void PlayOneShot(AudioClip pClip) { }
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixerGroup : Object { }
}
