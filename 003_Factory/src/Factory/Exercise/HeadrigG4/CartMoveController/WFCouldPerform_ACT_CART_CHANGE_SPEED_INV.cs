/*
 * Validates the inverted analog cart speed command, whose sign is mirrored, since the controller
 * negates it: a negative value heads toward the end position and a positive one toward the start.
 * Zero is accepted at once; otherwise the same butee, rotate meca and blade guide checks apply, in
 * the same order.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartMoveController
{
	public static class WFCouldPerform_ACT_CART_CHANGE_SPEED_INV
	{
		public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, 
			WFHeadrigG4Tool pTool)
		{
			if(pValue != 0f) //NOT a "Is at speed 0" event
			{
				if(pValue < 0f && pTool.CartElement.isAtEndPosition())
				{
					// A negative value with the cart at its end position is accepted, skipping the
					// butee, rotate meca and blade guide checks.
					return WFCouldPerformResult.C_VALID_ANALOG;
				}
				
				//Is going backward
				else if(pValue > 0f && pTool.CartElement.isAtStartPosition())
				{
					return WFCouldPerformResult.C_VALID_ANALOG;
				}
				
				//Budge cannot be lifted up if it locks the blade
				else if(pTool.Butee.Animation.getRatioPosition() >= 0.9f)
				{
					// A butee ratio of 0.9 or more rejects, while 0.89 passes on to the rotate
					// meca check.
					return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CART_WHILE_PROVISION_BUTEE_OPENED);
				}
				
				if(!pTool.areAllRotateMecaDown())
				{
					return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CART_WHILE_ROTATE_MECA_UP);
				}
				else if(pTool.getProcessedBillon().isCutting() && !pTool.isBladeGuideAtRightPosition())
				{
					return new WFBlockingCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN);
				}
			}
			
			return WFCouldPerformResult.C_VALID_ANALOG;
		}
		
		public static WFAction C_ACTION = WFAction.ACT_CART_CHANGE_SPEED_INV;
	}
}
