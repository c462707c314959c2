/*
 * Waits for a simulation to be started. It builds the exercise from the variation carried in an
 * enter-simulation message and replies with either OK or FAILED. It moves to SL_SIM only when an
 * enter-simulation OK message is popped from the link.
 */
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.StateMachine;
using Quarevo.Vulcan.Object;
using Factory.Application;
using Factory.Network;
using Factory.Exercise;

namespace Factory.StateMachine
{
	/*
	 * WFSimulatorStateWaitSim
	 */
	public class WFSimulatorStateWaitSim : WFSimulatorStateAdapter
	{
    #region Accessors
		protected WFExercise     mExercise;
		#endregion Accessors


		#region Implementation abstractMbState
		public WFSimulatorStateWaitSim	()
      : base(WFSimulatorStatesList.SL_WAIT_SIM)
		{}

		protected override WFSimulatorStatesList  updateImpl(WFSimulatorContext pContext)
		{
			if(pContext.getNetworkLink().getStatus() == MbNetworkLinkStatus.NLS_CONNECTED &&
				pContext.getNetworkLink().hasMessages())
			{
				MbNetworkMessage	lNetMessage = null;

				// A variation that the factory cannot turn into an exercise leads to a FAILED
				// reply and an error log. The state does not change in that case.
				if((lNetMessage = pContext.getNetworkLink().popMessage(NET_MSG_ENTER_SIMULATION.ID)) != null) 
				{
					MbExerciseVariation	lVariation = null;
					NET_MSG_ENTER_SIMULATION.ExtractData(lNetMessage, ref lVariation);
					mExercise = WFExerciseFactory.BuildExerciseFromDatas(lVariation, pContext);
					if(mExercise != null)
					{
						pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_ENTER_SIMULATION_OK.ID));
					}
					else
					{
						pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_ENTER_SIMULATION_FAILED.ID));
						MbLogger.LogError("Can't build exercise from the given datas");
					}
				}
				// The transition depends on popping NET_MSG_ENTER_SIMULATION_OK from the link, not
				// on building the exercise here. Until that message arrives, SL_NONE keeps the
				// machine waiting.
				if(pContext.getNetworkLink().popMessage(NET_MSG_ENTER_SIMULATION_OK.ID) != null)
				{
					return WFSimulatorStatesList.SL_SIM;
				}
			}
			return WFSimulatorStatesList.SL_NONE;
		}
		
		protected override void		onEnterImpl(WFSimulatorContext pContext, WFSimulatorStateAdapter pOldState)
		{
		}
		#endregion Implementation abstractMbState
	}
}
