using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using System;
using Path = System.IO.Path;
using Quarevo.Localization.Voice;

namespace Quarevo.Localization
{
	/// <summary>
	/// Singleton component that keeps the lookup tables for the current language. It survives scene
	/// loads, and the static accessors assume an instance exists.
	/// </summary>
	public class Localization : MonoBehaviour
	{
		public const string __RUNTIME_LANGUAGE_FOLDER = "Languages";
		public const string __LANGUAGE_FOLDER = "Languages"; //The path inside assets where localization files are stored
		private const string __PLAYERPREF_LANGUAGE_KEY = "Language"; // The PlayerPrefs key used to store the current language

		private static Localization s_Instance;

		// Key-Value pair for the current language
		private Dictionary<string, string> m_KeyToString = new Dictionary<string, string>();
		private Dictionary<string, AudioClip> m_KeyToClip = new Dictionary<string, AudioClip>();
		private List<string> m_MissingKeys = new List<string>();
		
		// Current language and its audio folder (if set)
		private Language m_CurrentLanguage;
		private string m_LanguageFolder;
		
		//Avairable Langaues
		private List<Language> m_AvailableLanguages = new List<Language>();

		//Various others
		private bool m_LanguageLoaded = false;
		private System.Action m_OnLanguageLoaded;
		private bool m_SearchingLanguagesList;

		[Header("Call the function SetSubfoldersToLoad in the context menu to auto fill this list")]
		[SerializeField, Tooltip("List of subfolders to load, usefull if you want to split the languages files in many smaller reusables files")]
		private List<string> m_SubfolderToLoad = new List<string>();
		
		[Header("Call the function ReferenceDatabase in the context menu to auto fill these fields")]
		[SerializeField, Tooltip("You must reference your scriptable object for buildin purpose")]
		private LanguageDatabase m_LanguageDatabase;
		[SerializeField, Tooltip("You must reference your scriptable object for buildin purpose")]
		private AudioDatabase m_AudioDatabase;
		
		// Events
		[HideInInspector]
		public UnityEvent OnLanguageChange = new UnityEvent();

		#region Accessors
		public static Localization instance { get { return s_Instance; } }
		public Language currentLanguage { get { return m_CurrentLanguage; } }
		public List<Language> availableLanguages { get { return m_AvailableLanguages; } }
		#endregion
		
		#region Structural Functions
		/// <summary>
		/// Throws if no instance has run Awake yet; the other static helpers behave the same way.
		/// </summary>
		public static bool IsLanguageLoaded() { return s_Instance.m_LanguageLoaded; }
		
		/// <summary>
		/// The getter throws KeyNotFoundException for a missing key, unlike GetValue, which returns
		/// the key itself.
		/// </summary>
		public string this[string key]
		{
			get { return m_KeyToString[key]; }
			protected set
			{
				if (m_KeyToString.ContainsKey(key)) m_KeyToString[key] = value; 
				else m_KeyToString.Add(key, value);
			}
		}

		public static void AddOnLanguageLoadedEvent(System.Action call)
		{
			s_Instance.m_OnLanguageLoaded += call;
		}

		public static void RemoveOnLanguageLoadedEvent(System.Action call)
		{
			s_Instance.m_OnLanguageLoaded -= call;
		}
		#endregion
		
		#region Interfaces
		/// <summary>
		/// Set the language from its string code
		/// </summary>
		/// <param name="language">the language to set</param>
		[System.Obsolete("This method is deprecated and will be removed in a future release. Call SetLanguage(Language language) instead")]
		public void SetLanguage(string language)
		{
			SetLanguage(LanguageDatabase.instance.GetLanguageFromString(language));
		}
		
		public void SetLanguage(Language language)
		{
			m_CurrentLanguage = language;
			LoadCurrentLanguage();

			// Only a language that actually loaded a file is saved, so a missing file is not
			// remembered as the player's choice.
			if (m_LanguageLoaded) PlayerPrefs.SetInt(__PLAYERPREF_LANGUAGE_KEY, (int)m_CurrentLanguage);
			TranslateTextComponents();
		}
		
		public static Language GetLanguage() { return s_Instance.m_CurrentLanguage; }
		
		/// <summary>
		/// Returns the value corresponding to a key in the lookup table
		/// </summary>
		/// <param name="key">the key whose associated value is to be returned</param>
		/// <returns>the value corresponding to the given key</returns>
		public static string GetValue(string key)
		{
			return s_Instance.GetValueInternal(key);
		}
		
		/// <summary>
		/// Returns if the key exist in the current language
		/// </summary>
		/// <param name="key"></param>
		/// <returns>if the key exist in the current language</returns>
		public static bool ContainsKey(string key)
		{
			return s_Instance.ContainsKeyInternal(key);
		}
		
