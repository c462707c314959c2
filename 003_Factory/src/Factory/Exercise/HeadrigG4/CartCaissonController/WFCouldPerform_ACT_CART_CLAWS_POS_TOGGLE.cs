/*
 * Applies the strong-position check to the claws-position toggle, so toggling is refused exactly
 * when the processed billon is locked. Value and sender are passed through but not used.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_CLAWS_POS_TOGGLE
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return  WFCouldPerform_ACT_CART_CLAWS_POS_STRONG.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_CART_CLAWS_POS_TOGGLE;
    }
}
