namespace Factory.StateMachine
{
	using Quarevo.Tools;
	using Factory.Application;
	using Factory.Network;
	using Factory.UI;
	using Quarevo.License;
	using Quarevo.NetworkLink;
	using Quarevo.StateMachine;
	using Quarevo.UI;
	using Quarevo.Vulcan.Object;
	using Quarevo.Vulcan;
	using static Quarevo.Logger.MbLogger;

	using static Factory.WFComConstants;
	using static Factory.UI.WFUIMessagesExtensions;

	public class WFInterfaceStateInit : WFInterfaceStateAdapter
	{
		protected enum MbFocusToggleState
		{
			FTS_INIT,
			FTS_PROGRESS,
			FTS_DONE,
		}

		protected bool mPageIsLoaded;

		protected MbFocusToggleState mFocusToggleState;
		/// <summary>
		/// Hands window focus to the other side and waits for the same message to come back before
		/// taking focus again. Call it on every update. It returns true once the round trip is
		/// done, and from then on always returns true.
		/// </summary>
		protected bool manageFocusToggle(WFInterfaceContext pContext)
		{
			if (mFocusToggleState == MbFocusToggleState.FTS_DONE)
			{
				//Si tout est fait on renvoi juste true
				return true;
			}

			if (mFocusToggleState == MbFocusToggleState.FTS_INIT)
			{
				LogInfo("Release FOCUS");
				MbWindowPosition.SetNoActiveWindow();
				pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_SET_FOCUS.ID));
				mFocusToggleState = MbFocusToggleState.FTS_PROGRESS;
			}

			if (mFocusToggleState == MbFocusToggleState.FTS_PROGRESS)
			{
				if (pContext.getNetworkLink().popMessage(NET_MSG_SET_FOCUS.ID) != null)
				{
					LogInfo("Set FOCUS");
					MbWindowPosition.SetCurrentWindowFocus();
					mFocusToggleState = MbFocusToggleState.FTS_DONE;
					return true;
				}
			}
			return false;
		}

		public WFInterfaceStateInit() : base(WFInterfaceStatesList.SL_INIT)
		{ }

		protected override WFInterfaceStatesList updateImpl(WFInterfaceContext pContext)
		{
			bool b = true;

			// The page must be loaded and the network connected, in either order, before leaving
			// this state.
			if (mPageIsLoaded && pContext.getNetworkLink().getStatus() == MbNetworkLinkStatus.NLS_CONNECTED)
			{
				//La page est chargée et on s'est connecté au serveur, c'est bon on peut continuer.
				if (b && manageFocusToggle(pContext))
				{
					return WFInterfaceStatesList.SL_SELECT_CLASS;
				}
				else
				{
					return WFInterfaceStatesList.SL_NONE;
				}
			}

			if (pContext.getUIManager().hasMessages() == true)
			{
				// The connection may already be up when the load message arrives, so it is checked
				// here as well.
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val()) != null)
				{
					mPageIsLoaded = true;

					//On est passé par la déclaration de la fin du chargement de la page, 
					//mais il se peut qu'on soit connecté alors qu'on a pas eu connaissance du message.
					if (pContext.getNetworkLink().getStatus() == MbNetworkLinkStatus.NLS_CONNECTED)
					{
						if (manageFocusToggle(pContext))
						{
							return WFInterfaceStatesList.SL_SELECT_CLASS;
						}
						else
						{
							return WFInterfaceStatesList.SL_NONE;
						}
					}
				}
			}
			return WFInterfaceStatesList.SL_NONE;
		}

		protected override void onEnterImpl(WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
		{
			pContext.getJoystickManager().initialize();
			//On demarre les connections avec le serveur et la DB.
			pContext.getNetworkLink().startConnection();
			// Both connections are only started here. Their results are read in later updates.
			pContext.getDBManager().startConnection();

			pContext.loadNavigationResource("preloadingPage");

			//On s'assure que la license est valide
			MbDecodeResult result = pContext.getLicenseManager().getDecodeResult();
			// Without a successfully decoded licence the application quits at once.
			if (result != MbDecodeResult.DR_OK)
			{
				LogError("You don't have a valid license. Error code : " + result);
				MbUtilities.ExitImmediately(true);
			}
		}
	}
}
