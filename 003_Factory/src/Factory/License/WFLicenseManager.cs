/*
 * Grants feature rights by calling the base hasRight with one domain constant per equipment, and
 * reads the host and cloud flag from whatever getVulcanLicense returns, over a simple license
 * implementation built in the constructor.
 */
namespace Factory.License
{
	using Quarevo.License;
	using Quarevo.Vulcan;

	using static WFComConstants;

	public class WFLicenseManager : MbLicenseManager
	{
		public WFLicenseManager() : base(new MbSimpleLicenseImpl()) 
		{

		}

		public bool hasRightsForCanter()
		{
			return hasRight(DomainCANTER);
		}

		public bool hasRightsForHeadrig()
		{
			return hasRight(DomainHEADRIG);
		}

		public bool hasRightsForHeadrigG4()
		{
			return hasRight(DomainHEADRIG_G4);
		}

		public string getVulcanHost()
		{
			return getVulcanLicense().getHost();
		}

		public bool isVulcanOnCloud()
		{
			return getVulcanLicense().isOnCloud();
		}
	}
}
