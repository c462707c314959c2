/*
 * Holds the services that one simulator run shares: logger setup, license, network link, sound,
 * standby screen and input cache, all built from a single configuration. The constructor
 * configures the logger and decodes the license before creating the other services, then reads
 * three station configuration file names from the Station section. Those names can be changed
 * through setters and written back with updateConfiguration, which also clears both station
 * references. destroy stops the network connection.
 */
using UnityEngine;

using Quarevo.Application;
using Quarevo.Configuration;
using Quarevo.Device;
using Quarevo.Localization;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.NetworkLink.TCP;
using Quarevo.Sound;

using Factory.License;

namespace Factory.Application
{
    public class WFSimulatorContext : MbContext, MbIConfigurable
    {
        //--------------------------------------------------------------------------------------------------------------
        protected WFLicenseManager mLicenseManager;

        protected MbNetworkLink mNetworkLink;
        protected MbConfiguration mConfManager;
        protected MbSoundManager mSoundManager;
        protected MbInputCache mInputCache;

        protected WFSimulatorStationHeadrig mSimuStationHeadrig;
        protected WFSimulatorStationCanter mSimuStationCanter;

        protected string mConfFileNameHeadrig;
        protected string mConfFileNameHeadrigG4;
        protected string mConfFileNameCanter;

        protected WFStandbyScreen mStandbyManager;

        //--------------------------------------------------------------------------------------------------------------
        public WFSimulatorContext(MbConfiguration pConfig) : base()
        {
            // The logger is set up before anything else, so later log calls, such as the one in
            // loadConfiguration, use this configuration.
            getLogger().loadConfiguration(pConfig);

            mLicenseManager = new WFLicenseManager();
            mLicenseManager.decodeFromConfiguration(pConfig);

            mConfManager = pConfig;
            // The TCP client and the sound manager read the same configuration object that is kept
            // in mConfManager.
            mNetworkLink = new MbTCPAsyncClient(mConfManager);
            mSoundManager = new MbSoundManager(mConfManager);
            // WFStandbyScreen captures Camera.main in its constructor, so the context must be
            // built while a main camera exists.
            mStandbyManager = new WFStandbyScreen();
            mInputCache = new MbInputCache();

            mSimuStationHeadrig = null;
            mSimuStationCanter = null;

            // The station file names are read last; with a null configuration they stay null.
            loadConfiguration(pConfig);
        }

        //--------------------------------------------------------------------------------------------------------------
        public override void destroy()
        {
            // Only the network connection is stopped; the other services are not shut down here.
            mNetworkLink.stopConnection();
        }

        //--------------------------------------------------------------------------------------------------------------
        public WFLicenseManager getLicenseManager()
        {
            return mLicenseManager;
        }

        //--------------------------------------------------------------------------------------------------------------
        public void loadConfiguration(MbConfiguration pConfig)
        {
            if (pConfig != null)
            {
                MbLogger.LogInfo("Loading context informations.");

                // Each key is read from the Station section, and updateConfiguration writes the
                // same three keys back.
                mConfFileNameHeadrig = pConfig.getKeyValue("Station", "headrigConfigurationFile");
                mConfFileNameHeadrigG4 = pConfig.getKeyValue("Station", "headrigG4ConfigurationFile");
                mConfFileNameCanter = pConfig.getKeyValue("Station", "canterConfigurationFile");
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void updateConfiguration(MbConfiguration pConfig)
        {
            if (pConfig != null)
            {
                MbLogger.LogInfo("Updating context informations.");

                // Writes the current names, including any set through the setters, into the
                // configuration object.
                pConfig.setKeyValue("Station", "headrigConfigurationFile", mConfFileNameHeadrig);
                pConfig.setKeyValue("Station", "headrigG4ConfigurationFile", mConfFileNameHeadrigG4);
                pConfig.setKeyValue("Station", "canterConfigurationFile", mConfFileNameCanter);

                // Both station references are cleared once the file names have been written.
                mSimuStationHeadrig = null;
                mSimuStationCanter = null;
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void setConfFileNameHeadrig(string pFileName)
        {
            // The setters only change the stored name; the configuration object sees the change
            // after updateConfiguration.
            mConfFileNameHeadrig = pFileName;
        }

        public string getConfFileNameHeadrig()
        {
            return mConfFileNameHeadrig;
        }

        public void setConfFileNameHeadrigG4(string pFileName)
        {
            mConfFileNameHeadrigG4 = pFileName;
        }

        public string getConfFileNameHeadrigG4()
        {
            return mConfFileNameHeadrigG4;
        }

        public void setConfFileNameCanter(string pFileName)
        {
            mConfFileNameCanter = pFileName;
        }

        public string getConfFileNameCanter()
        {
            return mConfFileNameCanter;
        }

        public WFStandbyScreen getStandbyManager()
        {
            return mStandbyManager;
        }

        //--------------------------------------------------------------------------------------------------------------
        public MbConfiguration getConfManager()
        {
            return mConfManager;
        }

        public MbSoundManager getSoundManager()
        {
            return mSoundManager;
        }

        public MbNetworkLink getNetworkLink()
        {
            return mNetworkLink;
        }

        public MbInputCache getInputCache()
        {
            return mInputCache;
        }
    }
}
