/*
 * Runs a live exercise. While the link is connected and has messages, it forwards simulation
 * messages to the exercise. It also gathers all queued input-cache messages into one exercise
 * message. It returns to waiting once the exercise stops running. Entering starts results
 * streaming and turns standby off; leaving drops the exercise, hides the camera screens and turns
 * standby back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarevo.NetworkLink;
using Quarevo.Exercise;
using Quarevo.StateMachine;
using Quarevo.Tools;
using Factory.Application;
using Factory.Network;
using Factory.Exercise;

namespace Factory.StateMachine
{
	/*
	 * WFSimulatorStateSim
	 */
	public class WFSimulatorStateSim : WFSimulatorStateAdapter
	{
    #region Accessors
		[RequiredField]
  	protected WFExercise   mExercise;
		#endregion Accessors


		#region Implementation abstractMbState
		public WFSimulatorStateSim	()
      : base(WFSimulatorStatesList.SL_SIM)
		{}

		protected override WFSimulatorStatesList	updateImpl(WFSimulatorContext pContext)
		{
			// Network messages reception
			if(pContext.getNetworkLink().getStatus() == MbNetworkLinkStatus.NLS_CONNECTED &&
				pContext.getNetworkLink().hasMessages())
			{
				MbNetworkMessage	lNetMessage = null;

				if((lNetMessage = pContext.getNetworkLink().popMessage(NET_MSG_SIMULATION_MESSAGE.ID)) != null) 
				{
					int	 		lMessageID = 0;
					JSONNode 	lParams = null;
					NET_MSG_SIMULATION_MESSAGE.ExtractData(lNetMessage, ref lMessageID, ref lParams);
					mExercise.receiveMessage(lMessageID, lParams);
				}
				// Drains every pending input-cache message in the order popMessage returns them.
				// They are delivered as one EX_MSG_INPUT_CACHE message holding the whole queue,
				// not as one message each.
				if(pContext.getNetworkLink().hasMessage(NET_MSG_SET_INPUT_CACHE.ID))
				{
					Queue<string> lBuffer = new Queue<string>();
					while(pContext.getNetworkLink().hasMessage(NET_MSG_SET_INPUT_CACHE.ID))
					{
						lNetMessage = pContext.getNetworkLink().popMessage(NET_MSG_SET_INPUT_CACHE.ID);
						string	lInput  = string.Empty;
						NET_MSG_SET_INPUT_CACHE.ExtractData(lNetMessage, ref lInput);
						lBuffer.Enqueue(lInput);
					}
					mExercise.receiveMessage(EX_MSG_INPUT_CACHE.ID, EX_MSG_INPUT_CACHE.BuildData(lBuffer));
				}
			}

			// Exercise udate
			if(mExercise.update() != MbExerciseUpdateResult.EXERCISE_RUNNING)
			{
				// Exercice is over we go in wait state
				return WFSimulatorStatesList.SL_WAIT_SIM;
			}
			return WFSimulatorStatesList.SL_NONE;
		}

		protected override void	onEnterImpl(WFSimulatorContext pContext, WFSimulatorStateAdapter pOldState)
		{
			// Unused assets are unloaded before results streaming starts. Standby is off for as
			// long as the simulation runs.
			Resources.UnloadUnusedAssets();
			mExercise.launchResultsStreaming();

			pContext.getStandbyManager().setStatus(false);
		}
		
		protected override void	onLeaveImpl(WFSimulatorContext pContext)
		{
			// Destroying exercise instance
			mExercise = null;

			WFUICameraScreen.HeadrigG4ProgrammingOrder.Show(false);
			WFUICameraScreen.Get().Show(false);

			pContext.getStandbyManager().setStatus(true);
		}
    #endregion Implementation abstractMbState
	}
}
