/*
 * Runs the admin PIN login screen in the interface state machine. Each update handles at most one
 * UI message, tried in a fixed order: cancel, login, turn-off, then page loaded. A matching PIN
 * moves to admin home and cancel goes back to class selection. A wrong PIN keeps this state and
 * asks the page to show an error. Page load only shows a missing-database warning while that flag
 * is set.
 */
namespace Factory.StateMachine
{
	using Quarevo.Tools;
	using Factory.Application;
	using Factory.UI;
	using Quarevo.StateMachine;
	using Quarevo.Vulcan;
	using Quarevo.Vulcan.Object;
	using Quarevo.UI;
	using Quarevo.NetworkLink;
	using Factory.Network;

	using static Factory.WFComConstants;
	using static Factory.UI.WFUIMessagesExtensions;

	public static class UI_MSG_LOGIN_ADMIN
	{
		public static readonly string C_PASSWORD_R_KEY = "PWD";

		public static void ExtractData(JSONNode pData, ref string pUserPin)
		{
			// Overwrites the caller's string with the cast of the PWD value from the message
			// payload.
			pUserPin = (string)pData[C_PASSWORD_R_KEY];
		}

	}

	public class WFInterfaceStateLoginAdmin : WFInterfaceStateAdapter
	{
		public WFInterfaceStateLoginAdmin() : base(WFInterfaceStatesList.SL_LOGIN_ADMIN)
		{ }

		protected override WFInterfaceStatesList updateImpl(WFInterfaceContext pContext)
		{
			if (pContext.getUIManager().hasMessages())
			{
				MbUIMessage msg;
				if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LOGIN_ADMIN_CANCEL.Val())) != null)
				{
					//Le user a annullé, on retourne à la page de login
					setAppBusyOverlay(pContext);
					// The overlay stays up into the next state; class selection clears it when its
					// site reply arrives.
					return WFInterfaceStatesList.SL_SELECT_CLASS;
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LOGIN_ADMIN.Val())) != null)
				{
					string userPin = string.Empty;
					UI_MSG_LOGIN_ADMIN.ExtractData(msg.getContent(), ref userPin);
					var refUserpin = pContext.getConfManager().getKeyValue("Database", "localAdminPassword");
					// Login passes only when the configured local admin password is non-empty and
					// equal to the entered PIN, so an unset or empty setting rejects every PIN.
					if (refUserpin != null && refUserpin.Length > 0 && refUserpin == userPin)
					{
						return WFInterfaceStatesList.SL_ADMIN_HOME;
					}
					else
					{
						// Clears the overlay so the page can take another entry after the error.
						setAppNotBusyOverlay(pContext);
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_LOGIN_ADMIN_ERROR.Val()));
					}
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LOGIN_TURN_OFF.Val())) != null)
				{
					pContext.turnOff();
					pContext.getUIManager().sendMessage(
						new MbUIMessage(
							WFUIMessages.UI_MSG_LOGIN_TURN_OFF.Val(),
							UI_MSG_LOGIN_TURN_OFF.BuildData(WFConstants.C_SHUTDOWN_MS_DELAY)
						)
					);
				}
				else if ((msg = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val())) != null)
				{
					// The warning names a remote database when the database manager is on the
					// cloud, otherwise a local one.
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
				}
			}
			return WFInterfaceStatesList.SL_NONE;
		}

		protected override void onEnterImpl(WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
		{
			// Frees unused assets before loading the page, whose page-loaded message is handled in
			// updateImpl.
			UnityEngine.Resources.UnloadUnusedAssets();
			pContext.loadNavigationResource("loginAdminPage");
		}
	}
}