		/// <summary>
		/// Return the value corresponding to a key in the lookup table. Replacing the keys in the provided Dictionary with the corresponding value.
		/// Usefull when you need to insert variable values in the text, for example : currentLevel + "/" + levelMax, will return "1/3" if levelMax = 3
		/// </summary>
		/// <param name="key"></param>
		/// <param name="keyValues"></param>
		/// <returns></returns>
		public static string GetValueFormatted(string key, Dictionary<string, string> keyValues)
		{
			return s_Instance.GetValueFormattedInternal(key, keyValues);
		}
		
		/// <summary>
		/// Return the AudioClip assigned with the key, if exist otherwise null.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static AudioClip GetAudio(string key) { return s_Instance.GetAudioInternal(key); }
		
		#endregion
		
		#region Private Functions
		private bool ContainsKeyInternal(string key)
		{
			if (!m_LanguageLoaded) return false;
			
			return m_KeyToString.ContainsKey(key);
		}
		
		private string GetValueInternal(string key)
		{
			// Null or blank keys are returned unchanged, without a warning or any record in the
			// missing keys list.
			if (string.IsNullOrWhiteSpace(key)) return key;
			if (!m_LanguageLoaded) return key;
			
			if(!m_KeyToString.ContainsKey(key))
			{
				Debug.LogWarning($"Key {key} not found for language {LanguageDatabase.instance?.GetLanguageString(m_CurrentLanguage)}.");
				
				// Each missing key is recorded once, however many times it is looked up.
				if(!m_MissingKeys.Contains(key)) m_MissingKeys.Add(key);
				return key;
			}
			
			return m_KeyToString[key];
		}
		
		private string GetValueFormattedInternal(string key, Dictionary<string, string> keyValues)
		{
			var s = GetValueInternal(key);

			// Each placeholder is replaced by the translation of its value, so values should be
			// keys. A value with no entry is inserted as it is and logs a missing key warning.
			// Replacements run in dictionary order, so an earlier replacement can create text that
			// a later placeholder then matches.
			foreach (var kv in keyValues)
			{
				s = s.Replace(kv.Key, GetValue(kv.Value));
			}

			return s;
		}
		
		private AudioClip GetAudioInternal(string key)
		{
			if (!m_LanguageLoaded) return null;
			
			if (!m_KeyToClip.ContainsKey(key))
			{
				Debug.LogWarning($"Audio key {key} not found for language {LanguageDatabase.instance?.GetLanguageString(m_CurrentLanguage)}.");
				
				return null;
			}
			
			return m_KeyToClip[key];
		}
		#endregion
		
		#region Global Method
		/// <summary>
		/// Invokes complete retranslation on all TranslationComponent objects
		/// </summary>
		public static void TranslateTextComponents()
		{
			if(instance == null)
				return;

			instance.OnLanguageChange.Invoke();
		}
		#endregion
		
		#region Unity
		void Awake()
		{
			if (s_Instance == null)
			{
				s_Instance = this;
				DontDestroyOnLoad(s_Instance);
			}
			else
			{
				Debug.LogWarning($"Localization instance error : an instance already exist. The instance set is {s_Instance.gameObject.name}. {gameObject.name} will be destroyed.");
				// Only the component is destroyed; the duplicate's GameObject stays in the scene.
				Destroy(this);
			}
		}
		
		void Start()
		{
			if(LanguageDatabase.instance == null)
			{
				Debug.LogError($"Localization error : LanguageDatabase.instance reference is not set and not found on the project");
				return;
			}
			
			// The saved language wins; the system language is only the default when nothing is
			// stored yet.
			m_CurrentLanguage = (Language)PlayerPrefs.GetInt(__PLAYERPREF_LANGUAGE_KEY, (int)GetSystemLanguage());
			m_LanguageFolder = GetLanguageFolder();
			
			// Only this first load fills the available languages list, because LoadCurrentLanguage
			// clears the flag at the end and later SetLanguage calls leave the list as it is.
			m_SearchingLanguagesList = true;
			m_AvailableLanguages.Clear();
			LoadCurrentLanguage();

			// If no file exists for the saved or system language, fall back to English. That call
			// also saves English and refreshes the text components.
			if(!m_AvailableLanguages.Contains(m_CurrentLanguage)) SetLanguage(Language.en);
		}
		
		void OnDestroy()
		{
		}
		
