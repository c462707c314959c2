/*
 * Rejects a division key action unless the tool has a processed billon and that billon is locked;
 * the minus, plus, mult, fixe and flottant key checks, and flottant-mode shortcuts, delegate here.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.DivisionController
{
    public static class DefaultDivisionCheck
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // The null test short-circuits, so isLocked is only called on an existing billon.
            if (pTool.getProcessedBillon() == null || !pTool.getProcessedBillon().isLocked())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_USE_DIVISION_WHILE_BILLON_NOT_LOCKED);
            }
            
            return WFCouldPerformResult.C_VALID;
        }
    }
}
