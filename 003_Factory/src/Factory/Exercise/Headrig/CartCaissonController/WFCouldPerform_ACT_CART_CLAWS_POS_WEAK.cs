/*
 * The weak claws position applies the locked-billon rule of the strong position, delegating to it
 * with the same arguments.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_CLAWS_POS_WEAK
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerform_ACT_CART_CLAWS_POS_STRONG.CouldPerform(pValue, pSender, pTool);
        }
        public static WFAction C_ACTION = WFAction.ACT_CART_CLAWS_POS_WEAK;
    }
}
