/*
 * Holds the shared services the interface states use: license, configuration, simulator, UI,
 * sound, locale, async database, TCP network link, joystick, calibration and statistics. The
 * constructor builds them in a fixed order from one configuration object. loadConfiguration reads
 * the two screen positions and copies the device options into static WFDeviceOptions.
 * updateConfiguration writes the positions back. Page loading builds a query string from the
 * screen positions and the simulator platform. onUserLogin and onUserLogout record usage time
 * between them.
 */
using System;
using Quarevo;
using Quarevo.Application;
using Quarevo.Configuration;
using Quarevo.Device;
using Quarevo.Locale;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.NetworkLink.TCP;
using Quarevo.Sound;
using Quarevo.Statistics;
using Quarevo.Tools;
using Quarevo.UI;
using Factory.Device;
using Factory.License;
using Factory.StateMachine;
using Factory.Com;
using Factory;

namespace Factory.Application
{
	/*
	 * WFInterfaceContext
	 */
	public class WFInterfaceContext : MbContext, MbIConfigurable
	{
		#region Accessors
		/// <summary>
		/// The license manager is built before the database manager in the constructor, because the
		/// database manager takes it as an argument.
		/// </summary>
		protected   WFLicenseManager		mLicenseManager;
		// SIMULATOR
		protected   MbConfiguration			mConfManager;
		protected   WFSimulator				mSimulator;
		/// <summary>
		/// The navigation and division positions are read from and written to the Station section.
		/// They decide whether a page load asks the view to switch dual screens.
		/// </summary>
		protected	WFConstants.ScreenStationPosition mScreenNavigationPosition;
		protected	WFConstants.ScreenStationPosition mScreenDivisionPosition;
		protected   MbUIManager				mUIManager;
		protected   MbSoundManager			mSoundManager;
		protected	MbLocale				mLocale;
		protected 	WFAsyncDatabaseManager	mDBManager;
		protected   MbNetworkLink			mNetworkLink;
		protected   MbJoystickManager 		mJoystickManager;
		protected   WFCalibration 			mCalibration;
		protected 	MbStatistics			mStatistics;
		/// <summary>
		/// Execution time at login, taken from MbUtilities.GetExecutionTime. Zero means no session
		/// is open, so onUserLogout records nothing.
		/// </summary>
		protected   long 					mLoginDate;
		#endregion Accessors

		#region Public methods
		/// <summary>
		/// The simulator is created before the configuration is read. loadConfiguration reads the
		/// static WFSimulator.Platform and PlatformVersion, while the other services are built
		/// afterwards from the stored configuration.
		/// </summary>
		public WFInterfaceContext(MbConfiguration pConfig)
		{
			mSimulator = new WFSimulator();

			// The logger gets its configuration before loadConfiguration runs. The LogInfo calls
			// made there then go through the configured logger.
			getLogger().loadConfiguration(pConfig);
			loadConfiguration(pConfig);

			mLicenseManager = new WFLicenseManager();
			mLicenseManager.decodeFromConfiguration(pConfig);
			mLoginDate = 0;
			mConfManager = pConfig;
			// The UI manager starts without a view. WF_GUI attaches the default view after the
			// application is initialized, so page loads need that step to have run first.
			mUIManager = new MbUIManager(null);
			mSoundManager = new MbSoundManager(mConfManager);

			mLocale = new MbLocale(mConfManager);
			mDBManager = new	WFAsyncDatabaseManager (mLicenseManager, mConfManager);

			// The network link is a TCP asynchronous server. destroy stops its connection.
			mNetworkLink	= new MbTCPAsyncServer(mConfManager);

			mCalibration = new WFCalibration ();
			mJoystickManager = new MbJoystickManager();

			mStatistics = new MbStatistics(mConfManager);
		}
		
		public override void			destroy()
		{
			mNetworkLink.stopConnection();
		}

		public WFLicenseManager		getLicenseManager()
		{
			return mLicenseManager;
		}
		
		public MbSimulator			getSimulator()
		{
			return mSimulator;
		}
		public MbStatistics getStatistics()
		{
			return mStatistics;
		}

		#region Implentation MbIConfigurable
		/// <summary>
		/// Writes back the opposite of the two Station keys that loadConfiguration reads, storing
		/// each position as its enum name. A null configuration is ignored.
		/// </summary>
		public void		updateConfiguration(MbConfiguration pConfig)
		{
			if(pConfig == null)
				return;

			MbLogger.LogInfo("Updating context informations.");
			pConfig.setKeyValue("Station", "screenNavigationPosition", mScreenNavigationPosition.ToString());
			pConfig.setKeyValue("Station", "screenDivisionPosition", mScreenDivisionPosition.ToString());
		}
		
