using System;
using System.IO;
using System.Text;
using Quarevo.Configuration;
using Quarevo.License;
using Quarevo.Logger;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The licence check refuses what is no licence: no file, an empty file and bytes that are not
	/// a signed licence. No valid licence is made here.
	/// </summary>
	public class LicenseTests
	{
		[Fact]
		public void AMissingAnEmptyAndATamperedFileAreRefused()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				var lConfig = new MbConfiguration();
				lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + "License/licence.ini");
				string lFile = MbUtilities.GetAssetsDirectory() + "License/licence.lic";
				var lLicense = new MbLicenseManager(new MbSimpleLicenseImpl());

				Assert.Equal(MbDecodeResult.DR_NONE, lLicense.decodeFromConfiguration(lConfig));
				File.WriteAllText(lFile, "");
				Assert.Equal(MbDecodeResult.DR_NONE, lLicense.decodeFromConfiguration(lConfig));

				// What is no signed licence (not base64; no public key) is refused as invalid, no exception.
				string lStructure = "{\"serializedLicense\": \"{\\\"serialNumber\\\": \\\"1\\\"}\", \"signature\": \"AAAA\", \"xmlPublicKey\": \"\"}";
				foreach (string lTampered in new[] { "not a licence", Convert.ToBase64String(Encoding.UTF8.GetBytes(lStructure)) })
				{
					File.WriteAllText(lFile, lTampered);
					Assert.Equal(MbDecodeResult.DR_INVALID, lLicense.decodeFromConfiguration(lConfig));
				}
			}
		}
	}
}
