using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using Quarevo.StateMachine;
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Vulcan;
using Quarevo.Vulcan.Object;
using Quarevo.Exercise;
using Quarevo.NetworkLink;

using Factory.Application;
using Factory.Network;
using Factory.UI;


namespace Factory.StateMachine
{
	/// <summary>
	/// Demo exercise state: on entry it picks a licensed exercise at random, forces demo settings
	/// on it and asks the simulator to start it, and any end, failure or leave request returns to
	/// class selection.
	/// </summary>
	public class WFInterfaceStateShowOff : WFInterfaceStateAdapter
	{
		public WFInterfaceStateShowOff() : base(WFInterfaceStatesList.SL_SHOW_OFF)
		{
		}

		protected override WFInterfaceStatesList updateImpl(WFInterfaceContext pContext)
		{
			/************************ Gestion des messages réseaux ***********************/
			if (pContext.getNetworkLink().getStatus() == MbNetworkLinkStatus.NLS_CONNECTED && pContext.getNetworkLink().hasMessages())
			{
				//réponse à entrer en simulation
				if (pContext.getNetworkLink().popMessage(NET_MSG_ENTER_SIMULATION_OK.ID) != null)
				{
					// The OK message is echoed back to the simulator before the busy overlay is
					// removed.
					pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_ENTER_SIMULATION_OK.ID));

					// on désactive le overlay en attente de la réponse réseau
					setAppNotBusyOverlay(pContext);
				}
				//impossible d'entrer en simulation
				if (pContext.getNetworkLink().popMessage(NET_MSG_ENTER_SIMULATION_FAILED.ID) != null)
				{
					MbLogger.LogError("Simulator can't build exercise with the given datas for show off");
					return WFInterfaceStatesList.SL_SELECT_CLASS;
				}
				//arrêt de la simulation
				if (pContext.getNetworkLink().popMessage(NET_MSG_LEAVE_SIMULATION.ID) != null)
				{
					return WFInterfaceStatesList.SL_SELECT_CLASS;
				}
				//traitement des messages venant de la simulation
				if (pContext.getNetworkLink().popMessage(NET_MSG_SIMULATION_UI_DATA.ID) != null)
				{
					//rien pour le moment, on pop juste le message
				}
				//messages de situation de l'exercice
				if (pContext.getNetworkLink().hasMessage(NET_MSG_SIMULATION_MESSAGE.ID))
				{
					// Filled by ExtractData; only a fatal error code is handled here, and any
					// other situation is popped and ignored.
					int lMessage = 0;
					JSONNode lDatas = null;

					// on extrait la situation
					NET_MSG_SIMULATION_MESSAGE.ExtractData(pContext.getNetworkLink().popMessage(NET_MSG_SIMULATION_MESSAGE.ID), ref lMessage, ref lDatas);

					if (lMessage == EX_MSG_FATAL_ERROR.ID)
					{
						// A fatal error is acknowledged by sending the same code back, and the
						// state stays as it is.
						pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_SIMULATION_MESSAGE.ID, NET_MSG_SIMULATION_MESSAGE.BuildData(Quarevo.Exercise.EX_MSG_FATAL_ERROR.ID)));
					}
				}
			}

			/******************** Gestion des message venant du systeme de menu ********************/
			if (pContext.getUIManager().hasMessages())
			{
				//validation de la quitation de la page ( traitement différent en fonction du mode d'utilisation choisi ) :
				//	- la navigation est libre : la page est quittée
				//  - on suit un parcours pédagogique (CV) : le CV est déclenché
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_LEAVE_SHOW_OFF.Val()) != null)
				{
					// The simulator is told the exercise was left before its end before the state
					// returns to class selection.
					pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_SIMULATION_MESSAGE.ID, NET_MSG_SIMULATION_MESSAGE.BuildData(EX_MSG_LEAVE_BEFORE_END.ID)));
					return WFInterfaceStatesList.SL_SELECT_CLASS;
				}

				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val()) != null)
				{
					// nothing specific to do for the moment
				}
			}

			// SL_NONE keeps the current state.
			return WFInterfaceStatesList.SL_NONE;
		}

		protected override void onEnterImpl(WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
		{
			pContext.loadNavigationResource("showOff");

			List<String[]> lEligibleExercises = new List<String[]>();
			if (pContext.getLicenseManager().hasRightsForHeadrig())
			{
				lEligibleExercises.Add(new String[]{ WFComConstants.C_SHOW_OFF_EXERCISE_1_HEADRIG, WFComConstants.C_SHOW_OFF_EXERCISE_LEVEL_HEADRIG, WFComConstants.C_SHOW_OFF_STEP_HEADRIG});
				lEligibleExercises.Add(new String[]{ WFComConstants.C_SHOW_OFF_EXERCISE_2_HEADRIG, WFComConstants.C_SHOW_OFF_EXERCISE_LEVEL_HEADRIG, WFComConstants.C_SHOW_OFF_STEP_HEADRIG});
			}
			if (pContext.getLicenseManager().hasRightsForCanter())
			{
				lEligibleExercises.Add(new String[]{ WFComConstants.C_SHOW_OFF_EXERCISE_1_CANTER_CONC, WFComConstants.C_SHOW_OFF_EXERCISE_LEVEL_CANTER, WFComConstants.C_SHOW_OFF_STEP_CANTER});
			}

			// If the upper bound of MbRandom.Range is exclusive, as with Unity's integer
			// Random.Range, Count - 1 never reaches the last entry: with both licences (3 entries)
			// only indices 0 and 1 are drawn. With no licence the list is empty and this indexing
			// throws.
			String[] aShowOffData = lEligibleExercises[MbRandom.Range(0, lEligibleExercises.Count - 1)];

			// The cursus is read from the offline file named by the
			// "Database"/"vulcanOfflineCursus" configuration key under the assets directory, not
			// from the logged user.
			MbCursus cursus = MbCursus.ParseString<MbCursus>
			(
				File.ReadAllText(MbUtilities.GetAssetsDirectory() + pContext.getConfManager().getKeyValue("Database", "vulcanOfflineCursus"))
			);

			string lSelectedExerciseUId = aShowOffData[0];
			string lSelectedExerciseLevel = aShowOffData[1];
			string lSelectedStep = aShowOffData[2];

			// on obtient la variation sélectionnée
			MbExerciseVariation lExerciseVariation = MbExerciseVariation.Create(cursus.Exercises.Values.Find(x => x.UId == lSelectedExerciseUId && x.Level.ToString() == lSelectedExerciseLevel), lSelectedStep);

			// Headrig demos switch on every autopilot so the machine runs by itself. Each Find
			// must match an existing simulation variable, or setting ValueB throws.
			if (lExerciseVariation.Domain.UId == WFComConstants.C_DOMAIN_HEADRIG)
			{
				lExerciseVariation.SimulationVars.Values.Find(x => x.UId == WFComConstants.C_SIM_VAR_HEADRIG_AUTOPILOT_CART_MOVE).ValueB = true;
				lExerciseVariation.SimulationVars.Values.Find(x => x.UId == WFComConstants.C_SIM_VAR_HEADRIG_AUTOPILOT_BLADE_GUIDE).ValueB = true;
				lExerciseVariation.SimulationVars.Values.Find(x => x.UId == WFComConstants.C_SIM_VAR_HEADRIG_AUTOPILOT_CLAWS).ValueB = true;
				lExerciseVariation.SimulationVars.Values.Find(x => x.UId == WFComConstants.C_SIM_VAR_HEADRIG_AUTOPILOT_PROVISION).ValueB = true;
				lExerciseVariation.SimulationVars.Values.Find(x => x.UId == WFComConstants.C_SIM_VAR_HEADRIG_AUTOPILOT_DISCHARGE_AREA).ValueB = true;
			}
			else if (lExerciseVariation.Domain.UId == WFComConstants.C_DOMAIN_CANTER)
			{
				// Canter demos run with zero incidents.
				lExerciseVariation.SimulationVars.Values.Find(x => x.UId == WFComConstants.C_SIM_VAR_CANTER_INCIDENT_QUANTITY).ValueF = 0;
			}

			// on envoi le message de début d'exercice au simulateur
			pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_ENTER_SIMULATION.ID, NET_MSG_ENTER_SIMULATION.BuildData(lExerciseVariation)));
		}
	}
}
