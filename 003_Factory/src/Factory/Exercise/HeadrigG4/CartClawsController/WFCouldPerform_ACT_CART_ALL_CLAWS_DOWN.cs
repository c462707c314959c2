using Factory.Application;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.CartClawsController
{
	/// <summary>
	/// Claws may go down only when a log is on the cart, it is not already locked, and the bornes
	/// allow a clamp for its length.
	/// </summary>
	public static class WFCouldPerform_ACT_CART_ALL_CLAWS_DOWN
	{
		public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, 
			WFHeadrigG4Tool pTool)
		{
			//If no billon on croper
			WFHeadrigG4Billon lBillon = pTool.getProcessedBillon();
			if(!lBillon.isOnCart())
			{
				return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CLAWS_WHILE_NO_BILLON);
			}
			//Alrady blocked croper
			else if(lBillon.isLocked())
			{
				return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CLAWS_WHILE_BILLON_ALREADY_LOCKED);
			}
			//Now we can test if we are able to lock the croper or not
			else if(!pTool.CartElement.couldClawsDown(lBillon.getLengthMM()))
			{
				// When the bornes cannot clamp, the refusal says whether too few of them are
				// enabled or whether the wrong ones are.
				if (!(pTool.CartElement.BorneElementSet.hasMinimumEnabledQuantity()))
				{
					return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CLAWS_WHILE_NOT_ENOUGH_BORNE);
				}
				else
				{
					return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CLAWS_WHILE_WRONG_BORNE);
				}
			}
		
			//If no rejection code, means it's OK
			return WFCouldPerformResult.C_VALID;
		}

		
		public static WFAction C_ACTION = WFAction.ACT_CART_ALL_CLAWS_DOWN;
	}	
}
