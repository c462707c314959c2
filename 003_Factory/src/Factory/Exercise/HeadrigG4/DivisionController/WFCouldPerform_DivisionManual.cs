using Factory.Application;

namespace Factory.Exercise.HeadrigG4.DivisionController
{
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_0_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Digit keys are always accepted, even with no locked billon, so values can be typed
            // at any time.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_0_PRESSED;
    }
    
     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_1_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Accepted unconditionally like every digit key.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_1_PRESSED;
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_2_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Accepted unconditionally like every digit key.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_2_PRESSED;
    }
    
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_3_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Accepted unconditionally like every digit key.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_3_PRESSED;
    }
    
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_4_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Accepted unconditionally like every digit key.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_4_PRESSED;
    }
    
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_5_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Accepted unconditionally like every digit key.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_5_PRESSED;
    }
    
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_6_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Accepted unconditionally like every digit key.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_6_PRESSED;
    }
    
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_7_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Accepted unconditionally like every digit key.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_7_PRESSED;
    }
    
     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_8_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Accepted unconditionally like every digit key.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_8_PRESSED;
    }
    
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_9_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Accepted unconditionally like every digit key.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_9_PRESSED;
    }
    
     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_MINUS_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Unlike digit keys, this key needs a processed billon that is locked.
            return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_MINUS_PRESSED;
    }
    
     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_PLUS_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Needs a locked processed billon, like the minus key.
            return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_PLUS_PRESSED;
    }
    
     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_RAZ_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // The reset key is accepted in any state, without the lock rule.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_RAZ_PRESSED;
    }
    
     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_MULT_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Needs a locked processed billon.
            return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_MULT_PRESSED;
    }

     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Needs a locked processed billon.
            return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED;
    }
    
     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_FLOTTANT_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Needs a locked processed billon.
            return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_FLOTTANT_PRESSED;
    }
    
     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_PROG_PRESSED
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // The programming key is always accepted, so programming can start with no billon
            // loaded.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_PROG_PRESSED;
    }

     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_0
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Layer selection carries no precondition.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0;
    }

     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_1
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Layer selection carries no precondition.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_1;
    }

     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_2
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Layer selection carries no precondition.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_2;
    }

     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_3
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Layer selection carries no precondition.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_3;
    }

     public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_4
    {
        //Raw check passed, no business check user execute action on physical object, buisness check conform the action to the exercice state and business
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigG4Tool pTool)
        {
            // Layer selection carries no precondition.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_4;
    }
}
