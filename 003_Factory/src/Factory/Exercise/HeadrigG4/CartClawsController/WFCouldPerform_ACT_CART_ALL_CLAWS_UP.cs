using Factory.Application;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.CartClawsController
{
	public static class WFCouldPerform_ACT_CART_ALL_CLAWS_UP
	{
		public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, 
			WFHeadrigG4Tool pTool)
		{
			// Any nonzero cart animation speed counts as moving, including drift left by inertia.
			if(pTool.CartElement.getAnimationSpeed() != 0.0f) //If cart is currently moving
			{
				return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_UNCLAWS_WHILE_CART_MOVING);
			}
			
			//If no rejection code, means it's OK
			return WFCouldPerformResult.C_VALID;
		}
		
		public static WFAction C_ACTION = WFAction.ACT_CART_ALL_CLAWS_UP;
	}	
}
