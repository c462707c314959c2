/*
 * Judges caisson 1 inverted forward/backward commands by exactly the rules of the inverted
 * all-caissons check. Only C_ACTION differs, so rule changes belong in that shared check.
 */
namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return WFCouldPerform_ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV;
    }
}
