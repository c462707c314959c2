/*
 * Turns validated blade-guide actions into movements of the tool's blade guide. Down, up and stop
 * each call one method on BladeGuideElement, and any other action is ignored.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.BladeController
{
    public class WFBladeController : WFExerciseAController<WFHeadrigG4Tool>
    {
        public WFBladeController(WFHeadrigG4Tool pTool)
            : base(pTool)
        {

        }

        //-------------------------------------------------------------------------
        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            // The value and sender are not read here, so these actions work as plain commands with
            // no analog amount.
            if (pAction == WFAction.ACT_BLADE_GUIDE_DOWN)
            {
                mTool.BladeGuideElement.moveDown();
            }
            else if (pAction == WFAction.ACT_BLADE_GUIDE_UP)
            {
                mTool.BladeGuideElement.moveUp();
            }
            else if (pAction == WFAction.ACT_BLADE_GUIDE_STOP)
            {
                mTool.BladeGuideElement.pause();
            }
        }
    }
}
