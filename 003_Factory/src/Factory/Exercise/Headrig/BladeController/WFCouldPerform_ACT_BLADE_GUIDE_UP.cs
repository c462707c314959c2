/*
 * Validation gate for the blade-guide-up action, which returns the analog-valid result whatever
 * the value, sender or tool state.
 */
namespace Factory.Exercise.Headrig.BladeController
{
	public static class WFCouldPerform_ACT_BLADE_GUIDE_UP
	{
		public static Application.WFAction C_ACTION															= Application.WFAction.ACT_BLADE_GUIDE_UP;

		public static WFCouldPerformResult CouldPerform( float pValue, Application.WFEventSender pSender, WFHeadrigTool pTool )
		{
			return WFCouldPerformResult.C_VALID_ANALOG;
		}
    }
}
