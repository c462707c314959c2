/*
 * Autopilot lamp for discharge, built from the AutopilotEvac prefab at a -1.1 offset.
 */
namespace Factory.Application.Guides.HUD
{
    public class WFDischargeAutopilotIndicator : WFAutopilotIndicator
    {
        public WFDischargeAutopilotIndicator(bool pState) : base("AutopilotEvac", "ico_autopilotEvacuation", pState, WFAutopilotIndicator.C_INDICATOR_BASE_HEIGHT, -1.1f)
        {
        }
    }
}
