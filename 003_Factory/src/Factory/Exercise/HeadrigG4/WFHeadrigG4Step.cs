
/*
 * Runs the only step of the headrig exercise: on entry it loads the running UI page and the
 * division page, and it does nothing on update or leave.
 */
namespace Factory.Exercise.HeadrigG4
{
    public class WFHeadrigG4Step : WFExerciseStep
    {
        public WFHeadrigG4Step()
        {
        }

        protected override void onEnterImpl(WFExerciseContext pContext)
        {
            // Each page path joins the assets directory with a file name read from the UIPages
            // configuration section, and the division page receives the station's division.
            pContext.loadUIPage(MbUtilities.GetAssetsDirectory() +
                pContext.getConfManager().getKeyValue("UIPages", "HEADRIG_G4_STEP_RUNNING"),

                EX_MSG_BUILD_PAGE_DATA.BuildData(pContext),

                MbUtilities.GetAssetsDirectory() +
                pContext.getConfManager().getKeyValue("UIPages", "HEADRIG_G4_DIVISION"),
                pContext.getTool().getStation().getDivision()
            );
        }

        protected override void onUpdateImpl(WFExerciseContext pContext)
        {
        }

        protected override void onLeaveImpl(WFExerciseContext pContext)
        {
        }
    }
}
