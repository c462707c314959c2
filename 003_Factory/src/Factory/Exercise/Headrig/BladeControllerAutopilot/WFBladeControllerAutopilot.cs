/*
 * Autopilot variant of the blade controller that raises the blade guide whenever autopilot is on
 * and the guide is down.
 */
using Factory.Application;
namespace Factory.Exercise.Headrig.BladeControllerAutopilot
{
    public class WFBladeControllerAutopilot:BladeController.WFBladeController
    {
        public WFBladeControllerAutopilot(WFHeadrigTool pTool) : base(pTool)
        {
        }

        public override void update()
        {
            // The request is sent again on every update while the guide stays down; base.update
            // runs in every case.
            if (isAutopilotEnabled() && mTool.isBladeGuideDown())
            {
                checkAndSendIfValid(WFAction.ACT_BLADE_GUIDE_UP, 0, WFEventSender.INTERNAL, false);
            }
            base.update();
        }
    }
}
