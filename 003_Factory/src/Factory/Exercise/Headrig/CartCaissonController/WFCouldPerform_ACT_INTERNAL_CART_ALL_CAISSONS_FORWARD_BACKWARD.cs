/*
 * Internal variant of the all-caissons move check that can turn a valid result into an ignored one
 * in mono-cut mode.
 */
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.Headrig.CartCaissonController
{
    public static class WFCouldPerform_ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            WFCouldPerformResult lResult = WFCouldPerform_ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD.CouldPerform(pValue, pSender, pTool);
            // Compares by reference with the shared C_VALID_ANALOG instance. For example, pValue
            // 0.5 in MONO_CUT with a billon that is not before the blade gives an ignored result
            // instead of valid.
            if (lResult == WFCouldPerformResult.C_VALID_ANALOG && pValue != 0.0f && pTool.getCutterType() == WFCutterType.MONO_CUT && pTool.getProcessedBillon() != null)
            {
                if (!pTool.getProcessedBillon().isBeforeBlade())
                {
                    return new WFIgnoredCouldPerformResultAnalog();
                }
            }
            return lResult;
        }
        public static WFAction C_ACTION = WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD;
    }
}