		public void		loadConfiguration(MbConfiguration pConfig)
		{
			if(pConfig == null)
				return;

			MbLogger.LogInfo("Loading context informations.");
			// These enum reads have no fallback value, so the Station keys are expected to be
			// present or to have registered defaults.
			mScreenNavigationPosition = pConfig.getKeyValueAsEnum<WFConstants.ScreenStationPosition>("Station", "screenNavigationPosition");
			mScreenDivisionPosition = pConfig.getKeyValueAsEnum<WFConstants.ScreenStationPosition>("Station", "screenDivisionPosition");

			// Device options loading
			WFDeviceOptions.PedalInvertHorizontalAxis  = (WFSimulator.Platform.Equals(WFPlatform.IMMERSION) && WFSimulator.PlatformVersion.Equals(WFPlatformVersion.STANDARD));
			WFDeviceOptions.PedalInvertVerticalAxis    = (WFSimulator.Platform.Equals(WFPlatform.IMMERSION) && WFSimulator.PlatformVersion.Equals(WFPlatformVersion.STANDARD));
			// Pedal axis limits fall back to the C_MIN_VALUE and C_MAX_VALUE constants of the
			// pedal block joystick, and an empty pedal name is the fallback.
			WFDeviceOptions.PedalMinAxisValue          = pConfig.getKeyValueAsFloat("Device", "pedalMinAxisValue", WFPedalBlockJoystick.C_MIN_VALUE);
			WFDeviceOptions.PedalMaxAxisValue          = pConfig.getKeyValueAsFloat("Device", "pedalMaxAxisValue", WFPedalBlockJoystick.C_MAX_VALUE);
			WFDeviceOptions.PedalDefaultName           = pConfig.getKeyValue("Device", "pedalName", string.Empty);

			WFDeviceOptions.LeftJoystickInvertHorizontalAxis  = pConfig.getKeyValueAsBool("Device",  "invertLeftJoystickHorizontalAxis", WFDeviceOptions.C_DEFAULT_JOYSTICK_INVERT_HORIZONTAL_AXIS);
			WFDeviceOptions.LeftJoystickInvertVerticalAxis    = pConfig.getKeyValueAsBool("Device",  "invertLeftJoystickVerticalAxis",   WFDeviceOptions.C_DEFAULT_JOYSTICK_INVERT_VERTICAL_AXIS);
			WFDeviceOptions.LeftJoystickDefaultName           = pConfig.getKeyValue("Device", "leftJoystickName", string.Empty);
			// Joystick dead zones default to 0.0 when the key is absent. The inversion flags fall
			// back to the shared WFDeviceOptions defaults for both sticks.
			WFDeviceOptions.LeftJoystickDeadZone				  = pConfig.getKeyValueAsFloat("Device", "leftJoystickDeadZone", 0.0f);

			WFDeviceOptions.RightJoystickInvertHorizontalAxis  = pConfig.getKeyValueAsBool ("Device",  "invertRightJoystickHorizontalAxis", WFDeviceOptions.C_DEFAULT_JOYSTICK_INVERT_HORIZONTAL_AXIS);
			WFDeviceOptions.RightJoystickInvertVerticalAxis    = pConfig.getKeyValueAsBool ("Device",  "invertRightJoystickVerticalAxis",   WFDeviceOptions.C_DEFAULT_JOYSTICK_INVERT_VERTICAL_AXIS);
			WFDeviceOptions.RightJoystickDefaultName           = pConfig.getKeyValue("Device", "rightJoystickName", string.Empty);
			WFDeviceOptions.RightJoystickDeadZone				  = pConfig.getKeyValueAsFloat("Device", "rightJoystickDeadZone", 0.0f);

			MbLogger.LogInfo("Setting device PEDAL horizontal axis invertion : "      + WFDeviceOptions.PedalInvertHorizontalAxis.ToString());
			MbLogger.LogInfo("Setting device PEDAL vertical axis invertion : "        + WFDeviceOptions.PedalInvertVerticalAxis.ToString());
			MbLogger.LogInfo("Setting device PEDAL min/max axis value : "             + WFDeviceOptions.PedalMinAxisValue + " / " + WFDeviceOptions.PedalMaxAxisValue);
			MbLogger.LogInfo("Setting device PEDAL default name : "                   + WFDeviceOptions.PedalDefaultName);

			MbLogger.LogInfo("Setting device LEFT JOYSTICK horizontal axis invertion : "  + WFDeviceOptions.LeftJoystickInvertHorizontalAxis.ToString());
			MbLogger.LogInfo("Setting device LEFT JOYSTICK vertical axis invertion : "    + WFDeviceOptions.LeftJoystickInvertVerticalAxis.ToString());
			MbLogger.LogInfo("Setting device LEFT JOYSTICK default name : "              + WFDeviceOptions.LeftJoystickDefaultName);

			MbLogger.LogInfo("Setting device RIGHT JOYSTICK horizontal axis invertion : "  + WFDeviceOptions.RightJoystickInvertHorizontalAxis.ToString());
			MbLogger.LogInfo("Setting device RIGHT JOYSTICK vertical axis invertion : "    + WFDeviceOptions.RightJoystickInvertVerticalAxis.ToString());
			MbLogger.LogInfo("Setting device RIGHT JOYSTICK default name : "              + WFDeviceOptions.RightJoystickDefaultName);
		}

