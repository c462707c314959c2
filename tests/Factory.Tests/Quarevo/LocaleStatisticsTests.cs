using System;
using System.Collections.Generic;
using Quarevo.Configuration;
using Quarevo.Locale;
using Quarevo.Logger;
using Quarevo.Statistics;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// What WFInterfaceContext builds from its configuration: the locales ([Locale]: the .ini files
	/// of a folder) and the usage statistics ([Statistics]: a file under the user's application
	/// data), with the admin screen's locale change and the time between login and logout.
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

		[Fact]
		public void UsageTimeAddsUpOverLoginsAndOverStarts()
		{
			using (var lHost = new TestHost(typeof(MbLogger)))
			{
				string lWas = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", lHost.Root + "/AppData");
				try
				{
					MbStatistics lStatistics = new MbStatistics(Config());
					Assert.Equal(0, lStatistics.getUsageTime());

					// onUserLogin, then onUserLogout 2.5 s later: whole seconds count.
					long lLoginDate = MbUtilities.GetExecutionTime() - 2500;
					lStatistics.addUsageTime((int)(MbUtilities.GetExecutionTimeSince(lLoginDate) / 1000));
					Assert.Equal(2, lStatistics.getUsageTime());

					MbStatistics lNextStart = new MbStatistics(Config());
					Assert.Equal(2, lNextStart.getUsageTime());
					lNextStart.addUsageTime(3);
					lNextStart.resetUsageTime();
					Assert.Equal(0, new MbStatistics(Config()).getUsageTime());
				}
				finally
				{
					Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", lWas);
				}
			}
		}
	}
}
