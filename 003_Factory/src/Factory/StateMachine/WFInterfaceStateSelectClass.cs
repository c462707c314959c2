/*
 * Drives the class selection screen. Loading the page asks the database manager for the site, and
 * the reply is turned into a JSON list of classes for the page. Picking a class looks it up in
 * that site and moves to user selection. The same update shows a one-time licence expiry warning
 * or starts calibration, answers the no-database dialog and reconnect requests, and handles
 * shutdown, the show-off state and admin login. Database replies are read before UI messages, and
 * at most one UI message is handled per update.
 */
namespace Factory.StateMachine
{
	using Quarevo.Tools;
	using Quarevo.Locale;
	using Factory.Network;
	using Factory.Application;
	using Factory.UI;
	using Quarevo.UI;
	using Quarevo.Vulcan;
	using Quarevo.Vulcan.Object;

	using static Factory.WFComConstants;
	using static Factory.UI.WFUIMessagesExtensions;

	public static class UI_MSG_SITE
	{
		public static readonly string C_SITE_S_KEY = "CLASSES";
		public static readonly string C_SITE_S_KEY_CLASS_NAME_S_KEY = "NAME";
		public static readonly string C_SITE_S_KEY_CLASS_ID_S_KEY = "ID";

		/// <summary>
		/// Builds {CLASSES: [{ID, NAME}, ...]} with one entry per class, in the order the class set
		/// enumerates; an empty set gives an empty CLASSES array.
		/// </summary>
		public static JSONNode BuildData(MbSite pSite, MbLocale pLocale)
		{
			var jsonOut = new JSONArray();
			foreach (MbClass siteClass in pSite.ClassSet.Values)
			{
				var jsonClass = new JSONClass();
				jsonClass.Add(C_SITE_S_KEY_CLASS_ID_S_KEY, siteClass.Id);
				jsonClass.Add(C_SITE_S_KEY_CLASS_NAME_S_KEY, siteClass.Name);
				jsonOut.Add(jsonClass);
			}

			var jsonResult = new JSONClass();
			jsonResult.Add(C_SITE_S_KEY, jsonOut);
			return jsonResult;
		}
	}

	public static class UI_MSG_USERS_CLASS
	{
		public static readonly string C_CLASS_ID_R_KEY = "CLASS_ID";

		/*
		 * Data attente :
		 *		{
		 *			CLASS_ID : "Classe 2017-2019.Groupe_1_1",
		 *		}
		 */
		public static void ExtractData(JSONNode pData, ref string pClassId)
		{
			// The id read here is looked up in the stored site's class set when a class is picked.
			pClassId = (string)pData[C_CLASS_ID_R_KEY];
		}
	}

	// Message contenant le temps avant extinction en seconde
	public static class UI_MSG_LOGIN_TURN_OFF
	{
		public static readonly string C_VALUE_S_KEY = "VALUE";

		/// <summary>
		/// Wraps the number under VALUE, e.g. 30 gives {VALUE: 30}.
		/// </summary>
		public static JSONNode BuildData(int pSeconds)
		{
			var result = new JSONClass();

			result.Add(C_VALUE_S_KEY, new JSONData(pSeconds));

			return result;
		}
	}

	// Message contenant le nombre de jours restants avant expiration de la licence
	public static class UI_MSG_LICENSE_ALMOST_EXPIRED
	{
		public static readonly string C_VALUE_S_KEY = "VALUE";

		/// <summary>
		/// Same shape as the turn-off payload, e.g. 5 gives {VALUE: 5}.
		/// </summary>
		public static JSONNode BuildData(int pDays)
		{
			var result = new JSONClass();

			result.Add(C_VALUE_S_KEY, new JSONData(pDays));

			return result;
		}
	}

	public class WFInterfaceStateSelectClass : WFInterfaceStateAdapter
	{
		/// <summary>
		/// Set once the expiry warning is sent, so later site reloads in this state do not send it
		/// again.
		/// </summary>
		protected bool mLicenseWarnDone;
		/// <summary>
		/// Last site reply; class selection looks up ids in its class set.
		/// </summary>
		protected MbSite mSite;
		protected MbClass mSelectedClass;

		public WFInterfaceStateSelectClass() : base(WFInterfaceStatesList.SL_SELECT_CLASS)
		{ }

