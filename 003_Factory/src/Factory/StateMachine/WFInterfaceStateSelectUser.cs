/*
 * Drives the user selection screen for the class picked before. It loads that class's users and
 * sends them to the page, then logs a user in through a chain of asynchronous database replies. A
 * successful login goes to admin home for a local administrator. Other users need their cursus
 * fetched, which leads to the cursus state or to station selection. Each update reads at most one
 * database reply, then at most one UI message.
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
	using Quarevo.StateMachine;

	using static Factory.WFComConstants;
	using static Factory.UI.WFUIMessagesExtensions;

	public static class UI_MSG_LOGIN
	{
		public static readonly string C_ID_R_KEY = "ID";
		public static readonly string C_PASSWORD_R_KEY = "PWD";

		public static void ExtractData(JSONNode pData, ref string pUserId, ref string pUserPin)
		{
			// Fills both caller strings from the ID and PWD values of the login payload.
			pUserId   = (string)pData[C_ID_R_KEY];
			pUserPin  = (string)pData[C_PASSWORD_R_KEY];
		}

	}

	public static class UI_MSG_USERS
	{
		public static readonly string C_USERS_CLASS_NAME_S_KEY = "CLASS_NAME";
		public static readonly string C_USERS_S_KEY = "USERS";
		public static readonly string C_USERS_S_KEY_NAME_S_KEY = "NAME";
		public static readonly string C_USERS_S_KEY_ID_S_KEY = "ID";
		public static readonly string C_USERS_S_KEY_PROFILE_S_KEY = "PROFILE";

		/// <summary>
		/// Builds {USERS: [{NAME, ID, PROFILE}, ...], CLASS_NAME}; names go through the
		/// locale-aware translation and the profile is sent as its string form.
		/// </summary>
		public static JSONNode BuildData(MbUserSet pUsers, MbClass pClass, MbLocale pLocale)
		{
			JSONArray jsonOut = new JSONArray();
			foreach(MbUser user in pUsers.Values)
			{
				JSONClass userJson = new JSONClass();
				string nom = WFComConstants.TranslateLocalUserName(user, pLocale);
				userJson.Add(C_USERS_S_KEY_NAME_S_KEY, nom);
				userJson.Add(C_USERS_S_KEY_ID_S_KEY, user.Id);
				userJson.Add(C_USERS_S_KEY_PROFILE_S_KEY, user.Profile.ToString());
				jsonOut.Add(userJson);
			}

			JSONClass jsonResult = new JSONClass();
			jsonResult.Add(C_USERS_S_KEY, jsonOut);
			jsonResult.Add(C_USERS_CLASS_NAME_S_KEY, pClass.Name);

			return jsonResult;
		}
	}

	public class WFInterfaceStateSelectUser : WFInterfaceStateAdapter
	{
		/// <summary>
		/// Class picked in class selection; each user list request uses its Id.
		/// </summary>
		[RequiredField]
		protected MbClass mSelectedClass;

		public WFInterfaceStateSelectUser() : base(WFInterfaceStatesList.SL_SELECT_USER)
		{ }

		protected override WFInterfaceStatesList updateImpl(WFInterfaceContext pContext)
		{
			if (pContext.getDBManager().hasMessages())
			{
				if (pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_GET_USERS_BY_CLASS_ID_ID))
				{
					MbUserSet hComUserSet = pContext.getDBManager().popMessage<MbUserSet>(MbAsyncVulcanOperation.VULCAN_GET_USERS_BY_CLASS_ID_ID);

					// A null user set sends nothing to the page, but the overlay is still cleared.
					if (hComUserSet != null)
					{
						//Prise en compte de la liste des utilisateurs sur la classe précédente.
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_USERS.Val(),UI_MSG_USERS.BuildData(hComUserSet, mSelectedClass, pContext.getLocaleManager())));
					}
					setAppNotBusyOverlay(pContext);
				}
				else if (pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_USER_LOGIN_ID))
				{
					// On true, a local administrator goes straight to admin home; any other user
					// gets a cursus request, and the overlay stays up until that reply.
					bool result = pContext.getDBManager().popMessage<bool>(MbAsyncVulcanOperation.VULCAN_USER_LOGIN_ID);

					if (result)
					{
						if (pContext.getDBManager().isLoggedUserLocalAdministrator())
						{
							setAppNotBusyOverlay(pContext);
							return WFInterfaceStatesList.SL_ADMIN_HOME;
						}
						else
						{
							pContext.getDBManager().beginGetLoggedUserCursus(pContext.getSimulator());
						}
					}
					else
					{
						setAppNotBusyOverlay(pContext);
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_LOGIN_ERROR.Val()));
					}
				}
				else if (pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_USER_GET_CURSUS_ID))
				{
					// Last step of a non-admin login: onUserLogin runs only once a cursus exists,
					// and its Ordered flag picks the next state, e.g. true leads to SL_CURSUS,
					// false to SL_SELECT_STATION.
					var cursus = pContext.getDBManager().popMessage<MbCursus>(MbAsyncVulcanOperation.VULCAN_USER_GET_CURSUS_ID);
					if (cursus != null)
					{
						setAppNotBusyOverlay(pContext);
						pContext.onUserLogin();
						if (cursus.Ordered)
						{
							return WFInterfaceStatesList.SL_CURSUS;
						}
						else
						{
							return WFInterfaceStatesList.SL_SELECT_STATION;
						}
					}
					else
					{
						// On a null cursus the error is shown and the busy overlay is cleared.
						setAppNotBusyOverlay(pContext);
						// A null cursus fails the login: the error is logged and the page gets the
						// same login error as a wrong PIN.
						Quarevo.Logger.MbLogger.LogError("The logged user don't have a valid CV");
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_LOGIN_ERROR.Val()));
					}
				}
			}

			if (pContext.getUIManager().hasMessages())
			{
				MbUIMessage msg;
				if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_SELECT_USER_CANCEL.Val())) != null)
				{
					// Cancel leaves the overlay up for class selection, which clears it when its
					// site reply arrives.
					setAppBusyOverlay(pContext);
					return WFInterfaceStatesList.SL_SELECT_CLASS;
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LOGIN.Val())) != null)
				{
					// The overlay goes up, then ID and PWD start the asynchronous login; the
					// VULCAN_USER_LOGIN_ID branch above continues it.
					setAppBusyOverlay(pContext);
					string userid = string.Empty, userPin = string.Empty;
					UI_MSG_LOGIN.ExtractData(msg.getContent(), ref userid, ref userPin);
					pContext.getDBManager().beginLoginUser(userid, userPin);
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_USERS.Val())) != null)
				{
					// A users message from the page requests the list again.
					beginLoadUsersByClass(pContext, mSelectedClass.Id, true);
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
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_ENTER_LOGIN_ADMIN.Val())) != null)
				{
					return WFInterfaceStatesList.SL_LOGIN_ADMIN;
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val())) != null)
				{
					// A pending no-database flag shows the matching warning instead of loading the
					// users.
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
						beginLoadUsersByClass(pContext, mSelectedClass.Id, true);
					}
				}
			}

			return WFInterfaceStatesList.SL_NONE;
		}

		protected void beginLoadUsersByClass(WFInterfaceContext pContext, string pClassId, bool pForceUpdate = false)
		{
			// The overlay goes up before the request; the VULCAN_GET_USERS_BY_CLASS_ID_ID branch
			// of updateImpl clears it.
			setAppBusyOverlay(pContext);
			// Récupération des utilisateurs de la classe sélectionnée
			pContext.getDBManager().beginSimulatorGetUsersByClassId(pClassId, true, null);
		}

		protected override void onEnterImpl(WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
		{
			// Logs out any user on entry, so coming back here after a login starts without a
			// logged-in user.
			pContext.onUserLogout();
			UnityEngine.Resources.UnloadUnusedAssets();
			pContext.loadNavigationResource("selectUserPage");
		}

		protected override void onPageReloadRequest(WFInterfaceContext pContext)
		{
			// A page reload requests the selected class's users again.
			beginLoadUsersByClass(pContext, mSelectedClass.Id, true);
		}
	}
}
