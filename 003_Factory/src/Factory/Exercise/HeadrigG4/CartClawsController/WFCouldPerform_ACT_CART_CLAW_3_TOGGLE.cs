/*
 * Checks a claw 3 toggle with the all-claws toggle check, where claw 1's animation position
 * selects the down or up rules.
 */
using Factory.Application;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.CartClawsController
{
	public static class WFCouldPerform_ACT_CART_CLAW_3_TOGGLE
	{
		public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, 
			WFHeadrigG4Tool pTool)
		{
			return WFCouldPerform_ACT_CART_ALL_CLAWS_TOGGLE.CouldPerform(pValue, pSender, pTool);
		}
		
		public static WFAction C_ACTION = WFAction.ACT_CART_CLAW_3_TOGGLE;
	}
}
