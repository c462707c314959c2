/*
 * Checks a toggle of all cart claws by working out which direction the toggle would go, then
 * reusing that direction's own check.
 */
using Factory.Application;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.CartClawsController
{
	public static class WFCouldPerform_ACT_CART_ALL_CLAWS_TOGGLE
	{
		public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, 
			WFHeadrigG4Tool pTool)
		{
			// Only claw 1's animation decides: at its start position the toggle is checked as a
			// down move, otherwise as an up move.
			if(pTool.CartElement.BorneElementSet.ClawElement1.Claw.Animation.isAtStartPosition())
			{
				return WFCouldPerform_ACT_CART_ALL_CLAWS_DOWN.CouldPerform(pValue, pSender, pTool);
			}
			else
			{
				return WFCouldPerform_ACT_CART_ALL_CLAWS_UP.CouldPerform(pValue, pSender, pTool);
			}
		}
		
		public static WFAction C_ACTION = WFAction.ACT_CART_ALL_CLAWS_TOGGLE;
	}	
}
