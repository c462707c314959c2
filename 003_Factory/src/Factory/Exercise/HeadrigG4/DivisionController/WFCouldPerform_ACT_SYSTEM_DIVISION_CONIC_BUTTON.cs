using Factory.Application;

namespace Factory.Exercise.HeadrigG4.DivisionController
{
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_CONIC_BUTTON
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Fetched once and reused for both checks.
            WFHeadrigG4Billon cBillon = pTool.getProcessedBillon();
            // The missing-billon case is rejected first, so the conic test never runs on null.
            if (cBillon == null)
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CONIC_BUTTON_PRESSED_WHILE_NO_BILLON_ON_CART);
            }
            else if (!cBillon.IsConic())
            {
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CONIC_BUTTON_PRESSED_WHILE_BILLON_IS_STD);
            }
            
            // Accepted only for a processed billon that reports itself conic.
            return WFCouldPerformResult.C_VALID;
        }
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_CONIC_BUTTON;
    }
}
