/*
 * Decides whether the blade guide may be lowered. The request is blocked with a blocking result
 * while the processed billon is cutting, and is accepted as valid analog otherwise.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.BladeController
{
    public static class WFCouldPerform_ACT_BLADE_GUIDE_DOWN
    {
        public static WFAction C_ACTION = WFAction.ACT_BLADE_GUIDE_DOWN;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            if (pTool.getProcessedBillon().isCutting())
            {
                return new WFBlockingCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN);
            }

            return WFCouldPerformResult.C_VALID_ANALOG;
        }

       
    }
}
