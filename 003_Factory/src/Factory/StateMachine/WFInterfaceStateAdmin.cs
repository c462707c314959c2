/*
 * Drives the admin screen by relaying data between the UI and the network link and by applying the
 * settings the UI sends back. On each update it first drains specific network messages, then
 * specific UI messages, popping each message ID at most once per pass, and it always returns
 * SL_NONE, so this state never requests a transition itself. A page-loaded UI message triggers a
 * configuration request. BuildData packs the reply into a UI_MSG_ADMIN_DATA_CHANGED payload, and
 * when the same message ID comes back from the UI, ExtractData unpacks it before it is applied,
 * saved and forwarded over the network.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Factory.Application;
using Factory.Network;
using Factory.StationConfig;
using Factory.UI;
using Quarevo.License;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.Tools;
using Quarevo.UI;

namespace Factory.StateMachine
{
    //---------------------------------------------------
    public class WFInterfaceStateAdmin : WFInterfaceStateAdapter
    {
        //---------------------------------------------------
        public WFInterfaceStateAdmin(): base( WFInterfaceStatesList.SL_ADMIN_HOME ) { }

        //---------------------------------------------------
        protected override WFInterfaceStatesList updateImpl(WFInterfaceContext pContext)
        {
            // The network queue is handled before the UI queue, so a configuration reply that
            // arrives in the same pass as a UI edit is pushed to the UI first.
            if( pContext.getNetworkLink().hasMessages() == true )
            {
                // The same variable is reused for both network pops; each assignment overwrites
                // the previous one, so it must not be read after the next pop.
                MbNetworkMessage lMessage = null;
                // This is the reply to the request sent when the UI reports the page loaded (see
                // the UI_MSG_PAGE_LOADED branch below).
                if( ( lMessage = pContext.getNetworkLink().popMessage( NET_MSG_GET_CONFIGURATION.ID ) ) != null )
                {
                    // These locals start empty or null, and ExtractData fills them through ref.
                    string               lHeadrigConfFile       = string.Empty;
                    WFHeadrigStationConfig.WFSet lHeadrigConfigSet      = null;
                    string               lHeadrigG4ConfFile     = string.Empty;
                    WFHeadrigG4StationConfig.WFSet lHeadrigG4ConfigSet     = null;
                    string               lCanterConfFile        = string.Empty;
                    WFCanterStationConfig.WFSet    lCanterConfigSet       = null;
                    
                    // ExtractData fills the station config sets and their file names for headrig,
                    // headrig G4 and canter in one call.
                    NET_MSG_GET_CONFIGURATION.ExtractData( lMessage, ref lHeadrigConfigSet, ref lHeadrigConfFile, ref lHeadrigG4ConfigSet, ref lHeadrigG4ConfFile, ref lCanterConfigSet, ref lCanterConfFile );
                    // The device configuration page is read from disk again on every configuration
                    // reply, so edits to that file show up the next time the page loads.
                    string lDeviceConfPageContent = this.getDeviceConfPageContent(pContext);
                    
                    // License, locale, screen layout, station configurations, local IP address,
                    // usage time and page content are all combined into a single payload for the
                    // UI.
                    pContext.getUIManager().sendMessage( 
                        new MbUIMessage( 
                            WFUIMessages.UI_MSG_ADMIN_DATA_CHANGED.Val(), 
                            UI_MSG_ADMIN_DATA_CHANGED.BuildData(
                                pContext.getLicenseManager(), 
                                pContext.getLocaleManager().getAvailableLocales(), 
                                pContext.getLocaleManager().getLoadedLocale(), 
                                pContext.getScreenNavigationPosition(), pContext.getScreenDivisionPosition(),
                                lHeadrigConfigSet, lHeadrigConfFile, lHeadrigG4ConfigSet, lHeadrigG4ConfFile, lCanterConfigSet, lCanterConfFile, 
                                MbUtilities.GetLocalIPAddress(), 
                                pContext.getStatistics().getUsageTime(),
                                lDeviceConfPageContent
                        ) ) );
                }

                // The UI is told the data was saved only once the network side acknowledges the
                // update sent by the UI_MSG_ADMIN_DATA_CHANGED branch below, not when the local
                // save finishes.
                if( ( lMessage = pContext.getNetworkLink().popMessage( NET_MSG_UPDATE_CONFIGURATION_ACK.ID ) ) != null )
                {
                    // This message carries no payload.
                    pContext.getUIManager().sendMessage( 
                        new MbUIMessage( WFUIMessages.UI_MSG_ADMIN_DATA_SAVED.Val() ) );
                }    
            }

            // Each UI message type below is checked independently, so several different requests
            // can be served in one pass.
            if( pContext.getUIManager().hasMessages() == true )
            {
                // This variable shadows nothing; it is a separate UI-message variable scoped to
                // this block and reused by every pop below.
                MbUIMessage lMessage = null;

                // Connecting and disconnecting happen here directly, while the toggle below only
                // posts one of these two messages.
                if( ( lMessage = pContext.getUIManager().popMessage( WFUIMessages.UI_MSG_ADMIN_DB_CONNECT.Val() ) ) != null )
                {
                    // The connection state is read right after startConnection, so the result
                    // depends on startConnection having finished its attempt by the time it
                    // returns.
                    pContext.getDBManager().startConnection();

                    if( pContext.getDBManager().isConnected() == true )
                    {   
                        // When the database is reachable the default view reloads its resource;
                        // otherwise the UI receives UI_MSG_ADMIN_DB_CONNECT_FAILED.
                        pContext.getUIManager().getDefaultView().reloadResource();
                    }
                    else
                    {
                        pContext.getUIManager().sendMessage( 
                            new MbUIMessage( WFUIMessages.UI_MSG_ADMIN_DB_CONNECT_FAILED.Val() ) );
                    }
                }

                if( ( lMessage = pContext.getUIManager().popMessage( WFUIMessages.UI_MSG_ADMIN_DB_DISCONNECT.Val() ) ) != null )
                {
                    // No result is reported back to the UI after a disconnect.
                    pContext.getDBManager().stopConnection();                    
                }

                // The toggle picks the opposite of the current connection state and expresses it
                // as a connect or disconnect UI message instead of calling the DB manager itself.
                if( ( lMessage = pContext.getUIManager().popMessage( WFUIMessages.UI_MSG_ADMIN_DB_TGL.Val() ) ) != null )
                {
                    // For example, connected leads to UI_MSG_ADMIN_DB_DISCONNECT and disconnected
                    // leads to UI_MSG_ADMIN_DB_CONNECT.
                    if( pContext.getDBManager().isConnected() )
                    {
                        pContext.getUIManager().sendMessage( 
                            new MbUIMessage( WFUIMessages.UI_MSG_ADMIN_DB_DISCONNECT.Val() ) );
                    }
                    else
                    {
                        pContext.getUIManager().sendMessage( 
                            new MbUIMessage( WFUIMessages.UI_MSG_ADMIN_DB_CONNECT.Val() ) );
                    }
                }
            
                // The UI sends back the edited admin data under the same message ID that carried
                // the data to it.
                if( ( lMessage = pContext.getUIManager().popMessage( WFUIMessages.UI_MSG_ADMIN_DATA_CHANGED.Val() ) ) != null )
                {
                    // These defaults (embedded mode, navigation LEFT, division RIGHT) hold only
                    // until ExtractData overwrites every one of them.
                    string lCurrentLocale         = string.Empty;
                    MbVulcanMode lVulcanMode               = MbVulcanMode.VULCAN_EMBEDDED;
                    string lVulcanUrl                      = string.Empty;
                    WFConstants.ScreenStationPosition lScreenNavPos = WFConstants.ScreenStationPosition.LEFT;
                    WFConstants.ScreenStationPosition lScreenDivPos = WFConstants.ScreenStationPosition.RIGHT;
                    string               lHeadrigConfFile       = string.Empty;
                    string               lHeadrigG4ConfFile     = string.Empty;
                    string               lCanterConfFile        = string.Empty;
                    // Each station type comes with a kept set and a removed set, so the network
                    // side can learn about deletions as well as the current entries.
                    WFHeadrigStationConfig.WFSet lHeadrigConfigSet = null, lRemovedHeadrigConfigSet = null;
                    WFHeadrigG4StationConfig.WFSet lHeadrigG4ConfigSet = null, lRemovedHeadrigG4ConfigSet = null;
                    WFCanterStationConfig.WFSet lCanterConfigSet = null, lRemovedCanterConfigSet = null;

                    // ExtractData creates new set objects, so the null initial values are always
                    // replaced.
                    UI_MSG_ADMIN_DATA_CHANGED.ExtractData( 
                        lMessage.getContent(), 
                        ref lCurrentLocale, 
                        ref lVulcanMode, ref lVulcanUrl,
                        ref lScreenNavPos, ref lScreenDivPos,
                        ref lHeadrigConfigSet, ref lRemovedHeadrigConfigSet, ref lHeadrigConfFile, 
                        ref lHeadrigG4ConfigSet, ref lRemovedHeadrigG4ConfigSet, ref lHeadrigG4ConfFile, 
                        ref lCanterConfigSet, ref lRemovedCanterConfigSet, ref lCanterConfFile );

                    // The Vulcan mode can only be changed locally when the license is not on
                    // cloud; in the cloud case the mode and URL from the UI are ignored.
                    MbVulcanLicense lVulcanLicense = pContext.getLicenseManager().getVulcanLicense();
                    if( lVulcanLicense.isOnCloud() == false )
                    {
                        // In embedded mode the URL from the UI is not used at all.
                        if( lVulcanMode == MbVulcanMode.VULCAN_EMBEDDED )
                        {
                            // A change is applied only when the requested mode differs from the
                            // license's current mode, so resending the same settings does nothing
                            // here.
                            if( lVulcanMode != lVulcanLicense.getMode() )
                            {
                                // After leaving on-site mode, the stored on-site URL in the
                                // Database section of the GUI config file is cleared so it does
                                // not persist as a setting.
                                lVulcanLicense.disableOnSiteMode();
                                MbLogger.LogWarning( "Vulcan: mode has changed - running " + lVulcanMode + " mode on " + lVulcanLicense.getHost() );
                                pContext.getConfManager().setConfigurationKeyValue( MbUtilities.GetAssetsDirectory() + WFConstants.C_GUI_CONFIG_FILE, "Database", "vulcanOnSiteUrl", string.Empty );
                            }
                        }
                        else if( lVulcanMode == MbVulcanMode.VULCAN_ON_SITE )
                        {
                            // For on-site mode, a change of URL alone is enough to apply it. For
                            // example, the license is on-site at one host and the UI sends on-site
                            // with another host, so enableOnSiteMode runs again.
                            if( lVulcanMode != lVulcanLicense.getMode() || lVulcanUrl != lVulcanLicense.getHost() )
                            {
                                // The value written to the config file is read back from the
                                // license after enableOnSiteMode, not taken straight from the UI
                                // string.
                                lVulcanLicense.enableOnSiteMode( lVulcanUrl );
                                MbLogger.LogWarning( "Vulcan: mode has changed - running " + lVulcanMode + " mode on " + lVulcanLicense.getHost() );
                                pContext.getConfManager().setConfigurationKeyValue( MbUtilities.GetAssetsDirectory() + WFConstants.C_GUI_CONFIG_FILE, "Database", "vulcanOnSiteUrl", lVulcanLicense.getHost() );
                            }
                        }
                    }
                    //----
                    
                    pContext.setScreenNavigationPosition( lScreenNavPos );
                    // The screen positions and the locale are set on the context and the locale
                    // manager before each component is handed the configuration manager below.
                    pContext.setScreenDivisionPosition( lScreenDivPos );
                    pContext.getLocaleManager().loadLocale( lCurrentLocale );

                    // The context, the locale manager and the DB manager each receive the
                    // configuration manager before save is called, so whatever they put into it is
                    // included in the saved file.
                    pContext.updateConfiguration( pContext.getConfManager() );
                    pContext.getLocaleManager().updateConfiguration( pContext.getConfManager() );
                    pContext.getDBManager().updateConfiguration( pContext.getConfManager() );

                    // This saves the local settings; the station configurations are not part of
                    // this save but are sent over the network next.
                    pContext.getConfManager().save();


                    // The kept and removed sets for all three station types go out together with
                    // their file names, and the reply handled above
                    // (NET_MSG_UPDATE_CONFIGURATION_ACK) produces UI_MSG_ADMIN_DATA_SAVED.
                    pContext.getNetworkLink().sendMessage( MbNetworkMessage.BuildMessage( NET_MSG_UPDATE_CONFIGURATION.ID, 
                        NET_MSG_UPDATE_CONFIGURATION.BuildData( lHeadrigConfigSet, lRemovedHeadrigConfigSet, lHeadrigConfFile, lHeadrigG4ConfigSet, lRemovedHeadrigG4ConfigSet, lHeadrigG4ConfFile, lCanterConfigSet, lRemovedCanterConfigSet, lCanterConfFile ) ) );
                }

                // The current usage time is logged before the reset so that the previous value is
                // kept in the log.
                if( ( lMessage = pContext.getUIManager().popMessage( WFUIMessages.UI_MSG_ADMIN_RESET_USAGE_TIME.Val() ) ) != null )
                {
                    MbLogger.LogInfo( "Resetting time usage statistics. Current values is "+pContext.getStatistics().getUsageTime() ); 
                    pContext.getStatistics().resetUsageTime();
                }

                // A loaded admin page triggers a configuration request with no payload, and its
                // reply is handled at the top of the next update that sees it.
                if( ( lMessage = pContext.getUIManager().popMessage( WFUIMessages.UI_MSG_PAGE_LOADED.Val() ) ) != null )
                {
                    pContext.getNetworkLink().sendMessage( MbNetworkMessage.BuildMessage( NET_MSG_GET_CONFIGURATION.ID ) );
                }
            }

            // Every path ends here, so this state leaves only when something outside updateImpl
            // changes the state.
            return WFInterfaceStatesList.SL_NONE;
        }


        //---------------------------------------------------
        protected string getDeviceConfPageContent(WFInterfaceContext pContext)
        {
            // The file path is the assets directory joined directly to the value of
            // adminDeviceConfigurationPage in the UIPages section, and the whole file content is
            // returned as one string.
            return MbUtilities.ReadFileContent( MbUtilities.GetAssetsDirectory() + pContext.getConfManager().getKeyValue( "UIPages", "adminDeviceConfigurationPage" ) );            
        }

        //---------------------------------------------------
        protected override void onEnterImpl( WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState )
        {
            // Entering the state loads the admin home page, and once loaded the UI reports
            // UI_MSG_PAGE_LOADED, which starts the configuration request.
            pContext.loadNavigationResource("adminHomePage");
        }

        //---------------------------------------------------
        protected override void onLeaveImpl( WFInterfaceContext pContext ) {}
    }

    //---------------------------------------------------
    public static class UI_MSG_ADMIN_DATA_CHANGED
    {
        //---------------------------------------------------
        public static readonly string C_LOCALES_S_KEY                    = "LOCALES";
        /// <summary>
        /// Keys ending in _S_KEY are written by BuildData for the UI, and keys ending in _R_KEY are
        /// read by ExtractData from the UI's reply.
        /// </summary>
        public static readonly string C_VULCAN_URL_FALLBACK_S_KEY        = "VULCAN_URL_FALLBACK";
        public static readonly string C_VULCAN_URL_S_KEY                 = "VULCAN_URL";
        public static readonly string C_VULCAN_URL_SCHEME_S_KEY          = "VULCAN_URL_SCHEME";
        public static readonly string C_VULCAN_URL_IP_S_KEY              = "VULCAN_URL_IP";
        public static readonly string C_VULCAN_URL_PORT_S_KEY            = "VULCAN_URL_PORT";
        public static readonly string C_VULCAN_MODE_S_KEY                = "VULCAN_MODE";
        public static readonly string C_CURRENT_LOCALE_S_KEY             = "CURRENT_LOCALE";
        public static readonly string C_SCREEN_NAV_POS_S_KEY             = "SCREEN_NAV_POS";
        public static readonly string C_SCREEN_DIV_POS_S_KEY             = "SCREEN_DIV_POS";
        public static readonly string C_CONF_FILE_HEADRIG_LIST_S_KEY     = "CONF_FILE_HEADRIG_LIST";
        public static readonly string C_CONF_FILE_HEADRIG_S_KEY          = "CONF_FILE_HEADRIG";
        public static readonly string C_CONF_FILE_HEADRIG_G4_LIST_S_KEY  = "CONF_FILE_HEADRIG_G4_LIST";
        public static readonly string C_CONF_FILE_HEADRIG_G4_S_KEY       = "CONF_FILE_HEADRIG_G4";
        public static readonly string C_CONF_FILE_CANTER_LIST_S_KEY      = "CONF_FILE_CANTER_LIST";
        public static readonly string C_CONF_FILE_CANTER_S_KEY           = "CONF_FILE_CANTER";
        public static readonly string C_EXT_NETWORK_ADDRESS_S_KEY        = "EXT_NETWORK_ADDRESS";
        public static readonly string C_USAGE_TIME_S_KEY                 = "USAGE_TIME";
        public static readonly string C_SERIAL_S_KEY                     = "SERIAL";
        public static readonly string C_LICENSEE_NAME_S_KEY              = "LICENSEE_NAME";
        public static readonly string C_EXP_DATE_DAY_S_KEY               = "EXP_DATE_DAY";
        public static readonly string C_EXP_DATE_MONTH_S_KEY             = "EXP_DATE_MONTH";
        public static readonly string C_EXP_DATE_YEAR_S_KEY              = "EXP_DATE_YEAR";
        public static readonly string C_LR_CANTER_S_KEY                  = "LR_CANTER";
        public static readonly string C_LR_HEADRIG_S_KEY                 = "LR_HEADRIG";
        public static readonly string C_LR_HEADRIG_G4_S_KEY              = "LR_HEADRIG_G4";
        public static readonly string C_DEV_CONF_CONTENT_S_KEY           = "DEV_CONF_CONTENT";

        /// <summary>
        /// Most read keys are the same strings as the matching send keys, so the UI can return a
        /// field under the name it received it with.
        /// </summary>
        public static readonly string C_CURRENT_LOCALE_R_KEY             = C_CURRENT_LOCALE_S_KEY;
        public static readonly string C_VULCAN_MODE_R_KEY                = C_VULCAN_MODE_S_KEY;
        public static readonly string C_VULCAN_URL_R_KEY                 = C_VULCAN_URL_S_KEY;
        public static readonly string C_SCREEN_NAV_POS_R_KEY             = C_SCREEN_NAV_POS_S_KEY;
        public static readonly string C_SCREEN_DIV_POS_R_KEY             = C_SCREEN_DIV_POS_S_KEY;
        public static readonly string C_CONF_FILE_HEADRIG_LIST_R_KEY     = C_CONF_FILE_HEADRIG_LIST_S_KEY;
        /// <summary>
        /// The removed-list keys exist only on the read side; BuildData never sends them, and the
        /// UI supplies them when entries are deleted.
        /// </summary>
        public static readonly string C_RM_CONF_FILE_HEADRIG_LIST_R_KEY = "RM_CONF_FILE_HEADRIG_LIST";
        public static readonly string C_CONF_FILE_HEADRIG_R_KEY          = C_CONF_FILE_HEADRIG_S_KEY;
        public static readonly string C_CONF_FILE_HEADRIG_G4_LIST_R_KEY  = C_CONF_FILE_HEADRIG_G4_LIST_S_KEY;
        public static readonly string C_RM_CONF_FILE_HEADRIG_G4_LIST_R_KEY = "RM_CONF_FILE_HEADRIG_G4_LIST";
        public static readonly string C_CONF_FILE_HEADRIG_G4_R_KEY       = C_CONF_FILE_HEADRIG_G4_S_KEY;
        public static readonly string C_CONF_FILE_CANTER_LIST_R_KEY      = C_CONF_FILE_CANTER_LIST_S_KEY;
        public static readonly string C_RM_CONF_FILE_CANTER_LIST_R_KEY   = "RM_CONF_FILE_CANTER_LIST";
        public static readonly string C_CONF_FILE_CANTER_R_KEY           = C_CONF_FILE_CANTER_S_KEY;
        
        //---------------------------------------------------
        public static JSONNode BuildData( 
            Factory.License.WFLicenseManager pLicenseManager,
            List<string> pLocalesList, 
            string pCurrentLocale, 
            WFConstants.ScreenStationPosition pScreenNavPos, 
            WFConstants.ScreenStationPosition pScreenDivPos, 
            WFHeadrigStationConfig.WFSet pHeadrigConfigSet, 
            string pConfFileNameHeadrig, 
            WFHeadrigG4StationConfig.WFSet pHeadrigG4ConfigSet, 
            string pConfFileNameHeadrigG4, 
            WFCanterStationConfig.WFSet pCanterConfigSet, 
            string pConfFileNameCanter,
            string pExternalNetworkAddress,
            int    pUsageTime,
            string pDeviceConfPageContent )
        {
            // BuildData puts every value into one flat JSON object keyed by the _S_KEY constants.
            // Lists become JSON arrays and scalars become JSON data values.
            JSONClass lDatasContainer = new JSONClass();

            //---------------------------------------------------
            JSONArray lLocalesArray = new JSONArray();
            // The locale names are copied into the array in their list order.
            foreach( string lLocaleElement in pLocalesList )
            {
                lLocalesArray.Add( new JSONData( lLocaleElement ) );
            }

            string vulcanUrlFallback = pLicenseManager.getVulcanLicense().getFallbackHost();
            string vulcanUrl = pLicenseManager.getVulcanHost();
            string vulcanUrlScheme = "http://";
            string vulcanUrlIP = "127.0.0.1";
            string vulcanUrlPort = "9000";
            // The loopback rewrite below applies only when Vulcan is not on cloud.
            if( !pLicenseManager.isVulcanOnCloud() )
            {
                bool externalExists = pExternalNetworkAddress.Length > 0 && pExternalNetworkAddress != "0.0.0.0";
                string scheme;
                string ip;
                string port;
                // When parsing succeeds, all three parts are overwritten. A URL with no port sets
                // the port to an empty string, so the UI then receives "" instead of "9000".
                if( ExtractUrlData( vulcanUrl, out scheme, out ip, out port ) ){
                    vulcanUrlScheme = scheme;
                    vulcanUrlIP = ip;
                    vulcanUrlPort = port;
                    if(externalExists && ip=="127.0.0.1")
                    {
                        vulcanUrlIP = pExternalNetworkAddress;
                        vulcanUrl = vulcanUrl.Replace("127.0.0.1", pExternalNetworkAddress);
                    }
                }
                // The fallback URL gets the same loopback rewrite, but only its full string
                // changes; the scheme, IP and port fields always describe the main URL.
                if( ExtractUrlData( vulcanUrlFallback, out scheme, out ip, out port ) && externalExists && ip=="127.0.0.1")
                {
                    vulcanUrlFallback = vulcanUrlFallback.Replace("127.0.0.1", pExternalNetworkAddress);
                }
            }

            //---------------------------------------------------
            JSONArray lHeadrigConfigList = new JSONArray();
            // Each station configuration serialises itself with toJson, and the array keeps the
            // set's iteration order.
            foreach( WFHeadrigStationConfig lConfiguration in pHeadrigConfigSet )
            {
                lHeadrigConfigList.Add( lConfiguration.toJson() );
            }

            //---------------------------------------------------
            JSONArray lHeadrigG4ConfigList = new JSONArray();
            foreach( WFHeadrigG4StationConfig lConfiguration in pHeadrigG4ConfigSet )
            {
                lHeadrigG4ConfigList.Add( lConfiguration.toJson() );
            }

            //---------------------------------------------------
            JSONArray lCanterConfigList = new JSONArray();
            foreach( WFCanterStationConfig lConfiguration in pCanterConfigSet )
            {
                lCanterConfigList.Add( lConfiguration.toJson() );
            }

            //---------------------------------------------------
            lDatasContainer.Add( C_LOCALES_S_KEY,                      lLocalesArray );
            // The Vulcan URL fields come from the local variables computed above, not directly
            // from the license.
            lDatasContainer.Add( C_VULCAN_URL_FALLBACK_S_KEY,          vulcanUrlFallback );
            lDatasContainer.Add( C_VULCAN_URL_S_KEY,                   vulcanUrl );
            lDatasContainer.Add( C_VULCAN_URL_SCHEME_S_KEY,            vulcanUrlScheme );
            lDatasContainer.Add( C_VULCAN_URL_IP_S_KEY,                vulcanUrlIP );
            lDatasContainer.Add( C_VULCAN_URL_PORT_S_KEY,              vulcanUrlPort );
            // The mode is sent as its enum name, which ExtractData turns back into the enum
            // through MbEnumTools.FromString.
            lDatasContainer.Add( C_VULCAN_MODE_S_KEY,                  pLicenseManager.getVulcanLicense().getMode().ToString() );
            lDatasContainer.Add( C_CURRENT_LOCALE_S_KEY,               new JSONData( pCurrentLocale ) );
            lDatasContainer.Add( C_CONF_FILE_HEADRIG_LIST_S_KEY,       lHeadrigConfigList );
            lDatasContainer.Add( C_CONF_FILE_HEADRIG_S_KEY,            new JSONData( pConfFileNameHeadrig ) );
            lDatasContainer.Add( C_CONF_FILE_HEADRIG_G4_LIST_S_KEY,    lHeadrigG4ConfigList );
            lDatasContainer.Add( C_CONF_FILE_HEADRIG_G4_S_KEY,         new JSONData( pConfFileNameHeadrigG4 ) );
            lDatasContainer.Add( C_CONF_FILE_CANTER_LIST_S_KEY,        lCanterConfigList );
            lDatasContainer.Add( C_CONF_FILE_CANTER_S_KEY,             new JSONData( pConfFileNameCanter ) );
            lDatasContainer.Add( C_SCREEN_NAV_POS_S_KEY,               new JSONData( pScreenNavPos.ToString() ) );
            lDatasContainer.Add( C_SCREEN_DIV_POS_S_KEY,               new JSONData( pScreenDivPos.ToString() ) );
            lDatasContainer.Add( C_EXT_NETWORK_ADDRESS_S_KEY,          new JSONData( pExternalNetworkAddress ) );
            // The usage time is sent as the integer taken from the statistics.
            lDatasContainer.Add( C_USAGE_TIME_S_KEY,                   new JSONData( pUsageTime ) );
            lDatasContainer.Add( C_SERIAL_S_KEY,                       new JSONData( pLicenseManager.getSerial() ) );
            lDatasContainer.Add( C_LICENSEE_NAME_S_KEY,                new JSONData( pLicenseManager.getLicenseeName() ) );
            // The expiration date is split into separate day, month and year numbers, and the date
            // is fetched from the license manager once for each part.
            lDatasContainer.Add( C_EXP_DATE_DAY_S_KEY,                 new JSONData( pLicenseManager.getExpirationDate().Day ) );
            lDatasContainer.Add( C_EXP_DATE_MONTH_S_KEY,               new JSONData( pLicenseManager.getExpirationDate().Month ) );
            lDatasContainer.Add( C_EXP_DATE_YEAR_S_KEY,                new JSONData( pLicenseManager.getExpirationDate().Year ) );
            lDatasContainer.Add( C_LR_CANTER_S_KEY,                    new JSONData( pLicenseManager.hasRightsForCanter() ) );
            lDatasContainer.Add( C_LR_HEADRIG_S_KEY,                   new JSONData( pLicenseManager.hasRightsForHeadrig() )  );
            lDatasContainer.Add( C_LR_HEADRIG_G4_S_KEY,                new JSONData( pLicenseManager.hasRightsForHeadrigG4() ) );
            // The device configuration page content is embedded as a single string value.
            lDatasContainer.Add( C_DEV_CONF_CONTENT_S_KEY,             new JSONData( pDeviceConfPageContent ) );

            return lDatasContainer;
        }

        //---------------------------------------------------
        public static void ExtractData( 
            JSONNode pDatas, 
            ref string pCurrentLocale, 
            ref MbVulcanMode pVulcanMode, ref string pVulcanUrl,
            ref WFConstants.ScreenStationPosition pScreenNavigationPosition,
            ref WFConstants.ScreenStationPosition pScreenDivisionPosition,
            ref WFHeadrigStationConfig.WFSet pHeadrigConfigSet, ref WFHeadrigStationConfig.WFSet pRemovedHeadrigConfigSet, ref string pConfFileNameHeadrig,
            ref WFHeadrigG4StationConfig.WFSet pHeadrigG4ConfigSet, ref WFHeadrigG4StationConfig.WFSet pRemovedHeadrigG4ConfigSet, ref string pConfFileNameHeadrigG4,
            ref WFCanterStationConfig.WFSet pCanterConfigSet, ref WFCanterStationConfig.WFSet pRemovedCanterConfigSet, ref string pConfFileNameCanter)
        {
            // The mode and the two screen positions are parsed from their enum names, so the UI
            // must return names matching the enum members.
            pVulcanMode = MbEnumTools.FromString<MbVulcanMode>( pDatas[C_VULCAN_MODE_R_KEY] );
            pVulcanUrl = pDatas[C_VULCAN_URL_R_KEY];
            pScreenDivisionPosition = MbEnumTools.FromString<WFConstants.ScreenStationPosition>( pDatas[C_SCREEN_DIV_POS_R_KEY] );
            pScreenNavigationPosition = MbEnumTools.FromString<WFConstants.ScreenStationPosition>( pDatas[C_SCREEN_NAV_POS_R_KEY] );
            // The locale comes back as a plain string and is later passed unchanged to loadLocale.
            pCurrentLocale = pDatas[C_CURRENT_LOCALE_R_KEY];
            
            pConfFileNameHeadrig = pDatas[C_CONF_FILE_HEADRIG_R_KEY];
            // A new set is created for each list, so the sets the caller passed in through ref are
            // replaced, not filled.
            pHeadrigConfigSet = new WFHeadrigStationConfig.WFSet();
            pHeadrigConfigSet.fromJsonArray( pDatas[C_CONF_FILE_HEADRIG_LIST_R_KEY].AsArray );
            pRemovedHeadrigConfigSet = new WFHeadrigStationConfig.WFSet();
            // The removed list is read from an RM_ key that BuildData never writes; it is filled
            // only by what the UI sends back.
            pRemovedHeadrigConfigSet.fromJsonArray( pDatas[C_RM_CONF_FILE_HEADRIG_LIST_R_KEY].AsArray );

            pConfFileNameHeadrigG4 = pDatas[C_CONF_FILE_HEADRIG_G4_R_KEY];
            pHeadrigG4ConfigSet = new WFHeadrigG4StationConfig.WFSet();
            pHeadrigG4ConfigSet.fromJsonArray( pDatas[C_CONF_FILE_HEADRIG_G4_LIST_R_KEY].AsArray );
            pRemovedHeadrigG4ConfigSet = new WFHeadrigG4StationConfig.WFSet();
            pRemovedHeadrigG4ConfigSet.fromJsonArray( pDatas[C_RM_CONF_FILE_HEADRIG_G4_LIST_R_KEY].AsArray );

            pConfFileNameCanter = pDatas[C_CONF_FILE_CANTER_R_KEY];
            pCanterConfigSet = new WFCanterStationConfig.WFSet();
            pCanterConfigSet.fromJsonArray( pDatas[C_CONF_FILE_CANTER_LIST_R_KEY].AsArray );
            pRemovedCanterConfigSet = new WFCanterStationConfig.WFSet();
            pRemovedCanterConfigSet.fromJsonArray( pDatas[C_RM_CONF_FILE_CANTER_LIST_R_KEY].AsArray );
        }

        //---------------------------------------------------
        public static bool ExtractUrlData( string pUrl, 
            out string            pScheme,
            out string            pIp,
            out string            pPort )
		{
            // All three outputs are cleared first so that every false return leaves them empty.
            pScheme = "";
            pIp = "";
            pPort = "";
			try
			{
				Regex lRegex = new Regex(@"^(https?://)([\d]+\.[\d]+\.[\d]+\.[\d]+)(:([\d]+))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				Match lMatch = lRegex.Match(pUrl);

				if(lMatch.Success)
				{
					pScheme = lMatch.Groups[1].Value;
					pIp     = lMatch.Groups[2].Value;
					// The pattern defines four groups plus the whole match, so this count is five
					// whenever the match succeeds. When no port is present, group 4 did not match
					// and its Value is an empty string.
					if(lMatch.Groups.Count > 4)
					{
						pPort   = lMatch.Groups[4].Value;
					}

					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception)
			{
				// Any exception raised while matching, such as one from a null URL, is reported as
				// a failed parse with the outputs left empty.
				return false;
			}
		}
    }
}
