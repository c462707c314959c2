/*
 * Decides whether the twelve borne actions may run: bornes 1 to 4, each with ON, OFF and TOGGLE.
 * All of them follow one rule: no borne may change while the processed billon is locked. Every
 * per-action class passes its arguments unchanged to DefaultBorneCheck and differs only in the
 * WFAction held in its C_ACTION field. The value argument is never read, so ON, OFF and TOGGLE are
 * judged alike. A change to DefaultBorneCheck therefore applies to all twelve actions at once.
 */
namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    /// <summary>
    /// Shared check behind every borne action. Its verdict depends only on the tool's billon lock
    /// state; the sender matters only for the UI refresh side effect. An unlocked request returns
    /// without touching the tool any further.
    /// </summary>
    public static class DefaultBorneCheck
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // The lock test is the only rejection case here. For example, ACT_BORNE_3_OFF sent
            // from any source while the billon is locked is rejected.
            if (pTool.isProcessedBillonLocked())
            {
                // When the request comes from the division keypad (DIVISION), the selection widgets are refreshed so they
                // return to the real borne state after the rejected click. Other senders get only
                // the rejection.
                if (pSender == Factory.Application.WFEventSender.DIVISION)
                {
                    pTool.updateBorneSelectionDivisionUI();
                }
                // A new rejected result is built on each call. It carries the locked-billon code,
                // so the caller can tell this refusal apart from other reasons.
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_CHANGE_BORNE_WHILE_BILLON_LOCKED);
            }
            // Unlocked: the shared C_VALID instance is returned, whatever the sender.
            return WFCouldPerformResult.C_VALID;
        }
    }
    /// <summary>
    /// Each wrapper below has the same shape. It forwards all three arguments to DefaultBorneCheck
    /// and exposes its own action through C_ACTION.
    /// </summary>
    public static class WFCouldPerform_ACT_BORNE_1_ON
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_1_ON;
    }
    public static class WFCouldPerform_ACT_BORNE_1_OFF
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_1_OFF;
    }
    public static class WFCouldPerform_ACT_BORNE_1_TOGGLE
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_1_TOGGLE;
    }
    public static class WFCouldPerform_ACT_BORNE_2_ON
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_2_ON;
    }
    public static class WFCouldPerform_ACT_BORNE_2_OFF
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_2_OFF;
    }
    public static class WFCouldPerform_ACT_BORNE_2_TOGGLE
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_2_TOGGLE;
    }
    public static class WFCouldPerform_ACT_BORNE_3_ON
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_3_ON;
    }
    public static class WFCouldPerform_ACT_BORNE_3_OFF
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_3_OFF;
    }
    public static class WFCouldPerform_ACT_BORNE_3_TOGGLE
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_3_TOGGLE;
    }
    /// <summary>
    /// The borne number never reaches the check, so one billon lock blocks all four bornes
    /// together.
    /// </summary>
    public static class WFCouldPerform_ACT_BORNE_4_ON
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_4_ON;
    }
    public static class WFCouldPerform_ACT_BORNE_4_OFF
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_4_OFF;
    }
    public static class WFCouldPerform_ACT_BORNE_4_TOGGLE
    {
        public static WFCouldPerformResult CouldPerform(float pValue, Factory.Application.WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            return DefaultBorneCheck.CouldPerform(pValue, pSender, pTool);
        }
        public static Factory.Application.WFAction C_ACTION = Factory.Application.WFAction.ACT_BORNE_4_TOGGLE;
    }
}