		protected override WFInterfaceStatesList updateImpl(WFInterfaceContext pContext)
		{

			if (pContext.getDBManager().hasMessages())
			{
				if (pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_GET_SITE_ID))
				{
					// The site reply may be null. The busy overlay is cleared either way, and the
					// licence and calibration checks below still run.
					mSite = pContext.getDBManager().popMessage<MbSite>(MbAsyncVulcanOperation.VULCAN_GET_SITE_ID);
					setAppNotBusyOverlay(pContext);

					if (mSite != null)
					{
						//Lancement du message contenant les infos du site
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_SITE.Val(), UI_MSG_SITE.BuildData(mSite, pContext.getLocaleManager())));
					}
					// Else => Le site n'est pas récupéré
					if (!mLicenseWarnDone && pContext.getLicenseManager().getDaysLeft() < WFConstants.C_LICENSE_ALMOST_EXPIRED_DAYS)
					{
						// The page gets one more than getDaysLeft, e.g. 2 days left sends VALUE 3.
						// While the warning is shown, calibration start waits for the page to send
						// the expiry message back; otherwise it is requested right away if
						// calibration is not yet performed.
						pContext.getUIManager().sendMessage
						(
							new MbUIMessage
							(
								WFUIMessages.UI_MSG_LICENSE_ALMOST_EXPIRED.Val(),
								UI_MSG_LICENSE_ALMOST_EXPIRED.BuildData(pContext.getLicenseManager().getDaysLeft() + 1)
							)
						);

						mLicenseWarnDone = true;
					}
					else if (!pContext.getCalibration().isPerformed())
					{
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_CALIB_START.Val()));
					}
				}
			}

			if (pContext.getUIManager().hasMessages())
			{
				MbUIMessage msg;

				// The page echoes the expiry message once the warning is dismissed, and only then
				// does calibration start if it is still not performed.
				if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LICENSE_ALMOST_EXPIRED.Val())) != null)
				{
					//On propose à l'apprenant de poser des problèmes de licences à son administrateur.
					if (!pContext.getCalibration().isPerformed())
					{
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_CALIB_START.Val()));
					}
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LOGIN_NO_DB_ACK.Val())) != null)
				{
					// Acknowledging the missing database clears the flag and loads the site
					// anyway.
					mWarnNoDBInLoginState = false;
					beginLoadSite(pContext);
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LOGIN_NO_DB_RECONNECT.Val())) != null)
				{
					mWarnNoDBInLoginState = false;
					// Clears the flag and sends the admin database connect message instead of
					// loading the site.
					pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_ADMIN_DB_CONNECT.Val()));
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_ADMIN_DB_CONNECT.Val())) != null)
				{
					// Connection is started and isConnected is checked at once; if it is not
					// connected yet, the cloud or local no-database message is shown instead of
					// loading the site.
					pContext.getDBManager().startConnection();
					if (pContext.getDBManager().isConnected())
					{
						beginLoadSite(pContext);
					}
					else if (pContext.getDBManager().isOnCloud())
					{
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_LOGIN_NO_DISTANT_DB.Val()));
					}
					else
					{
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_LOGIN_NO_DB.Val()));
					}
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_USERS_CLASS.Val())) != null)
				{
					// The overlay goes up before the lookup. A known id moves to user selection
					// with the overlay still up, and the user list reply clears it there; an
					// unknown id gives no transition.
					setAppBusyOverlay(pContext);

					string id = string.Empty;
					UI_MSG_USERS_CLASS.ExtractData(msg.getContent(), ref id);
					mSelectedClass = mSite.ClassSet.getById(id);
					if (mSelectedClass != null)
					{
						return WFInterfaceStatesList.SL_SELECT_USER;
					}
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LOGIN_TURN_OFF.Val())) != null)
				{
					pContext.turnOff();
					pContext.getUIManager().sendMessage
					(
						new MbUIMessage
						(
							WFUIMessages.UI_MSG_LOGIN_TURN_OFF.Val(),
							UI_MSG_LOGIN_TURN_OFF.BuildData(WFConstants.C_SHUTDOWN_MS_DELAY)
						)
					);
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_SHOW_OFF.Val())) != null)
				{
					// Show-off is entered only once calibration is performed; otherwise the
					// message is dropped.
					if (pContext.getCalibration().isPerformed())
					{
						return WFInterfaceStatesList.SL_SHOW_OFF;
					}
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LICENSE_ALMOST_EXPIRED.Val())) != null)
				{
					//On propose à l'apprenant de poser des problèmes de licences à son administrateur.
					if (!pContext.getCalibration().isPerformed())
					{
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_CALIB_START.Val()));
					}
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_ENTER_LOGIN_ADMIN.Val())) != null)
				{
					return WFInterfaceStatesList.SL_LOGIN_ADMIN;
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val())) != null)
				{
					// A pending no-database flag shows the matching warning instead of fetching
					// the site.
					if (mWarnNoDBInLoginState)
					{
						if (pContext.getDBManager().isOnCloud())
						{
							pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_LOGIN_NO_DISTANT_DB.Val()));
						}
						else
						{
							pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_LOGIN_NO_DB.Val()));
						}
					}
					else
					{
						beginLoadSite(pContext);
					}
				}
			}

			return WFInterfaceStatesList.SL_NONE;
		}

		protected void beginLoadSite(WFInterfaceContext pContext)
		{
			// The overlay goes up before the asynchronous request; the VULCAN_GET_SITE_ID branch
			// of updateImpl clears it.
			setAppBusyOverlay(pContext);

			//Récupération du site depuis le service web
			pContext.getDBManager().beginSimulatorGetSite();
		}

		protected override void onEnterImpl(WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
		{
			// Logs out any current user and frees unused assets before loading the page, whose
			// page-loaded message then starts the site fetch.
			pContext.onUserLogout();
			UnityEngine.Resources.UnloadUnusedAssets();
			pContext.loadNavigationResource("selectClassPage");
		}

		protected override void onPageReloadRequest(WFInterfaceContext pContext)
		{
			// A page reload fetches the site again with the overlay shown.
			beginLoadSite(pContext);
		}
	}
}
