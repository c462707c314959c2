/*
 * Maps hashes of a key plus a language to an audio clip and its file path, stored in an asset. The
 * first instance enabled registers itself as the shared instance. Localization looks clips up by
 * calling GetHash with the entry key and the file's language, then Contains and GetAudioClip.
 * TestClip plays a stored clip through a temporary scene object.
 */
using System.Threading.Tasks;
using UnityEngine;
using Task = System.Threading.Tasks.Task;

namespace Quarevo.Localization.Voice
{
    [System.Serializable]
    public class AudioDatabase : ScriptableObject
    {
        /// <summary>
        /// Set only in OnEnable and never cleared, so it stays null until an asset is enabled.
        /// </summary>
        private static AudioDatabase s_Instance;
        
        //Static File Asset Creation
        private const string __DATABASE_FOLDER = "Assets/ScriptableObjects/Localization"; //The path where the asset will be created
        private const string __DATABASE_ASSET_NAME = "AudioDatabase.asset"; //The id of the asset

        public static AudioDatabase instance => s_Instance;
        
        [System.Serializable]
        private class AudioData
        {
            public string filePath;
            public AudioClip clip;

            public AudioData(string filePath, AudioClip clip)
            {
                this.filePath = filePath;
                this.clip = clip;
            }
        }
        
        /// <summary>
        /// Keyed by GetHash output.
        /// </summary>
        [SerializeField] private SerializableDictionary<string, AudioData> m_Data = new SerializableDictionary<string, AudioData>();

        /// <summary>
        /// A second, different instance is destroyed at once, leaving the first one registered.
        /// </summary>
        private void OnEnable()
        {
            if (s_Instance == null)
            {
                s_Instance = this;
            }
            else if (s_Instance != this)
            {
                DestroyImmediate(this);
            }
        }

        /// <summary>
        /// An existing hash is left as it is, so the first clip added for a hash is kept.
        /// </summary>
        public void AddData(string hash, string filePath, AudioClip clip)
        {
            if (m_Data?.ContainsKey(hash) == true)
                return;
            
            m_Data.Add(hash, new AudioData(filePath, clip));
        }

        public void RemoveData(string hash)
        {
            if (m_Data?.ContainsKey(hash) != true)
                return;
            
            m_Data.Remove(hash);
        }

        public bool Contains(string hash)
        {
            return m_Data?.ContainsKey(hash) ?? false;
        }
        
        public AudioClip GetAudioClip(string hash)
        {
            if (m_Data?.ContainsKey(hash) != true)
                return null;

            return m_Data[hash].clip;
        }

        public string GetFilePath(string hash)
        {
            if (m_Data?.ContainsKey(hash) != true)
                return null;

            return m_Data[hash].filePath;
        }

        /// <summary>
        /// Text and language are joined with no separator, e.g. "menu.play" and "fr" hash the
        /// string "menu.playfr". The 32-byte SHA-256 digest becomes 64 uppercase hex characters
        /// once BitConverter's dashes are removed.
        /// </summary>
        public string GetHash(string text, string language)
        {
            var sha = new System.Security.Cryptography.SHA256Managed();
            byte[] data = System.Text.Encoding.UTF8.GetBytes($"{text}{language}");
            byte[] hash = sha.ComputeHash(data);
            
            return System.BitConverter.ToString(hash).Replace("-", string.Empty);
        }

        /// <summary>
        /// The language string must be the same one used when the clip was stored, or the hash
        /// differs and only a warning is logged.
        /// </summary>
        public async void TestClip(string key, string language)
        {
            var hash = GetHash(key, language);
            var clip = GetAudioClip(hash);

            if (clip == null)
            {
                Debug.LogWarning($"{key} hasn't been found in the database.");
                return;
            }

            await PlaySound(clip);
        }
        
        /// <summary>
        /// A cube primitive hosts the AudioSource, and it is destroyed once playback ends.
        /// </summary>
        private async Task PlaySound(AudioClip audioClip)
        {
            var gameObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
            var source = gameObject.AddComponent<AudioSource>();

            source.loop = false;
            source.clip = audioClip;
            source.Play();

            // Yields repeatedly until the source stops, whether the clip finished or playback was
            // stopped.
            while (source.isPlaying)
            {
                await Task.Yield();
            }
            
            DestroyImmediate(gameObject);
        }
    }
}
