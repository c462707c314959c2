using System;

using UnityEngine;

using Quarevo.StateMachine;
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Vulcan;
using Quarevo.Vulcan.Object;
using Quarevo.Exercise;
using Quarevo.NetworkLink;
using Quarevo.UI;

using Factory.Application;
using Factory.Network;
using Factory.UI;

namespace Factory.StateMachine
{
	/// <summary>
	/// Classe représentant l'état d'attente de l'entrée en simulation
	/// </summary>
	public class WFInterfaceStateEnterSimulation : WFInterfaceStateAdapter
	{
		/************************ Attributs persistants ******************/
		[RequiredField]
		protected MbDomain mSelectedDomain;
		/// <summary>
		/// Like the other [RequiredField] members, these persistent fields must be set before this
		/// state runs.
		/// </summary>
		[RequiredField]
		protected MbExercise mSelectedExercise;
		[RequiredField]
		protected MbExerciseVariation mSelectedExerciseVariation;
		[RequiredField]
		protected String mResultsId;

		/************************ Constructeur ***************************/
		public WFInterfaceStateEnterSimulation() : base(WFInterfaceStatesList.SL_ENTER_SIMULATION)
		{
			// Constructor
		}

		/***************************** Méthodes héritées *******************************/
		protected override WFInterfaceStatesList updateImpl(WFInterfaceContext pContext)
		{
			/************************ Gestion des messages réseaux ***********************/
			// entrée en simulation (tampon entre le domaine et le simulateur du domaine)
			if (pContext.getNetworkLink().getStatus() == MbNetworkLinkStatus.NLS_CONNECTED && pContext.getNetworkLink().hasMessages())
			{
				//réponse à entrer en simulation
				if (pContext.getNetworkLink().popMessage(NET_MSG_ENTER_SIMULATION_OK.ID) != null)
				{
					// The simulator accepted the exercise, so the interface enters the running
					// simulation state.
					return WFInterfaceStatesList.SL_SIMULATION;
				}
				//impossible d'entrer en simulation
				if (pContext.getNetworkLink().popMessage(NET_MSG_ENTER_SIMULATION_FAILED.ID) != null)
				{
					// affiche l'erreur sur l'IHM : on indique que le simulateur ne répond pas
					setAppNotBusyOverlay(pContext);
					pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_SIMULATOR_ERROR.Val()));
					// The error page is shown; acknowledging it sends the UI_MSG_SIMULATOR_ERROR
					// message that leads back to the training path.
					MbLogger.LogError("Simulator can't build exercise with the given datas");
				}
			}

			/******************** Gestion des message venant du systeme de menu ********************/
			if (pContext.getUIManager().hasMessages())
			{
				// le simulateur ne répond pas, on affiche la page de sélection de l'exercice
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_SIMULATOR_ERROR.Val()) != null)
				{
					return WFInterfaceStatesList.SL_TRAINING_PATH;
				}

				//notification de chargement de la page
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val()) != null)
				{
					// on envoi le message de début d'exercice au simulateur
					pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_ENTER_SIMULATION.ID, NET_MSG_ENTER_SIMULATION.BuildData(mSelectedExerciseVariation)));

					// on désactive (bloque l'interactivité de l'application) en attendant de recevoir les messages des simulateurs
					setAppBusyOverlay(pContext);
				}
			}

			return WFInterfaceStatesList.SL_NONE;
		}

		/// <summary>
		/// The enter request is sent only once the page reports it is loaded, so the page is ready
		/// to show the simulator's answer.
		/// </summary>
		protected override void onEnterImpl(WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
		{
			// on demande à afficher la page d'entrée en simulation
			pContext.loadNavigationResource("enterSimulationPage");
		}
	}
}
