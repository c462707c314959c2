namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    /// <summary>
    /// pValue is an analog axis. Above 0 moves forward, below 0 moves back, and 0 (released) is
    /// always valid.
    /// </summary>
    public static class WFCouldPerform_ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            if (pValue != 0)
            {

                // mover front is pressed or has signal
                if (pValue > 0)
                {
                    // if cart has no active borne or at end of caisson...
                    if (!pTool.CartElement.BorneElementSet.hasActiveBorne()
                     || (pTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtEndPosition())
                        )
                    {
                        // With no active borne, or with the caisson already at its end stop,
                        // pushing forward further is accepted and skips the cutting and blade
                        // checks.
                        return WFCouldPerformResult.C_VALID_ANALOG;
                    }
                }
                // mover back is pressed
                if (pValue < 0)
                {
                    // if cart has no active borne or at start of caisson...
                    if (!pTool.CartElement.BorneElementSet.hasActiveBorne()
                     || (pTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtStartPosition())
                        )
                    {
                        // With no active borne, or with the caisson already at its start stop,
                        // pushing back further is accepted and skips the cutting and blade checks.
                        return WFCouldPerformResult.C_VALID_ANALOG;
                    }
                }

                //retourner erreur si coupe en cours.
                if (pTool.getProcessedBillon().isCutting())
                {
                    return new WFBlockingCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_MOVE_CAISSON_WHILE_CUTTING);
                }

                // Only forward motion is refused near the saw. Moving back stays allowed while the
                // log is over or in front of the blade.
                if (pTool.getProcessedBillon().isOverOrFrontOfBlade() && pValue > 0)
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CAISSON_WHILE_OVER_OR_IN_FRONT_OF_SAW);
                }
            }
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD;
    }
}
