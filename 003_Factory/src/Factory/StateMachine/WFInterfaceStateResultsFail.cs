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
	/// Class describing the state where the player validates an exercise
	/// </summary>
	public class WFInterfaceStateResultsFail : WFInterfaceStateAdapter
    {
		/************************ Attributs persistants ******************/
		[RequiredField]
		protected MbDomain mSelectedDomain;
		[RequiredField]
		protected MbExercise mSelectedExercise;
		[RequiredField]
		protected MbExerciseVariation mSelectedExerciseVariation;
		[RequiredField]
		protected MbScore mResults;
		[RequiredField]
		protected String mResultsId;

        /// <summary>
        /// Failure results page: replay restarts the same variation, and validation fetches the
        /// cursus to choose the next page.
        /// </summary>
        public WFInterfaceStateResultsFail() : base(WFInterfaceStatesList.SL_RESULTS_FAILED)
        {
            // Constructor
        }

        protected override WFInterfaceStatesList updateImpl(WFInterfaceContext pContext)
        {
			/*************** Gestion des messages venant de VULCAN ********************/
			if (pContext.getDBManager().hasMessages() && pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_USER_GET_CURSUS_ID))
			{
				// rétablit l'interactivité de l'application (enlève l'application busy layer)
				setAppNotBusyOverlay(pContext);

				// A null cursus removes the overlay but keeps this page, so the learner can
				// validate again.
				MbCursus lCursus = pContext.getDBManager().popMessage<MbCursus>(MbAsyncVulcanOperation.VULCAN_USER_GET_CURSUS_ID);

				if (lCursus != null)
				{
					// An ordered cursus returns to the recommendation page, and an unordered one
					// returns to station choice.
					return lCursus.Ordered ? WFInterfaceStatesList.SL_CURSUS : WFInterfaceStatesList.SL_SELECT_STATION;
				}
			}

			/******************** Gestion des message venant du systeme de menu ********************/
			if (pContext.getUIManager().hasMessages())
			{
				//clic sur le bouton de validation
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_RESULTS_VALIDATE_FAIL.Val()) != null)
				{
					// The overlay stays until the cursus reply is handled above.
					setAppBusyOverlay(pContext);

					//on demande à vulcan le cursus de l'utilisateur connecté
					pContext.getDBManager().beginGetLoggedUserCursus(pContext.getSimulator());
				}

				//clic sur le bouton rejouer
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_RESULTS_FAIL_REPLAY.Val()) != null)
				{
					// Replay reuses the stored variation, which the enter state sends again after
					// its page loads.
					return WFInterfaceStatesList.SL_ENTER_SIMULATION;
				}
				//notification de chargement de la page
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val()) != null)
				{
					//on envoie le résultat à la vue pour affichage
					pContext.getUIManager().sendMessage
					(
						new MbUIMessage
						(
							WFUIMessages.UI_MSG_GET_RESULTS_FAIL.Val(),
							UI_MSG_GET_RESULTS_FAIL.BuildData(mSelectedExerciseVariation, mResults, (pContext.getDBManager().getLoggedUser().Cursus.Ordered))
						)
					);
				}
			}

            return WFInterfaceStatesList.SL_NONE;
        }

        protected override void onEnterImpl(WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
        {
			//on lance l'affichage de la page de résultats
			pContext.loadNavigationResource("failResultsPage");
        }
    }
}
