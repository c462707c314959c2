/*
 * Caisson 1 inverted movement uses the inverted all-caissons rule unchanged, with pValue's sign
 * read the opposite way from the forward check.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerform_ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV.CouldPerform(pValue, pSender, pTool);
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV;
    }
}
