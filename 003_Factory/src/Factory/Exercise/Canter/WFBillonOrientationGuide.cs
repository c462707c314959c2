/*
 * HUD icon built from the 'angle' prefab in the guides Angle folder, shown with the ico_angle icon
 * and free placement off.
 */
using Factory.Application.Guides.HUD;

namespace Factory.Exercise.Canter
{
    public class WFBillonOrientationGuide : WFSimpleIcon
    {
        protected static readonly string C_PREFAB_NAME = "angle";

        public WFBillonOrientationGuide() : base(WFConstants.C_RESOURCES_GUIDES_FOLDER + "Angle/" + C_PREFAB_NAME, C_PREFAB_NAME, "ico_angle", false)
        {
        }
    }
}
