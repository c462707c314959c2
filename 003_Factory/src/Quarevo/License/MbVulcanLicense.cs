/*
 * Holds the Vulcan connection settings taken from a license: activation key, client, cloud host,
 * account limit, expiration and a mode. The mode starts as on-cloud or embedded; an embedded
 * license can switch to on-site with a separate host and back, while a cloud license refuses both
 * switches. getHost follows the mode and returns the on-site host only in on-site mode, while
 * getFallbackHost always returns the host from the license. decode builds an instance from a
 * six-field comma-separated string and falls back to an empty instance.
 */
using System;

namespace Quarevo.License
{
    public class MbVulcanLicense
    {
        //==============================================================================
        // INTERNAL VARIABLES
        //==============================================================================
        protected string mAK;
        protected string mClient;
        protected string mHost;
        /// <summary>
        /// Set only through enableOnSiteMode; empty in every other state.
        /// </summary>
        protected string mOnSiteHost;
        protected MbVulcanMode mMode;
        protected int mMaxAccount;
        protected DateTime mExpirationDate;

        //==============================================================================
        // PUBLIC
        //==============================================================================
        /// <summary>
        /// Constructor
        /// </summary>
        public MbVulcanLicense()
        {
            release();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MbVulcanLicense(string pAK, string pClient, string pHost, bool pIsOnCloud, int pMaxAccount, DateTime pExpirationDate)
        {
            mAK = pAK;
            mClient = pClient;
            mHost = pHost;
            mOnSiteHost = string.Empty;
            // The constructor never yields on-site mode; that mode comes only from
            // enableOnSiteMode.
            mMode = pIsOnCloud ? MbVulcanMode.VULCAN_ON_CLOUD : MbVulcanMode.VULCAN_EMBEDDED;
            mMaxAccount = pMaxAccount;
            mExpirationDate = pExpirationDate;
        }

        /// <summary>
        /// Get the given activation key by license
        /// </summary>
        /// <returns></returns>
        public string getAK()
        {
            return mAK;
        }

        /// <summary>
        /// Get the lincensee client name
        /// </summary>
        /// <returns></returns>
        public string getClient()
        {
            return mClient;
        }

        /// <summary>
        /// Get the host to use with vulcan queries
        /// </summary>
        /// <returns></returns>
        public string getHost()
        {
            if (isOnSite())
            {
                // In on-site mode the configured on-site host replaces the license host, which
                // stays available through getFallbackHost.
                return mOnSiteHost;
            }
            
            return mHost;
        }

        /// <summary>
        /// Get the fallback host to use with vulcan queries (the cloud host)
        /// </summary>
        /// <returns></returns>
        public string getFallbackHost()
        {
            return mHost;
        }

        /// <summary>
        /// Enable vulcan queries using onsite host
        /// </summary>
        /// <param name="pHost"></param>
        /// <returns></returns>
        public bool enableOnSiteMode(string pHost)
        {
            // Validate
            if (!isOnCloud() && !string.IsNullOrEmpty(pHost))
            {
                // Cloud mode or an empty host leaves the state untouched and returns false; an
                // embedded or already on-site license takes the new host.
                mOnSiteHost = pHost;
                mMode = MbVulcanMode.VULCAN_ON_SITE;
                return true;
            }

            // Invalid always on cloud mode
            return false;
        }

        /// <summary>
        /// Disable the onsite vulcan queries
        /// </summary>
        public void disableOnSiteMode()
        {
            // Cloud licenses keep their mode; any other license returns to embedded, even if
            // on-site was never enabled.
            if (!isOnCloud())
            {
                mOnSiteHost = string.Empty;
                mMode = MbVulcanMode.VULCAN_EMBEDDED;
            }
        }

        /// <summary>
        /// Check if the vulcan queries are on site
        /// </summary>
        /// <returns></returns>
        public bool isOnSite()
        {
            return mMode == MbVulcanMode.VULCAN_ON_SITE;
        }

        /// <summary>
        /// Check if the vulcan queries are on cloud
        /// </summary>
        /// <returns></returns>
        public bool isOnCloud()
        {
            return mMode == MbVulcanMode.VULCAN_ON_CLOUD;
        }

        /// <summary>
        /// Get the current vulcan mode
        /// </summary>
        /// <returns></returns>
        public MbVulcanMode getMode()
        {
            return mMode;
        }

        /// <summary>
        /// Get the expiration date of the current loaded license
        /// </summary>
        public DateTime getExpirationDate()
        {
            return mExpirationDate;
        }

        /// <summary>
        /// Check if the vulcan license is expired
        /// </summary>
        public bool isExpired()
        {
            return mExpirationDate < DateTime.Now;
        }

        /// <summary>
        /// Reset license properties
        /// </summary>
        public void release()
        {
            mAK = string.Empty;
            mClient = string.Empty;
            mHost = string.Empty;
            mOnSiteHost = string.Empty;
            mMode = MbVulcanMode.VULCAN_EMBEDDED;
            mMaxAccount = 0;
            // An expiration equal to the release time makes isExpired true right after a release
            // or after the parameterless constructor.
            mExpirationDate = DateTime.Now;
        }

        /// <summary>
        /// Decode vulcan license
        /// </summary>
        /// <param name="pContent"></param>
        /// <returns></returns>
        public static MbVulcanLicense decode(string pContent)
        {
            // Split each encoded part with comma
            string[] lLicenseContentSplitByComma = pContent.Split(',');

            // Valid content
            if (lLicenseContentSplitByComma.Length == 6)
            {
                // Fields in order are activation key, client, host, cloud flag, account limit and
                // a seconds timestamp: "k,c,h,1,5,1700000000" gives a cloud license with limit 5,
                // and a flag of 0 gives embedded. Any other field count, such as five or seven,
                // returns an empty embedded instance, and non-numeric values in the last three
                // fields throw from Convert.ToInt32 without being caught here.
                return new MbVulcanLicense(
                    lLicenseContentSplitByComma[0],
                    lLicenseContentSplitByComma[1],
                    lLicenseContentSplitByComma[2],
                    (Convert.ToInt32(lLicenseContentSplitByComma[3]) >= 1) ? true : false,
                    Convert.ToInt32(lLicenseContentSplitByComma[4]),
                    getDateTimeFromTimestamp(Convert.ToInt32(lLicenseContentSplitByComma[5]))
                );
            }

            // Invalid content
            return new MbVulcanLicense();
        }

        //==============================================================================
        // PROTECTED
        //==============================================================================
        /// <summary>
        /// Get DateTime object from timestamp from javascript implementation
        /// </summary>
        protected static DateTime getDateTimeFromTimestamp(int pTimeStamp)
        {
            // The value is passed on as seconds; Convert.ToInt32 on an int leaves it unchanged.
            return MbDateTime.Local(Convert.ToInt32(pTimeStamp));
        }
    }
}
