/*
 * Autopilot-style HUD indicator for the recycle provision mode, placed at a vertical offset of
 * -1.1.
 */
using UnityEngine;
using Coherent.UI.Binding;
using Quarevo.Logger;
using Quarevo.Vulcan.Object;

namespace Factory.Exercise.Canter
{
    public class WFProvisionRecycleIndicator :	Factory.Application.Guides.HUD.WFAutopilotIndicator
    {
        public WFProvisionRecycleIndicator (bool pState) : base ("ProvisionRecycle", "ico_autopilotAppro", pState, C_INDICATOR_BASE_HEIGHT, -1.1f)
        {
        }
    }
}