		/// <summary>
		/// Any system language not listed here falls back to English.
		/// </summary>
		private Language GetSystemLanguage()
		{
			switch (Application.systemLanguage)
			{
				case SystemLanguage.English: return Language.en;
				case SystemLanguage.French: return Language.fr;
				case SystemLanguage.German: return Language.de;
				case SystemLanguage.Spanish: return Language.es;
				case SystemLanguage.Portuguese: return Language.pt;
				case SystemLanguage.Italian: return Language.it;
				case SystemLanguage.Dutch: return Language.nl;
				case SystemLanguage.Hungarian: return Language.hu;
				case SystemLanguage.Russian: return Language.ru;
				case SystemLanguage.Chinese: return Language.zh_cn;
				case SystemLanguage.Korean: return Language.ko_KR;
				default: return Language.en;
			}
		}
		#endregion
		
		#region Language Loader
		/// <summary>
		/// Gets the mapping for the current language
		/// </summary>
		private void LoadCurrentLanguage()
		{
			// The flag stays false unless some file for the current language is read successfully,
			// and lookups return keys until then.
			m_LanguageLoaded = false;
			m_KeyToString.Clear();
			m_KeyToClip.Clear();

			ProcessDirectory(m_LanguageFolder);
			
			// Files in subfolders are loaded after the root folder, and values for the same key
			// replace earlier ones, so subfolder files override the root.
			foreach(string f in m_SubfolderToLoad)
				ProcessDirectory($"{m_LanguageFolder}/{f}");

			// Building avairable langauges debugLog
			string langs = $"Available languages : ";
			foreach (var l in m_AvailableLanguages) langs += l.ToString() + " ";
			Debug.Log(langs);

			// Listeners are invoked even when no file was loaded for the language.
			m_OnLanguageLoaded?.Invoke();
			m_SearchingLanguagesList = false;
		}

		/// <summary>
		/// Probes one path per enum value, named by the database's language string, so files under
		/// other names are never found.
		/// </summary>
		private void ProcessDirectory(string pTargetDirectory)
		{
			foreach(int l in Enum.GetValues(typeof(Language)))
			{
				string c = LanguageDatabase.instance?.GetLanguageString((Language)l);
				
				ProcessFile($"{pTargetDirectory}/{c}.xml");
			}
		}
		
		private void ProcessFile(string path)
		{
			if (!string.Equals(Path.GetExtension(path), ".xml")) return;

			var languageFilename = Path.GetFileNameWithoutExtension(path);
			if (string.IsNullOrEmpty(languageFilename)) return;
			
			var www = UnityWebRequest.Get(path);
			
			// The request is polled in a blocking loop, which stalls the calling thread until the
			// file arrives or fails.
			www.SendWebRequest();
			while (!www.isDone)
				if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
					return;

			if (www.result != UnityWebRequest.Result.Success)
				return;

			// Any successfully fetched file is recorded as available while the list is being
			// built, even if it is not the current language.
			Language c = LanguageDatabase.instance.GetLanguageFromString(languageFilename);
			
			if(m_SearchingLanguagesList)
				if(!m_AvailableLanguages.Contains(c))
					m_AvailableLanguages.Add(c);

			if(!m_CurrentLanguage.Equals(c))
				return;
			
			LoadLanguageFile(path);
		}

		/// <summary>
		/// Reads the language from file and puts it in a dictionary
		/// </summary>
		/// <param name="fileName">the path to the language file</param>
		private void LoadLanguageFile(string fileName, bool overrideValues = true)
		{
			var manager = new LanguageXMLManager();
			if(!manager.Read(fileName))
			{
				Debug.LogError("Failed to read " + fileName);
				return;
			}

			foreach (var data in manager.data)
			{
				//Check we don't have already the key, if so only override if the parameter is true
				if (!m_KeyToString.ContainsKey(data.key))
					m_KeyToString.Add(data.key, data.text);
				else
				{
					if (overrideValues)
						m_KeyToString[data.key] = data.text;
				}

				// A clip is added only once per key, and only for entries marked toSpeech. The
				// first clip found is kept even when later files override the text.
				if (!m_KeyToClip.ContainsKey(data.key) && data.toSpeech)
				{
					// The lookup hash is built from the key plus the file's language name, for
					// example the key and "fr", not from the text itself.
					string hash = AudioDatabase.instance?.GetHash(data.key, manager.language);
					if (AudioDatabase.instance?.Contains(hash) ?? false)
					{
						var clip = AudioDatabase.instance?.GetAudioClip(hash);

						if(clip != null)
							m_KeyToClip.Add(data.key, clip);
					}
					else
					{
						Debug.Log($"Audio clip doesn't found in database for {data.key}");
					}
				}
			}

			m_LanguageLoaded = true;
		}
		#endregion
		
		#region Helpers
		private string GetLanguageFolder()
		{
			return $"{Application.streamingAssetsPath}/{__LANGUAGE_FOLDER}";
		}
		#endregion
	}
}
