/*
 * Checks that a Localization component reads its languages from the LanguageDatabase it is given.
 * StartLocalization registers a scene whose builder creates the database with English then French,
 * adds the component, and writes the database into its private m_LanguageDatabase field. It then
 * loads the scene and steps once. The test expects English as the current language, both languages
 * in the order added, a known key translated, and a missing key returned as its own text while
 * ContainsKey reports it absent.
 */
using System.Collections.Generic;
using Quarevo.Localization;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// 002: the Localization component reads the language XML files under StreamingAssets/Languages
	/// that its LanguageDatabase lists (the choice kept across starts is tested through the sawmill
	/// game: SettingsTests).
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
				// The database is put in place inside the scene builder, before the Engine.Step
				// that follows the load.
				Engine.Set(lLocalization, "m_LanguageDatabase", lDatabase);
			});
			Engine.LoadFirstScene("Game");
			Engine.Step();
			// Stays null if the registered builder did not run, since the lambda is the only place
			// it is assigned.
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
	}
}
