/*
 * Accepts the rotate-right billon action in every case: CouldPerform reads none of its arguments
 * and returns the shared C_VALID result for C_ACTION.
 */
namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    public static class WFCouldPerform_ACT_BILLON_ROTATE_RIGHT
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BILLON_ROTATE_RIGHT;
    }
}
