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
	/// Classe représentant la page qui s'affiche à l'utilisateur lorsqu'il
	/// valide tous les exercices du point d'entrée. Aucun exercice n'est
	/// recommandé, il faut changer de point d'entrée
	/// </summary>
	public class WFInterfaceStateCursusEnd : WFInterfaceStateAdapter
	{
		/// <summary>
		/// End-of-path page: the only way out is validation, which logs the user out and returns to
		/// class selection.
		/// </summary>
		public WFInterfaceStateCursusEnd() : base(WFInterfaceStatesList.SL_CURSUS_END)
		{
			// Constructor
		}

		protected override WFInterfaceStatesList updateImpl(WFInterfaceContext pContext)
		{
			// Logout de l'utilisateur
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
				//clic sur le bouton de validation
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_CURSUS_END_VALIDATE.Val()) != null)
				{
					// Blocks input until the logout reply is handled at the top of updateImpl.
					setAppBusyOverlay(pContext);

					//déconnexion de l'utilisateur
					pContext.getDBManager().beginLogoutUser();
				}

				//notification de chargement de la page
				if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val()) != null)
				{
					// nothing specific to do for the moment
				}
			}

			return WFInterfaceStatesList.SL_NONE;
		}

		protected override void onEnterImpl(WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
		{
			// on demande à afficher la page de fin du cursus
			pContext.loadNavigationResource("cursusEndPage");
		}
	}
}
