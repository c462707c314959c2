/*
 * Autopilot lamp for the claws, built from the AutopilotProcessing prefab at a -0.9 offset.
 */
namespace Factory.Application.Guides.HUD
{
    public class WFClawsAutopilotIndicator : WFAutopilotIndicator
    {
        public WFClawsAutopilotIndicator(bool pState) : base("AutopilotProcessing", "ico_autopilotProcessing", pState, WFAutopilotIndicator.C_INDICATOR_BASE_HEIGHT, -0.9f)
        {
        }
    }
}
