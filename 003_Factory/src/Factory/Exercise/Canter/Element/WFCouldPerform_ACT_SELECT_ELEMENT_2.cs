using Factory.Application;

namespace Factory.Exercise.Canter.Element
{
    /// <summary>
    /// Checks if action is possible.
    /// </summary>
    public static class WFCouldPerform_ACT_SELECT_ELEMENT_2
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
            // Always accepted. Every element compares the action with its configured select action
            // and selects or deselects itself.
            return WFCouldPerformResult.C_VALID;
        }

        /// <summary>
        /// Associated action code.
        /// </summary>
        public static WFAction C_ACTION = WFAction.ACT_SELECT_ELEMENT_2;
    }
}
