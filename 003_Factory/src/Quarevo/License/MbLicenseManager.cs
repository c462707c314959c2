/*
 * Wraps an MbILicenseImpl and loads a license from a configuration entry, a file path or raw text,
 * each path narrowing down to decode, which hands non-empty text to the wrapped implementation.
 * Every entry point first resets the stored decode result, so getDecodeResult reports only the
 * most recent attempt. After a successful configuration load it may switch the Vulcan license to
 * on-site mode, and it logs the license details. All other queries, such as rights, dates and
 * identifiers, go unchanged to the wrapped implementation, so they reflect whatever state it holds
 * after its last decode or release.
 */
using Quarevo.Configuration;
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using System;

namespace Quarevo.License
{
    /// <summary>
    /// Implements the same interface it wraps, so a manager can stand wherever an MbILicenseImpl is
    /// expected while adding logging and result tracking around it.
    /// </summary>
    public class MbLicenseManager : MbILicenseImpl
    {
        //==============================================================================
        // INTERNAL
        //==============================================================================
        protected MbILicenseImpl mImpl;
        /// <summary>
        /// Result of the last decode made through this manager; it is DR_NONE until a decode
        /// reaches the wrapped implementation, and again after release.
        /// </summary>
        protected MbDecodeResult mDecodeResult;

        //==============================================================================
        // PUBLIC
        //==============================================================================
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pImpl"></param>
        public MbLicenseManager(MbILicenseImpl pImpl)
        {
            mImpl = pImpl;
            mDecodeResult = MbDecodeResult.DR_NONE;
        }

        /// <summary>
        /// Get last decode result
        /// </summary>
        /// <returns></returns>
        public MbDecodeResult getDecodeResult()
        {
            return mDecodeResult;
        }

        /// <summary>
        /// Decode the license given by the configuration
        /// </summary>
        /// <param name="pConfig"></param>
        /// <returns></returns>
        public MbDecodeResult decodeFromConfiguration(MbConfiguration pConfig)
        {
            // Reset decode result
            mDecodeResult = MbDecodeResult.DR_NONE;

            // Try to find the license file given by the configuration
            if (pConfig != null)
            {
                // The license file path is relative to the assets directory
                String lLicenseFilePath = MbUtilities.GetAssetsDirectory() + pConfig.getKeyValue("License", "licenseFile");
                // The assets directory and the configured value are joined by plain concatenation,
                // so any separator must already be in one of them; a file that does not exist
                // leaves the result at DR_NONE.
                mDecodeResult = decodeFromFilePath(lLicenseFilePath);
            }

            // Enable on-site vulcan mode when given by the configuration
            if (mDecodeResult == MbDecodeResult.DR_OK &&
                !getVulcanLicense().isOnCloud() &&
                pConfig.hasKey("Database", "vulcanOnSiteUrl"))
            {
                // Reached only when decoding succeeded, the license is not in cloud mode and the
                // Database section has the key; pConfig cannot be null here because a null
                // configuration leaves the result at DR_NONE and short-circuits the condition.
                String lOnSiteHost = pConfig.getKeyValue("Database", "vulcanOnSiteUrl");
                if (!string.IsNullOrEmpty(lOnSiteHost))
                {
                    // An empty value is skipped, which leaves the Vulcan license in the mode it
                    // was decoded with.
                    getVulcanLicense().enableOnSiteMode(lOnSiteHost);
                }
            }

            // Print informations about current license
            if (mDecodeResult == MbDecodeResult.DR_OK)
            {
                // Logged after the on-site switch, so the host shown is the on-site host whenever
                // that mode was enabled.
                MbLogger.LogInfo("License: {" + mImpl.getVersion() + "} {" + mImpl.getLicenseeName() + "} {" + mImpl.getSerial() + "} {" + getExpirationDate().ToShortDateString() + "} {" + mImpl.getVulcanLicense().getMode().ToString() + " " + mImpl.getVulcanLicense().getHost() + "}");
            }
            else
            {
                MbLogger.LogError("Invalid license - " + mDecodeResult.ToString());
            }

            return mDecodeResult;
        }

