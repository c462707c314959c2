/*
 * Switches the display of chain elements on four screens on and off. Eight gate classes accept
 * each power-on and power-off action for screens 1 to 4 for any value, sender and tool. The
 * controller maps a validated action to a screen number and a state, then walks every element of
 * the tool and applies that state to each element whose configuration names that screen. Any other
 * action is ignored.
 */
using Factory.Application;

namespace Factory.Exercise.Canter.ScreenController
{
    /// <summary>
    /// Each gate class pairs one screen action with a check that returns C_VALID for any value,
    /// sender and tool.
    /// </summary>
    public static class WFCouldPerform_ACT_POWER_ON_SCREEN_1 
    { 
        public static WFAction C_ACTION = WFAction.ACT_POWER_ON_SCREEN_1;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_POWER_ON_SCREEN_2 
    { 
        public static WFAction C_ACTION = WFAction.ACT_POWER_ON_SCREEN_2;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_POWER_ON_SCREEN_3 
    { 
        public static WFAction C_ACTION = WFAction.ACT_POWER_ON_SCREEN_3;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_POWER_ON_SCREEN_4 
    { 
        public static WFAction C_ACTION = WFAction.ACT_POWER_ON_SCREEN_4;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_POWER_OFF_SCREEN_1 
    { 
        public static WFAction C_ACTION = WFAction.ACT_POWER_OFF_SCREEN_1;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_POWER_OFF_SCREEN_2 
    { 
        public static WFAction C_ACTION = WFAction.ACT_POWER_OFF_SCREEN_2;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_POWER_OFF_SCREEN_3 
    { 
        public static WFAction C_ACTION = WFAction.ACT_POWER_OFF_SCREEN_3;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_POWER_OFF_SCREEN_4 
    { 
        public static WFAction C_ACTION = WFAction.ACT_POWER_OFF_SCREEN_4;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFCanterTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public class WFScreenController : WFExerciseAController<WFCanterTool>
    {
        public WFScreenController(WFCanterTool pTool) : base(pTool) {}

        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            // Power-on actions map to state true and power-off actions to false; screen numbers
            // run from 1 to 4 in both groups.
            if (WFCouldPerform_ACT_POWER_ON_SCREEN_1.C_ACTION == pAction)
            {
                setScreenPower(1, true);
            }
            else if (WFCouldPerform_ACT_POWER_ON_SCREEN_2.C_ACTION == pAction)
            {
                setScreenPower(2, true);
            }
            else if (WFCouldPerform_ACT_POWER_ON_SCREEN_3.C_ACTION == pAction)
            {
                setScreenPower(3, true);
            }
            else if (WFCouldPerform_ACT_POWER_ON_SCREEN_4.C_ACTION == pAction)
            {
                setScreenPower(4, true);
            }
            else if (WFCouldPerform_ACT_POWER_OFF_SCREEN_1.C_ACTION == pAction)
            {
                setScreenPower(1, false);
            }
            else if (WFCouldPerform_ACT_POWER_OFF_SCREEN_2.C_ACTION == pAction)
            {
                setScreenPower(2, false);
            }
            else if (WFCouldPerform_ACT_POWER_OFF_SCREEN_3.C_ACTION == pAction)
            {
                setScreenPower(3, false);
            }
            else if (WFCouldPerform_ACT_POWER_OFF_SCREEN_4.C_ACTION == pAction)
            {
                setScreenPower(4, false);
            }
        }

        /// <summary>
        /// Every element sharing the screen number is switched; if none match, nothing changes.
        /// </summary>
        protected void setScreenPower(int pScreenId, bool pState)
        {
            foreach(var lIterator in mTool.getElements())
            {
                var lElement = lIterator.Value;

                // An element whose link was cleared to -1 by WFCanterTool.setScreenLink never
                // matches, since the ids passed here are 1 to 4.
                if(pScreenId == lElement.getConfiguration().getScreen())
                {
                    lElement.setScreenState(pState);
                }
            }
        }
    }
}
