using System.Collections.Generic;
using Quarevo.Localization;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// 002: the Localization component reads the language XML files under StreamingAssets/Languages
	/// that its LanguageDatabase lists, and keeps the player's choice in PlayerPrefs.
	/// </summary>
	public class LocalizationTests
	{
		private static Localization StartLocalization()
		{
			Localization lLocalization = null;
			Engine.RegisterScene(0, "Game", () =>
			{
				var lDatabase = ScriptableObject.CreateInstance<LanguageDatabase>();
				lDatabase.languages.Add(new LanguageDatabase.LanguageData { LanguageEnum = Language.en, DisplayName = "English", FileName = "en" });
				lDatabase.languages.Add(new LanguageDatabase.LanguageData { LanguageEnum = Language.fr, DisplayName = "Français", FileName = "fr" });
				lLocalization = new GameObject("Localization").AddComponent<Localization>();
				Engine.Set(lLocalization, "m_LanguageDatabase", lDatabase);
			});
			Engine.LoadFirstScene("Game");
			Engine.Step();
			return lLocalization;
		}

		[Fact]
		public void ReadsKeysOfTheCurrentLanguageAndReturnsAMissingKeyItself()
		{
			using (new TestHost(typeof(Localization), typeof(LanguageDatabase)))
			{
				var lLocalization = StartLocalization();

				Assert.Equal(Language.en, lLocalization.currentLanguage);
				Assert.Equal(new List<Language> { Language.en, Language.fr }, lLocalization.availableLanguages);
				Assert.Equal("Hello", Localization.GetValue("HELLO"));
				Assert.Equal("NO_SUCH_KEY", Localization.GetValue("NO_SUCH_KEY"));
				Assert.False(Localization.ContainsKey("NO_SUCH_KEY"));
			}
		}

		[Fact]
		public void ALanguageChangeIsKeptForTheNextStart()
		{
			using (new TestHost(typeof(Localization), typeof(LanguageDatabase)))
			{
				var lLocalization = StartLocalization();
				int lChanges = 0;
				lLocalization.OnLanguageChange.AddListener(() => lChanges++);

				lLocalization.SetLanguage(Language.fr);
				Assert.Equal("Bonjour", Localization.GetValue("HELLO"));
				Assert.Equal(1, lChanges);

				// A language with no file is not kept: the saved choice stays French.
				lLocalization.SetLanguage(Language.de);
				Assert.Equal("HELLO", Localization.GetValue("HELLO"));

				Engine.Reset();
				TestHost.ClearStatics(typeof(Localization));
				TestHost.ClearStatics(typeof(LanguageDatabase));
				Application.SetPaths(Application.dataPath, Application.persistentDataPath);
				StartLocalization();
				Assert.Equal(Language.fr, Localization.GetLanguage());
				Assert.Equal("Bonjour", Localization.GetValue("HELLO"));
			}
		}
	}
}
