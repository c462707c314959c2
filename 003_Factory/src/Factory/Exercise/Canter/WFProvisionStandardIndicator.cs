/*
 * Autopilot-style HUD indicator for the standard provision mode, using the same icon at a vertical
 * offset of -0.9.
 */
using UnityEngine;
using Coherent.UI.Binding;
using Quarevo.Logger;
using Quarevo.Vulcan.Object;

namespace Factory.Exercise.Canter
{
    public class WFProvisionStandardIndicator :	Factory.Application.Guides.HUD.WFAutopilotIndicator
    {
        public WFProvisionStandardIndicator (bool pState) : base ("ProvisionStandard", "ico_autopilotAppro", pState, C_INDICATOR_BASE_HEIGHT, -0.9f)
        {
        }
    }
}
