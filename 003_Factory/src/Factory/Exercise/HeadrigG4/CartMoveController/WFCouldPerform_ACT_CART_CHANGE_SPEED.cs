/*
 * Validates an analog cart speed command before it moves the cart. A zero value, or a push toward
 * the end the cart already sits at, is accepted at once; otherwise the butee, the rotate meca and
 * the blade guide are checked, in that order.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartMoveController
{
	public static class WFCouldPerform_ACT_CART_CHANGE_SPEED
	{
		public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, 
			WFHeadrigG4Tool pTool)
		{
			if(pValue != 0f) //NOT a "Is at speed 0" event
			{
				if(pValue > 0f && pTool.CartElement.isAtEndPosition())
				{
					// A positive value with the cart at its end position is accepted here, so none
					// of the later checks run.
					return WFCouldPerformResult.C_VALID_ANALOG;
				}
				
				//Is going backward
				else if(pValue < 0f && pTool.CartElement.isAtStartPosition())
				{
					return WFCouldPerformResult.C_VALID_ANALOG;
				}
				
				//Budge cannot be lifted up if it locks the blade
				else if(pTool.Butee.Animation.getRatioPosition() >= 0.9f)
				{
					return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CART_WHILE_PROVISION_BUTEE_OPENED);
				}
				
				if(!pTool.areAllRotateMecaDown())
				{
					return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CART_WHILE_ROTATE_MECA_UP);
				}
				else if(pTool.getProcessedBillon().isCutting() && !pTool.isBladeGuideAtRightPosition())
				{
					// Cutting with the blade guide misplaced gives a blocking result, unlike the
					// analog rejections above.
					return new WFBlockingCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN);
				}
			}
			
			return WFCouldPerformResult.C_VALID_ANALOG;
		}
		
		public static WFAction C_ACTION = WFAction.ACT_CART_CHANGE_SPEED;
	}
}
