using System.Collections.Generic;
using Quarevo.Configuration;
using Quarevo.Locale;
using Quarevo.Logger;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// What WFInterfaceContext builds from its configuration: the locales ([Locale]: the .ini files
	/// of a folder), with the admin screen's locale change (the usage statistics are tested through
	/// the trainer: TrainerTests).
	/// </summary>
	public class LocaleStatisticsTests
	{
		private static MbConfiguration Config()
		{
			MbConfiguration lConfig = new MbConfiguration();
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + "Config/configGui.ini");
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + "Config/configCommon.ini");
			return lConfig;
		}

		[Fact]
		public void TheConfiguredLocaleIsLoadedAndAChosenOneIsWrittenBack()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				MbConfiguration lConfig = Config();
				MbLocale lLocale = new MbLocale(lConfig);

				Assert.Equal("fr", lLocale.getLoadedLocale());
				Assert.Equal("Bonjour", lLocale.getValue("HELLO"));
				List<string> lAvailable = lLocale.getAvailableLocales();
				lAvailable.Sort();
				Assert.Equal(new List<string> { "en", "fr" }, lAvailable);

				Assert.False(lLocale.loadLocale("de"));
				Assert.True(lLocale.loadLocale("en"));
				Assert.Equal("Saw = cut", lLocale.getValue("TITLE"));
				Assert.Equal(string.Empty, lLocale.getValue("NO_KEY"));
				lLocale.updateConfiguration(lConfig);
				Assert.Equal("en", lConfig.getKeyValue("Locale", "locale"));
			}
		}
	}
}
