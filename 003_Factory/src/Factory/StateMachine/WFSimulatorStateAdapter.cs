/*
 * Abstract base for every simulator state. Each update first handles messages common to all
 * states: volume, configuration requests, configuration updates and window focus. At the retry
 * interval it then checks the network connection and the license, and leaves the program on
 * repeated failure or on expiry. Only after that does it delegate to the subclass's updateImpl.
 * onLeave clears the network link before calling the subclass's leave hook.
 */
using Quarevo.Application;
using Quarevo.Exercise;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.StateMachine;
using Quarevo.Tools;
using Factory.Application;
using Factory.StationConfig;
using Factory.Network;
using Factory.Exercise;

namespace Factory.StateMachine
{
	/*
	 * WFSimulatorStateAdapter
	 */
	public abstract class WFSimulatorStateAdapter : MbStateAbstract<WFSimulatorContext, WFSimulatorStatesList>
	{
		#region Accessors
		/// <summary>
		/// These are per-state instance values, so each state keeps its own check timer and
		/// consecutive-failure count.
		/// </summary>
		[RequiredField]
		protected			 long  mLastNetworkCheckTime;
		[RequiredField]
		protected			 int   mNLConnectionErrorCount;
		#endregion Accessors

		#region Public methods
		protected WFSimulatorStateAdapter(WFSimulatorStatesList pId)
		  : base(pId)
		{
			mLastNetworkCheckTime = 0;
			mNLConnectionErrorCount = 0;
		}

		public override WFSimulatorStatesList  	update(WFSimulatorContext pContext)
		{
			// Processing networkMessages
			if(pContext.getNetworkLink().hasMessages())
			{
				MbNetworkMessage lNetMessage = null;

				// These message IDs are popped here before updateImpl runs, so subclasses never
				// see them.
				if((lNetMessage = pContext.getNetworkLink().popMessage(NET_MSG_SOUND_STATUS.ID)) != null)
				{
					int lSoundStatus = NET_MSG_SOUND_STATUS.ExtractData(lNetMessage);
					pContext.getSoundManager().setVolume(lSoundStatus);
				}
				// Replies to a configuration request with the current Headrig, HeadrigG4 and
				// Canter configuration file names.
				if((lNetMessage = pContext.getNetworkLink().popMessage(NET_MSG_GET_CONFIGURATION.ID)) != null)
				{
					pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_GET_CONFIGURATION.ID,
					                                                                    NET_MSG_GET_CONFIGURATION.BuildData(
																														pContext.getConfFileNameHeadrig(),
																														pContext.getConfFileNameHeadrigG4(),
																														pContext.getConfFileNameCanter()
																														)));
				}
				// Handles a configuration update for the three station types. For each type it
				// saves the new set and removes the previous set. It then stores the three new
				// file names in the context, writes them into the configuration, saves it to disk
				// and sends an acknowledgement.
				if((lNetMessage = pContext.getNetworkLink().popMessage(NET_MSG_UPDATE_CONFIGURATION.ID)) != null)
				{
					string lConfFileNameHeadrig		= string.Empty;
					WFHeadrigStationConfig.WFSet lConfSetHeadrig = null;
					WFHeadrigStationConfig.WFSet lPrevConfSetHeadrig = null;
					string lConfFileNameHeadrigG4	= string.Empty;
					WFHeadrigG4StationConfig.WFSet lConfSetHeadrigG4 = null;
					WFHeadrigG4StationConfig.WFSet lPrevConfSetHeadrigG4 = null;
					string lConfFileNameCanter		= string.Empty;
					WFCanterStationConfig.WFSet lConfSetCanter = null;
					WFCanterStationConfig.WFSet lPrevConfSetCanter = null;

					NET_MSG_UPDATE_CONFIGURATION.ExtractData(lNetMessage,
															 ref lConfSetHeadrig, ref lPrevConfSetHeadrig,
															 ref lConfFileNameHeadrig,
															 ref lConfSetHeadrigG4, ref lPrevConfSetHeadrigG4,
															 ref lConfFileNameHeadrigG4,
															 ref lConfSetCanter, ref lPrevConfSetCanter,
															 ref lConfFileNameCanter
															 );

					lConfSetHeadrig.save();
					lConfSetHeadrigG4.save();
					lConfSetCanter.save();

					lPrevConfSetHeadrig.remove();
					lPrevConfSetHeadrigG4.remove();
					lPrevConfSetCanter.remove();

					pContext.setConfFileNameHeadrig(lConfFileNameHeadrig);
					pContext.setConfFileNameHeadrigG4(lConfFileNameHeadrigG4);
					pContext.setConfFileNameCanter(lConfFileNameCanter);
					pContext.updateConfiguration(pContext.getConfManager());

					pContext.getConfManager().save();
					pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_UPDATE_CONFIGURATION_ACK.ID));
				}
				if((lNetMessage = pContext.getNetworkLink().popMessage(NET_MSG_SET_FOCUS.ID)) != null)
				{
					MbLogger.LogInfo("Set FOCUS");
          // After taking focus, the same message ID is sent back as the reply.
          MbWindowPosition.SetCurrentWindowFocus();
					pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_SET_FOCUS.ID));
				}
			}

			// Check if nl is connected: leave application if it is stopped for a certain time
			if(pContext.getExecutionTime() - mLastNetworkCheckTime > pContext.getNetworkLink().getRetryConnectionDelay())
			{
				if(pContext.getNetworkLink().isConnected() == false)
				{
					// Counts consecutive failed checks, and any connected check resets the count.
					// For example, with a maximum of 3 retries, the third failed check in a row
					// exits the program.
					++mNLConnectionErrorCount;
					if(mNLConnectionErrorCount == pContext.getNetworkLink().getMaxRetryConnection())
					{
						MbLogger.LogError("No server to connect to. Leaving application");
						MbUtilities.ExitImmediately(true);
					}
				}
				else
				  mNLConnectionErrorCount = 0;

				mLastNetworkCheckTime = pContext.getExecutionTime();

				// License expiry is tested at the same interval as the network check, not on every
				// frame.
				if(pContext.getLicenseManager().isExpired())
				{
					MbLogger.LogError("Your license has expired. Leaving");
					MbUtilities.ExitImmediately(true);
				}
			}

			return updateImpl(pContext);
		}

		#region Implementation MbStateAbstract
		public override void  	onEnter(WFSimulatorContext pContext, MbStateAbstract<WFSimulatorContext, WFSimulatorStatesList> pOldState)
		{
			// The 'as' cast turns a previous state that is not an adapter into null, the same as
			// having no previous state.
			if(pOldState != null)
			  onEnterImpl(pContext, pOldState as WFSimulatorStateAdapter);
			else
			  onEnterImpl(pContext, null);
		}
		
		public override void 	onLeave(WFSimulatorContext pContext)
		{
			// Any messages still queued on the link are dropped before the subclass's leave logic
			// runs, so they do not carry over to the next state.
			pContext.getNetworkLink().clear();
			onLeaveImpl(pContext);
		}
		#endregion Implementation MbStateAbstract
		#endregion Public methods

		#region Reference Implementation
		protected abstract WFSimulatorStatesList  updateImpl(WFSimulatorContext pContext);
		protected virtual  void		onEnterImpl(WFSimulatorContext pContext, WFSimulatorStateAdapter pOldState) {}
		protected virtual  void 	onLeaveImpl(WFSimulatorContext pContext) {}
		#endregion Reference Implementation
	}
}
