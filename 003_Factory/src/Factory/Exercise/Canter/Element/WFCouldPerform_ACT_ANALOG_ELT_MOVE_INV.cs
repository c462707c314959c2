using Factory.Application;

namespace Factory.Exercise.Canter.Element
{
    /// <summary>
    /// Checks if action is possible.
    /// </summary>
    public static class WFCouldPerform_ACT_ANALOG_ELT_MOVE_INV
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
            // Always accepted. The element negates the value for the inverse move and only applies
            // it in manual mode while selected.
            return WFCouldPerformResult.C_VALID;
        }

        /// <summary>
        /// Associated action code.
        /// </summary>
        public static WFAction C_ACTION = WFAction.ACT_ANALOG_ELT_MOVE_INV;
    }
}
