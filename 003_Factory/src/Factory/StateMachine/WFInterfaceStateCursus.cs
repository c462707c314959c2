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
	/// Etat correspondant à la page d'affichage du cursus. Il peut s'agir
	/// d'un cursus ordonné ou non :
	/// 	- Le cursus à la une (ordonné) : en appuyant sur "continuer",
	/// l'apprenant a accès à l'exercice qui lui est actuellement recommandé
	/// 	- Les cursus secondaires (non ordonnés) : il peut choisir n'importe
	/// 	quel exercice parmi la liste, seuls les exercices maîtrisés sont listés
	/// </summary>
	public class WFInterfaceStateCursus : WFInterfaceStateAdapter
	{
		/************************ Attributs persistants ******************/
		protected MbDomain mSelectedDomain;
		/// <summary>
		/// Set when the page loads from the recommended variation. It stays null until then, so
		/// validation does nothing before the page is filled.
		/// </summary>
		protected MbExercise mSelectedExercise;

		/************************ Constructeur ***************************/
		public WFInterfaceStateCursus() : base(WFInterfaceStatesList.SL_CURSUS)
		{
			// Constructor
		}

		/***************************** Méthodes héritées *******************************/
		protected override WFInterfaceStatesList updateImpl(WFInterfaceContext pContext)
		{
			/*************** Gestion des messages venant de VULCAN ********************/
			if (pContext.getDBManager().hasMessages() && pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_USER_LOGOUT_ID))
			{
				pContext.getDBManager().popMessage<bool>(MbAsyncVulcanOperation.VULCAN_USER_LOGOUT_ID);

				// rétablit l'interactivité de l'application (enlève l'application busy layer)
				setAppNotBusyOverlay(pContext);

				// retour à la sélection de classe
				return WFInterfaceStatesList.SL_SELECT_CLASS;
			}

			/******************** Gestion des message venant du systeme de menu ********************/
			if (pContext.getUIManager().hasMessages())
			{
				//clic sur le bouton retour
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_UNSUPPORTED_EXERCISE.Val()) != null)
				{
					// The overlay blocks input until the logout reply arrives and is removed in
					// the VULCAN branch above, which also leads to class selection.
					setAppBusyOverlay(pContext);

					//déconnexion de l'utilisateur
					pContext.getDBManager().beginLogoutUser();
				}

				//clic sur l'exercice pour le démarrer
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_CURSUS_VALIDATE.Val()) != null && mSelectedExercise != null && mSelectedExercise.isSupported(pContext.getSimulator()))
				{
					// Starting needs both a remembered exercise and simulator support for it;
					// otherwise the validate message is consumed with no effect.
					return WFInterfaceStatesList.SL_TRAINING_PATH;
				}

				//notification de chargement de la page
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val()) != null)
				{
					// on obtient le cursus de l'utilisateur connecté
					MbCursus cv = pContext.getDBManager().getLoggedUser().Cursus;

					// on obtient l'exercice à recommander
					MbExerciseVariation lVariation = cv.getCurrent();

					// A null recommendation means nothing is left to suggest, so the end page is
					// shown instead.
					if (lVariation != null)
					{
						// on envoie le cursus à la vue pour le remplissage de la page
						pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_GET_CURSUS.Val(), UI_MSG_GET_CURSUS.BuildData(cv, lVariation, lVariation.isSupported(pContext.getSimulator()))));

						// si l'exercice n'est pas supporté, on affiche ça
						if (!lVariation.isSupported(pContext.getSimulator()))
						{
							// Filled with the simulator code of the unsupported exercise for
							// display.
							string lCode = String.Empty;
							WFComConstants.ExtractSimulatorIdFromExercise(lVariation, ref lCode);

							pContext.getUIManager().sendMessage(new MbUIMessage(WFUIMessages.UI_MSG_UNSUPPORTED_EXERCISE.Val(), UI_MSG_UNSUPPORTED_EXERCISE.BuildData(lCode)));
						}

						// on mémorise l'exercice sélectionné depuis l'objet cursus pour la démarrer plus tard
						mSelectedExercise = cv.Exercises.Values.Find(x => x.Id == lVariation.Id);
						mSelectedDomain = lVariation.Domain;
					}
					// Si il n'y a rien à recommander, l'utilisateur à terminé cet exercice et on lui affiche la page de fin
					else
					{
						return WFInterfaceStatesList.SL_CURSUS_END;
					}
				}
			}

			return WFInterfaceStatesList.SL_NONE;
		}

		protected override void onEnterImpl(WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
		{
			// on demande à afficher la page du cursus
			pContext.loadNavigationResource("cursusPage");
		}
	}
}
