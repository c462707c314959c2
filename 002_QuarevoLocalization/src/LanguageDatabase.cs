using System.Collections.Generic;
using UnityEngine;

namespace Quarevo.Localization
{
	/// <summary>
	/// Asset listing the languages the project ships: for each one its display name, the stem of
	/// its XML file under StreamingAssets/Languages and its flag. The first enabled instance
	/// becomes the static instance.
	/// </summary>
	[System.Serializable]
	[CreateAssetMenu(fileName = "LanguageDatabase", menuName = "Localization/Language database")]
	public class LanguageDatabase : ScriptableObject
	{
		private static LanguageDatabase s_Instance;

		public static LanguageDatabase instance => s_Instance;

		[System.Serializable]
		public class LanguageData
		{
			public Language LanguageEnum;
			public string DisplayName;
			public string FileName;
			public Sprite Icon;
		}

		[SerializeField]
		private List<LanguageData> m_Languages = new List<LanguageData>();
		public List<LanguageData> languages => m_Languages;

		private void OnEnable()
		{
			if (s_Instance == null) s_Instance = this;
		}

		private void OnDisable()
		{
			if (s_Instance == this) s_Instance = null;
		}

		/// <summary>
		/// The language's display name; the enum name when the language is not listed.
		/// </summary>
		public string GetValue(Language language)
		{
			var data = m_Languages.Find(x => x.LanguageEnum == language);
			return string.IsNullOrEmpty(data?.DisplayName) ? language.ToString() : data.DisplayName;
		}

		/// <summary>
		/// The stem of the language's XML file; the enum name when the language is not listed.
		/// </summary>
		public string GetLanguageString(Language language)
		{
			var data = m_Languages.Find(x => x.LanguageEnum == language);
			return string.IsNullOrEmpty(data?.FileName) ? language.ToString() : data.FileName;
		}

		/// <summary>
		/// The language whose file stem (or enum name) is given; English when none matches.
		/// </summary>
		public Language GetLanguageFromString(string language)
		{
			foreach (Language l in System.Enum.GetValues(typeof(Language)))
				if (GetLanguageString(l).Equals(language)) return l;
			return Language.en;
		}
	}
}
