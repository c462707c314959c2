/*
 * Checks how MbConfiguration combines and saves the trainer's INI files. Load reads configGui.ini
 * and then configCommon.ini into one configuration. The test first writes ten old backups with
 * rising write times. It then reads values, a registered default, and a changed key, and saves.
 * After reloading, it checks that the changes persisted and that the backup count is still ten.
 * The oldest backup must be gone, a new one holding the GUI file must exist, and configCommon.ini
 * must have exactly one backup.
 */
using System;
using System.IO;
using Quarevo.Configuration;
using Quarevo.Logger;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The trainer's settings: configGui.ini over configCommon.ini, as WFInterfaceApplication loads
	/// them; changed and saved as the admin screen does, each save leaving a timestamped backup.
	/// </summary>
	public class ConfigurationTests
	{
		private static MbConfiguration Load()
		{
			MbConfiguration lConfig = new MbConfiguration();
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + "Config/configGui.ini");
			// The load order matters: configGui.ini goes first, so a key it holds wins over the
			// same key in configCommon.ini.
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + "Config/configCommon.ini");
			return lConfig;
		}

		[Fact]
		public void TheFirstFileHoldingAKeyWinsAndAChangeIsSavedWhereItWasRead()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				string lFolder = MbUtilities.GetAssetsDirectory() + "Config";
				for (int i = 0; i < 10; i++)
				{
					// Ten backups of earlier saves: the oldest one goes when a new one is made.
					string lOld = lFolder + "/configGui_2020010" + i + ".ini";
					File.WriteAllText(lOld, "");
					File.SetLastWriteTimeUtc(lOld, new DateTime(2020, 1, 1 + i));
				}
				MbConfiguration lConfig = Load();
				// The address is read back below as this registered default.
				lConfig.registerDefaultValue("Network", "address", "127.0.0.1");

				Assert.Equal("fr", lConfig.getKeyValue("Locale", "locale"));
				Assert.Equal("Locale", lConfig.getKeyValue("Locale", "localesPath"));
				Assert.Equal(4000, lConfig.getKeyValueAsInt("Network", "port"));
				Assert.Equal("127.0.0.1", lConfig.getKeyValue("Network", "address"));
				Assert.False(lConfig.getKeyValueAsBool("Logger", "printToConsole", true));

				Assert.True(lConfig.setKeyValue("Locale", "localesPath", "Lang"));
				Assert.True(lConfig.setConfigurationKeyValue(lFolder + "/configGui.ini", "Database", "vulcanOnSiteUrl", "http://127.0.0.1"));
				// Returns false for a section neither file holds.
				Assert.False(lConfig.setKeyValue("Nowhere", "key", 1));
				lConfig.save();

				// A fresh configuration loaded from disk, so every check below sees only what save
				// wrote.
				MbConfiguration lBack = Load();
				Assert.Equal("Lang", lBack.getKeyValue("Locale", "localesPath"));
				Assert.Equal("http://127.0.0.1", lBack.getKeyValue("Database", "vulcanOnSiteUrl"));
				Assert.Equal("fr", lBack.getKeyValue("Locale", "locale"));
				string[] lBackups = Directory.GetFiles(lFolder, "configGui_*.ini");
				// Ten old backups plus one new would make eleven; ten remain because the save
				// removed the oldest, the one with i = 0.
				Assert.Equal(10, lBackups.Length);
				Assert.DoesNotContain(lFolder + "/configGui_20200100.ini", lBackups);
				// The new backup is the only one whose name lacks the old prefix, and it must hold
				// the GUI file's text.
				string lNew = Array.Find(lBackups, f => !f.Contains("_2020010"));
				Assert.StartsWith("# GUI", File.ReadAllText(lNew));
				// configCommon.ini had no backups, so exactly one means its save made a backup
				// too.
				Assert.Single(Directory.GetFiles(lFolder, "configCommon_*.ini"));
			}
		}
	}
}
