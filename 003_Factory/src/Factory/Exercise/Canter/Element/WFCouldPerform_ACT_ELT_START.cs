using Factory.Application;

namespace Factory.Exercise.Canter.Element
{
    /// <summary>
    /// Checks if action is possible.
    /// </summary>
    public static class WFCouldPerform_ACT_ELT_START
    {
        /// <summary>
        /// Checks action.
        /// </summary>
        /// <param name="pValue"></param>
        /// <param name="pSender"></param>
        /// <param name="pTool"></param>
        /// <returns></returns>
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            // Always accepted. Only the selected element reacts when it handles the event.
            return WFCouldPerformResult.C_VALID;
        }

        /// <summary>
        /// Associated action code.
        /// </summary>
        public static WFAction C_ACTION = WFAction.ACT_ELT_START;
    }
}
