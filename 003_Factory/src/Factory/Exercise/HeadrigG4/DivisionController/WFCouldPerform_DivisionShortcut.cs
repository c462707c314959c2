using Factory.Application;

namespace Factory.Exercise.HeadrigG4.DivisionController
{
    /// <summary>
    /// Shortcut gate used when not programming.
    /// </summary>
    public static class DefaultShortcutCheck
    {
        /// <summary>
        /// Shared static flag; set by code elsewhere, it lets every shortcut through regardless of
        /// mode or billon.
        /// </summary>
        public static bool Programming = false;
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Only WF_FLOTTANT mode applies the lock rule; any other mode returns an ignored result, not
            // a rejection.
            if (pTool.getDivisionProgram().getMode() == WFHeadrigG4DivisionProgram.WFMode.WF_FLOTTANT)
            {
                return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
            }
            return new WFIgnoredCouldPerformResult();
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_015
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Programming bypasses the mode and lock checks entirely.
            if (DefaultShortcutCheck.Programming)
                return WFCouldPerformResult.C_VALID;
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_015;
    }
    
     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_027
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Same bypass as every other shortcut; keep these classes aligned.
            if (DefaultShortcutCheck.Programming)
                return WFCouldPerformResult.C_VALID;
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_027;
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_032
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Same bypass as every other shortcut.
            if (DefaultShortcutCheck.Programming)
                return WFCouldPerformResult.C_VALID;
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_032;
    }
    
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_042
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Same bypass as every other shortcut.
            if (DefaultShortcutCheck.Programming)
                return WFCouldPerformResult.C_VALID;
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_042;
    }
    
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_055
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Same bypass as every other shortcut.
            if (DefaultShortcutCheck.Programming)
                return WFCouldPerformResult.C_VALID;
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_055;
    }
    
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_059
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Same bypass as every other shortcut.
            if (DefaultShortcutCheck.Programming)
                return WFCouldPerformResult.C_VALID;
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_059;
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_180
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Same bypass as every other shortcut.
            if (DefaultShortcutCheck.Programming)
                return WFCouldPerformResult.C_VALID;
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_180;
    }
    
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_200
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Same bypass as every other shortcut.
            if (DefaultShortcutCheck.Programming)
                return WFCouldPerformResult.C_VALID;
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_200;
    }
    
     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_220
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Same bypass as every other shortcut.
            if (DefaultShortcutCheck.Programming)
                return WFCouldPerformResult.C_VALID;
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_220;
    }
}
