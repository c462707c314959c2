/*
 * Approves the pause action for all cart claws unconditionally: no tool state, value or sender is
 * examined, so it never rejects.
 */
using Factory.Application;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.CartClawsController
{
	public static class WFCouldPerform_ACT_CART_ALL_CLAWS_PAUSE
	{
		public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, 
			WFHeadrigG4Tool pTool)
		{
			return WFCouldPerformResult.C_VALID;
		}
		
		public static WFAction C_ACTION = WFAction.ACT_CART_ALL_CLAWS_PAUSE;
	}	
}
