/*
 * Caisson 2 forward/backward uses the all-caissons rule unchanged, so its at-start and at-end
 * tests still read Claw1Caisson's animation.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_CAISSON_2_FORWARD_BACKWARD
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerform_ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD.CouldPerform(pValue, pSender, pTool);
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD;
    }
}
