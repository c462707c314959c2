/*
 * Decides whether a forward/backward command for all caissons on the inverted axis may run. The
 * sign is swapped compared with the non-inverted check: negative values are judged against the
 * caisson end position, positive ones against its start.
 */
namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    public static class WFCouldPerform_ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            if (pValue != 0)
            {
                // Worked case: pValue -0.4 returns C_VALID_ANALOG before the billon is queried if
                // there is no active borne, or if the first active borne's caisson is at its end
                // position.
                if (pValue < 0)
                {
                    if (!pTool.CartElement.BorneElementSet.hasActiveBorne()
                     || (pTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtEndPosition())
                        )
                    {
                        return WFCouldPerformResult.C_VALID_ANALOG;
                    }
                }
                if (pValue > 0)
                {
                    if (!pTool.CartElement.BorneElementSet.hasActiveBorne()
                     || (pTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtStartPosition())
                        )
                    {
                        return WFCouldPerformResult.C_VALID_ANALOG;
                    }
                }

                //retourner erreur si coupe en cours.
                if (pTool.getProcessedBillon().isCutting())
                {
                    return new WFBlockingCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_MOVE_CAISSON_WHILE_CUTTING);
                }

                // Only negative input is refused over or in front of the blade. For example, +0.4
                // with a mid-travel caisson and a billon that is over the blade but not cutting
                // still reaches the final valid result.
                if (pTool.getProcessedBillon().isOverOrFrontOfBlade() && pValue < 0)
                {
                    return new WFRejectedCouldPerformResultAnalog(WFCouldPerformResultCode.CPRC_CANT_MOVE_CAISSON_WHILE_OVER_OR_IN_FRONT_OF_SAW);
                }
            }
            return WFCouldPerformResult.C_VALID_ANALOG;
        }

        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV;
    }
}
