/*
 * Blade controller variant that, while autopilot is enabled and the processed billon is locked,
 * moves the blade guide to the billon's expected position before running the base controller's
 * update each frame.
 */
using Factory.Exercise.HeadrigG4.BladeController;

namespace Factory.Exercise.HeadrigG4.BladeControllerAutopilot
{
    public class WFBladeControllerAutopilot : WFBladeController
    {
        public WFBladeControllerAutopilot(WFHeadrigG4Tool pTool)
            : base(pTool)
        {

        }

        public override void update()
        {
            if (isAutopilotEnabled() && mTool.getProcessedBillon() != null && mTool.getProcessedBillon().isLocked())
            {
                float lPos = mTool.getProcessedBillon().getExpectedGuidePosCM(WFBladeGuideElement.C_DEFAUT_DIST_CM);
                mTool.BladeGuideElement.onAutopilotTurnOn(lPos);
            }

            base.update();
        }
    }
}
