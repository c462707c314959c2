
/*
 * Defines the single headrig step. On entry it loads the running UI page together with the
 * station's division page, and it does nothing on update or on leave.
 */
namespace Factory.Exercise.Headrig
{
    public class WFHeadrigStep : WFExerciseStep
    {
		public WFHeadrigStep () {}

        protected override void onEnterImpl (WFExerciseContext pContext)
        {
            // Both page paths are the assets directory followed by a value stored under the
            // "UIPages" section of the configuration.
            pContext.loadUIPage(MbUtilities.GetAssetsDirectory() + pContext.getConfManager().getKeyValue("UIPages", "HEADRIG_STEP_RUNNING"),
                                EX_MSG_BUILD_PAGE_DATA.BuildData(pContext),
                                MbUtilities.GetAssetsDirectory() + pContext.getConfManager().getKeyValue("UIPages", "HEADRIG_DIVISION"),
                                pContext.getTool().getStation().getDivision());
        }

		protected override void onUpdateImpl (WFExerciseContext pContext) {}

        protected override void onLeaveImpl (WFExerciseContext pContext) {}
    }
}
