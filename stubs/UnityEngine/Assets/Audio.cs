// Stand-in for the Unity engine: audio clips and sources hold their state; nothing is heard.
namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public partial class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        public byte[] RawData { get; set; }
        public static AudioClip Create(string pName, int pSamples, int pChannels, int pFrequency, bool pStream) { return new AudioClip { name = pName, samples = pSamples, channels = pChannels, frequency = pFrequency, length = (float)pSamples / pFrequency }; }
        public bool SetData(float[] pData, int pOffset) { return true; }
        public bool GetData(float[] pData, int pOffset) { return true; }
    }

    public partial class AudioSource : Behaviour
    {
        private float mStartTime = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public AudioRolloffMode rolloffMode { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float time { get { return isPlaying ? UnityEngine.Time.time - mStartTime : 0f; } set { mStartTime = UnityEngine.Time.time - value; } }
        /// <summary>Playing from Play until Stop, or until the clip's length has passed when it does not loop.</summary>
        public bool isPlaying { get { return mStartTime >= 0f && (loop || clip == null || clip.length <= 0f || UnityEngine.Time.time - mStartTime < clip.length); } }
        public void Play() { mStartTime = UnityEngine.Time.time; }
        public void Play(ulong pDelay) { Play(); }
        public void PlayDelayed(float pDelay) { Play(); }
        public void Stop() { mStartTime = -1f; }
        public void Pause() { mStartTime = -1f; }
        public void UnPause() { Play(); }
        public void PlayOneShot(AudioClip pClip) { LastOneShot = pClip; }
        public void PlayOneShot(AudioClip pClip, float pVolume) { LastOneShot = pClip; }
        /// <summary>What PlayOneShot played last (for the host and the tests).</summary>
        public AudioClip LastOneShot { get; private set; }
        public static void PlayClipAtPoint(AudioClip pClip, Vector3 pPosition) { }
        public static void PlayClipAtPoint(AudioClip pClip, Vector3 pPosition, float pVolume) { }
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixerGroup : Object { public AudioMixer audioMixer { get; set; } }
    public partial class AudioMixer : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, float> mValues = new System.Collections.Generic.Dictionary<string, float>();
        public bool SetFloat(string pName, float pValue) { mValues[pName] = pValue; return true; }
        public bool GetFloat(string pName, out float pValue) { return mValues.TryGetValue(pName, out pValue); }
    }
}
