/*
 * Shows a fixed angle icon from the Angle guide prefab, stacked with the other HUD guides, with no
 * text.
 */
using System;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public class WFAngle : WFSimpleIcon
    {
        protected static readonly String C_PREFAB_NAME = "angle";

        public WFAngle() : base(WFConstants.C_RESOURCES_GUIDES_FOLDER + "Angle/" + C_PREFAB_NAME, C_PREFAB_NAME,"ico_angle", false)
        {
        }
    }
}
