namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    /// <summary>
    /// Wraps the operator rule. Input that the rule accepts is silently ignored in mono-cut once a
    /// log exists and is no longer before the blade.
    /// </summary>
    public static class WFCouldPerform_ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            WFCouldPerformResult lBase = WFCouldPerform_ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD.CouldPerform(pValue, pSender, pTool);
            if (lBase == WFCouldPerformResult.C_VALID_ANALOG)
            {
                // si on veut déplacer le caisson en monocoupe ET qu'un billon est existant et pas avant la lame, on ignore le mouvement.
                if (pValue != 0 && pTool.getCutterType() == WFCutterType.MONO_CUT && pTool.getProcessedBillon() != null && !pTool.getProcessedBillon().isBeforeBlade())
                {
                    // This result is "ignored", not "rejected", so the move is dropped without
                    // reporting an error.
                    return new WFIgnoredCouldPerformResultAnalog();
                }
            }
            return lBase;
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD;
    }
}
