/*
 * Accepts every request to raise the blade guide; unlike lowering, no cutting check applies, so
 * the valid analog result is returned.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.BladeController
{
    public static class WFCouldPerform_ACT_BLADE_GUIDE_UP
    {
        public static WFAction C_ACTION = WFAction.ACT_BLADE_GUIDE_UP;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

    }
}
