/*
 * Approves a claw 2 pause by delegating to the all-claws pause check, which returns valid for
 * every request it receives.
 */
using Factory.Application;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.CartClawsController
{
	public static class WFCouldPerform_ACT_CART_CLAW_2_PAUSE
	{
		public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, 
			WFHeadrigG4Tool pTool)
		{
			return WFCouldPerform_ACT_CART_ALL_CLAWS_PAUSE.CouldPerform(pValue, pSender, pTool);
		}
		
		public static WFAction C_ACTION = WFAction.ACT_CART_CLAW_2_PAUSE;
	}
}
