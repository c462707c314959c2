/*
 * Base for interface states. update runs shared per-frame work and then delegates to updateImpl:
 * joystick and calibration pre-processing, a logout wait that blocks everything else, common UI
 * messages, calibration messages, network-link retry counting and database connection checks.
 * Flags record whether a database-lost or simulator-lost overlay was requested, and busy overlays
 * are not sent over them. onEnter clears the logout wait, and onLeave unloads the view and clears
 * the UI and network queues before the subclass hooks run.
 */
using Factory.Application;
using Factory.Network;
using Factory.UI;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.StateMachine;
using Quarevo.UI;
using Quarevo.Vulcan;
using Quarevo.Vulcan.Object;

namespace Factory.StateMachine
{
	public abstract class WFInterfaceStateAdapter : MbStateAbstract<WFInterfaceContext, WFInterfaceStatesList>
	{
		/// <summary>
		/// Compared with differences of getExecutionTime. Before the first check the field holds
		/// the default 0, so the first comparison measures from time zero.
		/// </summary>
		[RequiredField]
		protected long mLastDBCheckTime;
		[RequiredField]
		protected long mLastNetworkCheckTime;
		[RequiredField]
		protected int mNLConnectionErrorCount;

		[RequiredField]
		protected bool mDBErrorRaised;
		[RequiredField]
		protected bool mDBHasBeenConnected;
		[RequiredField]
		protected bool mWarnNoDBInLoginState;

		//these tags is to avoid requesting 2 overlays at the same moment
		[RequiredField]
		protected bool mHasDBLostOverlay;
		[RequiredField]
		protected bool mHasSimuLostOverlay;

		/// <summary>
		/// While true, update only watches database replies for the logout and user refresh, and
		/// returns SL_NONE without handling UI, calibration or connection checks.
		/// </summary>
		protected bool mWaitingLocalDBManagerResponse;

		protected WFInterfaceStateAdapter(WFInterfaceStatesList pId)
			: base(pId)
		{
			mLastNetworkCheckTime = 0;
			mNLConnectionErrorCount = 0;
		}

