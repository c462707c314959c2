/*
 * Checks a claw 2 up request with the all-claws up rule, rejecting it only while the cart's
 * animation speed differs from zero.
 */
using Factory.Application;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.CartClawsController
{
	public static class WFCouldPerform_ACT_CART_CLAW_2_UP
	{
		public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, 
			WFHeadrigG4Tool pTool)
		{
			return WFCouldPerform_ACT_CART_ALL_CLAWS_UP.CouldPerform(pValue, pSender, pTool);
		}
		
		public static WFAction C_ACTION = WFAction.ACT_CART_CLAW_2_UP;
	}
}