		public WFConstants.ScreenStationPosition getScreenNavigationPosition()
		{
			return mScreenNavigationPosition;
		}

		public void setScreenNavigationPosition(WFConstants.ScreenStationPosition pScreenPosition)
		{
			mScreenNavigationPosition = pScreenPosition;
		}

		public WFConstants.ScreenStationPosition getScreenDivisionPosition()
		{
			return mScreenDivisionPosition;
		}

		public void setScreenDivisionPosition(WFConstants.ScreenStationPosition pScreenPosition)
		{
			mScreenDivisionPosition = pScreenPosition;
		}

		/// <summary>
		/// Loads a navigation page from the path stored under UIPages for that page name. A RIGHT
		/// navigation position turns the switch flag on. For example, RIGHT gives
		/// "?switchdualscreen=True&amp;platform=…&amp;platformversion=…&amp;addblankview=True", and
		/// any other position gives "switchdualscreen=False".
		/// </summary>
		public void loadNavigationResource(string pPageName)
		{
			bool lNeedSwitchDualScreen = false;
			if(mScreenNavigationPosition == WFConstants.ScreenStationPosition.RIGHT)
				lNeedSwitchDualScreen = true;
			
			bool lAddBlankView = true;
			getUIManager().getDefaultView().loadResource(MbUtilities.GetAssetsDirectory() +
			                                                       getConfManager().getKeyValue("UIPages", pPageName) +
			                                                       getCommonRequestParam(lNeedSwitchDualScreen) + "&addblankview=" + lAddBlankView.ToString());
		}
		
		/// <summary>
		/// Same as loadNavigationResource, but the switch is keyed on the division position being
		/// LEFT, and the page is asked to add a division view rather than a blank one.
		/// </summary>
		public void loadSimulationResource(string pPageName)
		{
			bool lNeedSwitchDualScreen = false;
			if(mScreenDivisionPosition == WFConstants.ScreenStationPosition.LEFT)
				lNeedSwitchDualScreen = true;

			bool lAddDivisionView = true;
			getUIManager().getDefaultView().loadResource(MbUtilities.GetAssetsDirectory() +
			                                                       getConfManager().getKeyValue("UIPages", pPageName) +
			                                                       getCommonRequestParam(lNeedSwitchDualScreen) + "&adddivisionview=" + lAddDivisionView.ToString());
		}

		/// <summary>
		/// Starts the query string with '?', so the page-specific parameters appended after it must
		/// begin with '&amp;'. Booleans appear as "True" or "False".
		/// </summary>
		protected string getCommonRequestParam(bool pNeedSwitchDualScreen)
		{
			return "?switchdualscreen=" + pNeedSwitchDualScreen.ToString() + "&platform=" + WFSimulator.Platform + "&platformversion=" + WFSimulator.PlatformVersion;
		}
		#endregion Implentation MbIConfigurable

		#region Accessors
		public MbUIManager			getUIManager()
		{
			return mUIManager;
		}
		
		public MbConfiguration		getConfManager()
		{
			return mConfManager;
		}
		
		public MbSoundManager		getSoundManager()
		{
			return mSoundManager;
		}

		public MbLocale  getLocaleManager()
		{
			return mLocale;
		}
		
		public WFAsyncDatabaseManager	getDBManager()
		{
			return mDBManager;
		}
		
		public MbNetworkLink getNetworkLink()
		{
			return mNetworkLink;
		}

		public MbJoystickManager	getJoystickManager()
		{
			return mJoystickManager;
		}

		public WFCalibration		getCalibration()
		{
			return mCalibration;
		}

		public void					onUserLogin()
		{
			// Stores the execution time when the user logs in. A later onUserLogout measures the
			// session length from this value.
			mLoginDate = MbUtilities.GetExecutionTime();
		}
		public void					onUserLogout()
		{
			// Logging out with no recorded login adds nothing.
			if(mLoginDate != 0)
			{
				// The elapsed value is divided by 1000 and truncated to an int before it is added
				// to usage time; for example, 125400 becomes 125. The date is then reset, so a
				// second logout does not count the session again.
				getStatistics().addUsageTime((int)(MbUtilities.GetExecutionTimeSince(mLoginDate) / 1000));
				mLoginDate = 0;
			}
		}

		public void turnOff()
		{
			// With "-noshutdown" anywhere on the command line, ExitImmediately is called before
			// the OS turn-off request. Otherwise TurnOffOS is asked to shut down after
			// C_SHUTDOWN_MS_DELAY.
			if(System.Environment.CommandLine.Contains("-noshutdown"))
				MbUtilities.ExitImmediately(true);
			MbUtilities.TurnOffOS(WFConstants.C_SHUTDOWN_MS_DELAY);
		}

		#endregion Accessors
		#endregion Public methods
	}
}
