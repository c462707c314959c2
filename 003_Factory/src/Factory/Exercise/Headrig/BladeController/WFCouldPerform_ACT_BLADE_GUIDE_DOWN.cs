/*
 * Validation gate for the blade-guide-down action. It returns a blocking result while the
 * processed billon is cutting, and otherwise the shared analog-valid result.
 */
namespace Factory.Exercise.Headrig.BladeController
{
	public static class WFCouldPerform_ACT_BLADE_GUIDE_DOWN
	{
		public static Application.WFAction C_ACTION															= Application.WFAction.ACT_BLADE_GUIDE_DOWN;

		public static WFCouldPerformResult CouldPerform( float pValue, Application.WFEventSender pSender, WFHeadrigTool pTool )
		{
			if( pTool.getProcessedBillon().isCutting() == true )
			{
				return new WFBlockingCouldPerformResult( WFCouldPerformResultCode.CPRC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN );
			}

			return WFCouldPerformResult.C_VALID_ANALOG;
		}
	}
}