        /// <summary>
        /// Decode the license given by a file path
        /// </summary>
        /// <param name="pLicenseFilePath"></param>
        /// <returns></returns>
        public MbDecodeResult decodeFromFilePath(string pLicenseFilePath)
        {
            // Reset decode result
            mDecodeResult = MbDecodeResult.DR_NONE;

            // Validate the license file
            if (MbUtilities.ExistsFile(pLicenseFilePath))
            {
                // Decode the content
                mDecodeResult = decode(MbUtilities.ReadFileContent(pLicenseFilePath));
            }

            // Return the last decode result
            return mDecodeResult;
        }

        /// <summary>
        /// Decode a given license
        /// </summary>
        /// <param name="pLicense"></param>
        /// <returns></returns>
        public MbDecodeResult decode(string pLicense)
        {
            // Reset decode result
            mDecodeResult = MbDecodeResult.DR_NONE;

            // Validate the license data
            if (!string.IsNullOrEmpty(pLicense))
            {
                MbLogger.LogInfo("Decoding license");
                // The wrapped implementation does all parsing and validation; its result becomes
                // this manager's last result.
                mDecodeResult = mImpl.decode(pLicense);
                return mDecodeResult; // Return the result
            }

            MbLogger.LogError("The given license is empty");
            // Null or empty text never reaches the wrapped implementation and reports DR_NONE
            // rather than a failure code.
            return mDecodeResult; // Return the license decode failed by default

        }

        /// <summary>
        /// Check if the last decoded license has right on a given domain
        /// </summary>
        /// <param name="pDomain"></param>
        /// <returns></returns>
        public bool hasRight(MbDomain pDomain)
        {
            return mImpl.hasRight(pDomain);
        }

        /// <summary>
        /// Check if the last decoded license has right on a given exercise
        /// </summary>
        /// <param name="pExercise"></param>
        /// <returns></returns>
        public bool hasRight(MbExercise pExercise)
        {
            return mImpl.hasRight(pExercise);
        }

        /// <summary>
        /// Reset license properties
        /// </summary>
        public void release()
        {
            MbLogger.LogInfo("Releasing license");
            // Clears the wrapped implementation's state before the local result, so later rights
            // checks see the released license.
            mImpl.release();

            // Reset decode result
            mDecodeResult = MbDecodeResult.DR_NONE;
        }

        /// <summary>
        /// Get license version
        /// </summary>
        public string getVersion()
        {
            return mImpl.getVersion();
        }

        /// <summary>
        /// Get license hardware key
        /// </summary>
        public string getHK()
        {
            return mImpl.getHK();
        }

        /// <summary>
        /// Get the licensee organization name
        /// </summary>
        public string getLicenseeName()
        {
            return mImpl.getLicenseeName();
        }

        /// <summary>
        /// Get the license serial number
        /// </summary>
        public string getSerial()
        {
            return mImpl.getSerial();
        }

        /// <summary>
        /// Get vulcan license created based on given information at license file
        /// </summary>
        public MbVulcanLicense getVulcanLicense()
        {
            return mImpl.getVulcanLicense();
        }

        /// <summary>
        /// Get the expiration date of the current loaded license
        /// </summary>
        public DateTime getExpirationDate()
        {
            return mImpl.getExpirationDate();
        }

        /// <summary>
        /// Get days count until the actual license expiration date
        /// </summary>
        /// <returns></returns>
        public int getDaysLeft()
        {
            // Subtracting the current local time gives a TimeSpan whose Days part truncates toward
            // zero: 2 days 20 hours left gives 2, and 1 day 6 hours past expiry gives -1.
            TimeSpan lDaysLeft = getExpirationDate() - DateTime.Now;
            return lDaysLeft.Days;
        }

        /// <summary>
        /// Check if the license is expired
        /// </summary>
        public bool isExpired()
        {
            return mImpl.isExpired();
        }
    }
}
