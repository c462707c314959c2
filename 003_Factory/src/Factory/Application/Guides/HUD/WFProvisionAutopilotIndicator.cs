/*
 * Autopilot lamp for provisioning at a -0.7 offset that also carries a right-anchored "Autopilot "
 * caption.
 */
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public class WFProvisionAutopilotIndicator : WFAutopilotIndicator
    {
        public WFProvisionAutopilotIndicator(bool pState) : base("AutopilotAppro", "ico_autopilotAppro", pState, WFAutopilotIndicator.C_INDICATOR_BASE_HEIGHT, -0.7f)
        {
            GameObject lGameObject = create3DText("autopilot_text");
            TextMesh lTextMesh = lGameObject.GetComponent<TextMesh>();
            lTextMesh.text = "Autopilot ";
            lTextMesh.fontStyle = FontStyle.Normal;
            lTextMesh.fontSize = 25;
            lTextMesh.anchor = TextAnchor.MiddleRight;
            // Sets the world position 0.15 along Z from the lamp, replacing the local position
            // create3DText gave.
            lGameObject.transform.position = mObject.transform.position + new Vector3(0, 0, 0.15f);
            // The base constructor applied the HUD layer before this caption existed, so the
            // caption is layered here.
            SetLayer(lGameObject);
        }
    }
}
