using System.IO;
using Quarevo.Configuration;
using Quarevo.Logger;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The log as WF_GUI starts it (base name "Gui") and its context configures it ([Logger]):
	/// lines under the level are dropped, and a full file rolls over to Gui.log.1, Gui.log.2, ...
	/// </summary>
	public class LoggerTests
	{
		[Fact]
		public void ConfiguredLevelFiltersAndFullFilesRollOver()
		{
			using (var lHost = new TestHost(typeof(MbLogger)))
			{
				int lConsole = 0;
				Application.LogCallback lCount = (c, s, t) => lConsole++;
				Application.logMessageReceived += lCount;
				try
				{
					var lFiles = (MbRotatingFileOnDisk)MbLogger.Get().getFileSystem();
					string lFolder = Path.Combine(lHost.Root, "Logs");
					lFiles.setLogFileDirectory(lFolder);
					lFiles.setMaxLogFile(3);
					lFiles.setMaxLogFileSize(80);
					MbLogger.Get().getFileSystem().setLogFileBaseName("Gui");
					MbConfiguration lConfig = new MbConfiguration();
					lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + "Config/configGui.ini");
					MbLogger.Get().loadConfiguration(lConfig);
					lConsole = 0;

					MbLogger.LogInfo("dropped");
					for (int i = 1; i <= 5; i++) MbLogger.LogWarning("w" + i);
					MbLogger.LogDebug("dropped");
					lFiles.setMaxLogFile(3); // closes the file

					// Each line is about 50 bytes: a file takes two lines before it is full. The first
					// line is the logger's own, written before the level was read.
					Assert.EndsWith("] - LSL_WARNING - w5", File.ReadAllText(lFolder + "/Gui.log").Trim());
					Assert.Equal(2, File.ReadAllLines(lFolder + "/Gui.log.1").Length);
					Assert.EndsWith("w3", File.ReadAllText(lFolder + "/Gui.log.1").Trim());
					Assert.Contains("LSL_INFO - Loading logger", File.ReadAllText(lFolder + "/Gui.log.2"));
					Assert.False(File.Exists(lFolder + "/Gui.log.3"));
					Assert.Equal(0, lConsole);

					lConfig.setKeyValue("Logger", "printToConsole", true);
					MbLogger.Get().loadConfiguration(lConfig);
					MbLogger.LogError("shown");
					Assert.Equal(1, lConsole);
				}
				finally
				{
					Application.logMessageReceived -= lCount;
					TestHost.ClearStatics(typeof(MbLogger));
				}
			}
		}
	}
}
