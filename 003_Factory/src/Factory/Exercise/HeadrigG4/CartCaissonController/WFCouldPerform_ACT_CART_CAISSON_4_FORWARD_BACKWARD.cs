/*
 * Judges caisson 4 forward/backward commands by exactly the rules of the all-caissons command,
 * forwarding value, sender and tool. Only C_ACTION differs, so rule changes belong in the shared
 * check.
 */
namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_CAISSON_4_FORWARD_BACKWARD
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return WFCouldPerform_ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_CART_CAISSON_4_FORWARD_BACKWARD;
    }
}