		protected void setAppBusyOverlay(WFInterfaceContext pContext)
		{
			// The busy and not-busy messages are not sent while either lost overlay is flagged.
			if (!mHasDBLostOverlay && !mHasSimuLostOverlay)
				pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_APP_BUSY.Val()));
		}

		protected void setAppNotBusyOverlay(WFInterfaceContext pContext)
		{
			if (!mHasDBLostOverlay && !mHasSimuLostOverlay)
				pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_APP_NOT_BUSY.Val()));
		}

		protected abstract WFInterfaceStatesList updateImpl(WFInterfaceContext pContext);

		public override WFInterfaceStatesList update(WFInterfaceContext pContext)
		{
			// Runs even during the logout wait, so joystick input and calibration button presses
			// are still captured.
			pContext.getJoystickManager().preUpdate();
			pContext.getCalibration().preProcess(pContext);

			if (mWaitingLocalDBManagerResponse)
			{
				if (pContext.getDBManager().hasMessages())
				{
					if (pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_USER_LOGOUT_ID))
					{
						pContext.getDBManager().popMessage<bool>(MbAsyncVulcanOperation.VULCAN_USER_LOGOUT_ID);
						// A logout reply starts a user-list refresh, and the wait continues until
						// the GET_USERS reply arrives.
						pContext.getDBManager().beginSimulatorGetUsers(true);//like this we will receive new stats for completed and validated exercises rooms
					}
					else if (pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_GET_USERS_ID))
					{
						mWaitingLocalDBManagerResponse = false;
						MbUserSet lUserSet = pContext.getDBManager().popMessage<MbUserSet>(MbAsyncVulcanOperation.VULCAN_GET_USERS_ID);
						// On a null user set the wait has ended, the overlay is cleared and the state
						// is kept.
						setAppNotBusyOverlay(pContext);
						if (lUserSet != null)
						{
							return WFInterfaceStatesList.SL_SELECT_CLASS;
						}
					}
				}

				return WFInterfaceStatesList.SL_NONE;
			}

			if (pContext.getUIManager().hasMessages())
			{
				MbUIMessage lMessage = null;

				// On page load, sends the current volume, network status, full locale and, if a
				// user is logged in, the user's display name so the new page starts with current
				// values.
				if ((lMessage = pContext.getUIManager().readMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val())) != null)
				{
					UnityEngine.GameObject.Find("LocaleManager").GetComponent<WFLocaleManager>().SetLocaleManager(pContext.getLocaleManager());

					pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_SOUND_STATUS.Val(),
						UI_MSG_SOUND_STATUS.BuildData(pContext.getSoundManager().getVolume())));

					pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_NETWORK_STATUS.Val(),
						UI_MSG_NETWORK_STATUS.BuildData(pContext.getDBManager().isConnected(), pContext.getDBManager().isLocal())));

					pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_LOCALE.Val(),
						UI_MSG_LOCALE.BuildData(pContext.getLocaleManager())));

					if (pContext.getDBManager().hasLoggedUser())
					{
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_USER_STATUS.Val(),
							UI_MSG_USER_STATUS.BuildData(pContext.getDBManager().getLoggedUser(), pContext.getLocaleManager())));
					}
				}

				// The following messages are each checked in turn, so several can be handled in
				// one frame; a return stops the checks after it.
				if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_SOUND_STATUS.Val())) != null)
				{
					int lNewVolume = 0;
					UI_MSG_SOUND_STATUS.ExtractData(lMessage.getContent(), ref lNewVolume);

					pContext.getSoundManager().setVolume(lNewVolume);
					// A volume set in the interface is applied locally and also forwarded over the
					// network link.
					pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_SOUND_STATUS.ID,
						NET_MSG_SOUND_STATUS.BuildData(lNewVolume)));
				}
				if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LOGOUT.Val())) != null)
				{
					//block the interface while the user list is refreshed
					setAppBusyOverlay(pContext); 

					// The wait flag is set before beginLogoutUser, so the replies are handled by
					// the wait branch on the next frames.
					mWaitingLocalDBManagerResponse = true;
					pContext.getDBManager().beginLogoutUser();
					return WFInterfaceStatesList.SL_NONE;
				}
				if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_SIMU_UNAVAILABLE.Val())) != null)
				{
					MbLogger.LogError("No client connected. Leaving application");
					MbUtilities.ExitImmediately(true);
				}
                if((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LICENSE_EXPIRED.Val())) != null)
                {
                    MbUtilities.ExitImmediately(true);
                }
                if((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_DATABASE_UNAVAILABLE.Val())) != null)
				{
					// Ignored while the simulator-lost overlay is flagged. Otherwise it sets the
					// warn flag and clears the database overlay flag; the view is reloaded if the
					// state is already SL_SELECT_CLASS, and the state switches there if not.
					if (!mHasSimuLostOverlay)
					{
						mWarnNoDBInLoginState = true;
						mHasDBLostOverlay = false;
						if (mId == WFInterfaceStatesList.SL_SELECT_CLASS)
						{
							pContext.getUIManager().getDefaultView().reloadResource();
						}
						else
						{
							return WFInterfaceStatesList.SL_SELECT_CLASS;
						}
					}
				}
				if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_GO_HOME.Val())) != null)
				{
					// Ignored when no user is logged in. A local administrator goes to
					// SL_ADMIN_HOME, then an ordered cursus goes to SL_CURSUS, and anyone else
					// goes to SL_SELECT_STATION.
					if (pContext.getDBManager().hasLoggedUser())
					{
						if (pContext.getDBManager().isLoggedUserLocalAdministrator())
							return WFInterfaceStatesList.SL_ADMIN_HOME;
                        else if(pContext.getDBManager().getLoggedUser().Cursus.Ordered == true)
                        {
                            return WFInterfaceStatesList.SL_CURSUS;
                        }
                        else
							return WFInterfaceStatesList.SL_SELECT_STATION;
					}
				}
				if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_RELOAD_INTERFACE.Val())) != null)
				{
					onPageReloadRequest(pContext);
				}
			}

			//CALIBRATION
			pContext.getCalibration().process(pContext);

			// NETWORK MANAGEMENT
			if (pContext.getExecutionTime() - mLastNetworkCheckTime > pContext.getNetworkLink().getRetryConnectionDelay())
			{
				if (!pContext.getNetworkLink().isConnected())
				{
					mNLConnectionErrorCount++;

					if (mNLConnectionErrorCount == pContext.getNetworkLink().getMaxRetryConnection())
					{
						mHasSimuLostOverlay = true;
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_SIMU_UNAVAILABLE.Val()));
					}
				}
				else
				{
					mNLConnectionErrorCount = 0;
				}

				mLastNetworkCheckTime = pContext.getExecutionTime();
			}

			// DB MANAGEMENT
			if (!pContext.getDBManager().isConnected())
			{
				// A database loss is reported once, and only while the network link is connected.
				// If the database had been connected before, the lost overlay is raised; if it
				// never was, only the login warning flag is set.
				if (!mDBErrorRaised && pContext.getNetworkLink().getStatus() == MbNetworkLinkStatus.NLS_CONNECTED)
				{
					// warn to App that we are lost the db
					if (mDBHasBeenConnected)
					{
						mHasDBLostOverlay = true;
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_DATABASE_UNAVAILABLE.Val()));
					}
					else
					{
						mWarnNoDBInLoginState = true;
					}
					mDBErrorRaised = true;
				}				
			}
			else
			{
				mDBHasBeenConnected = true;
				mDBErrorRaised = false;

				// While connected, the network status and the license expiry check run at most
				// once per C_DB_CONNECTION_RETRY_DELAY_MS.
				if (pContext.getExecutionTime() - mLastDBCheckTime > WFConstants.C_DB_CONNECTION_RETRY_DELAY_MS)
				{
					pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_NETWORK_STATUS.Val(),
						UI_MSG_NETWORK_STATUS.BuildData(pContext.getDBManager().isConnected(), pContext.getDBManager().isLocal())));

					mLastDBCheckTime = pContext.getExecutionTime();

					if (pContext.getLicenseManager().isExpired())
					{
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_LICENSE_EXPIRED.Val()));
					}
				}
			}

			return updateImpl(pContext);
		}

		public override void onEnter(WFInterfaceContext pContext, MbStateAbstract<WFInterfaceContext, WFInterfaceStatesList> pOldState)
		{
			mWaitingLocalDBManagerResponse = false;

			if (pOldState != null)
			{
				// The old state is cast with as, so an old state that is not a
				// WFInterfaceStateAdapter reaches onEnterImpl as null.
				onEnterImpl(pContext, pOldState as WFInterfaceStateAdapter);
			}
			else
			{
				onEnterImpl(pContext, null);
			}			
		}

		public override void onLeave(WFInterfaceContext pContext)
		{
			// The view is unloaded and both message queues are cleared before onLeaveImpl, so
			// messages left over are not seen by the next state.
			pContext.getUIManager().getDefaultView().unloadResource();
			pContext.getUIManager().clear();
			pContext.getNetworkLink().clear();

			onLeaveImpl(pContext);
		}

		protected virtual void onEnterImpl(WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
		{
		}

		protected virtual void onLeaveImpl(WFInterfaceContext pContext)
		{
		}

		protected virtual void onPageReloadRequest(WFInterfaceContext pContext)
		{
		}
	}
}
