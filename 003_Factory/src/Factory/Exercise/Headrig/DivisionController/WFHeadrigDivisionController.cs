/*
 * Decides, for each division-controller action, whether that action may run on a WFHeadrigTool,
 * and returns a WFCouldPerformResult. Two shared checks hold the rules. DefaultDivisionCheck
 * rejects unless the tool's processed billon exists and is locked. DefaultShortcutCheck applies
 * that rule only in WF_FLOTTANT mode and otherwise returns an ignored result. The shortcut classes
 * defer to the shortcut check, and the minus, plus, multiply, fixe and flottant keys defer to the
 * division check. The digit keys, RAZ and the layer selectors accept unconditionally. Each class
 * pairs a CouldPerform method with a static C_ACTION field, and no check here changes tool state.
 */
using UnityEngine;

using Factory.Application;

namespace Factory.Exercise.Headrig.DivisionController
{
    // Cases for specific actions are implemented in this file.

    public static class DefaultDivisionCheck
    {
        /// <summary>
        /// The result comes from the processed billon alone, so mode, key and value play no part.
        /// The method gives a rejection with the not-locked code or the shared C_VALID result.
        /// </summary>
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // The null test must come first: the || short-circuits, so isLocked() is never called
            // on a missing billon. A missing billon and an unlocked one give the same rejection
            // code. getProcessedBillon() is read once for each test.
            if ((pTool.getProcessedBillon() == null) ||
                (!pTool.getProcessedBillon().isLocked()))
                return new WFRejectedCouldPerformResult(WFCouldPerformResultCode.CPRC_CANT_USE_DIVISION_WHILE_BILLON_NOT_LOCKED);

            // C_VALID is one shared instance, while rejected and ignored results are new objects
            // built on each call.
            return WFCouldPerformResult.C_VALID;
        }
    }

    /// <summary>
    /// Shortcut keys only take effect while the division program is in WF_FLOTTANT mode, and even then
    /// they need a locked log.
    /// </summary>
    public static class DefaultShortcutCheck
    {
        /// <summary>
        /// The mode is read from getDivisionProgram() on every call, so a mode change affects the
        /// very next shortcut press.
        /// </summary>
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // In WF_FLOTTANT mode the locked-log rule applies, so a shortcut pressed with no locked
            // log is rejected with a reason.
            if (pTool.getDivisionProgram().getMode() == WFHeadrigDivisionProgram.WFMode.WF_FLOTTANT)
                return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);

            // In any mode other than WF_FLOTTANT, the shortcut is ignored instead of rejected. No
            // refusal reason is produced for it.
            return new WFIgnoredCouldPerformResult();
        }
    }

    /// <summary>
    /// Each shortcut class pairs a WFAction in C_ACTION with a CouldPerform that defers entirely to
    /// DefaultShortcutCheck. The mode and locked-billon rules for all nine shortcut classes
    /// therefore live in one place, and editing that check changes every shortcut at once.
    /// </summary>
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_015
    {
        /// <summary>
        /// A static field that holds the action value. CouldPerform never reads it, so the check's
        /// outcome does not depend on it.
        /// </summary>
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_015;

        /// <summary>
        /// The possible outcomes are C_VALID, a rejection with the not-locked code, or an ignored
        /// result when the mode is not WF_FLOTTANT.
        /// </summary>
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    /// <summary>
    /// Like the other shortcuts, this check looks only at the division program's mode and the
    /// processed billon. pValue and pSender are handed on unchanged.
    /// </summary>
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_028
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_027;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_032
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_032;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_050
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_042;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_064
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_055;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_075
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_059;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_080
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_180;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_200
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_200;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SHORTCUT_220
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_220;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultShortcutCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    /// <summary>
    /// The digit key checks, 0 through 9, accept with no mode or billon test. Digits can be entered
    /// whether or not a billon is loaded or locked.
    /// </summary>
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_0_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_0_PRESSED;

        /// <summary>
        /// No tool state is inspected, and the shared C_VALID instance is returned.
        /// </summary>
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_1_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_1_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {

            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_2_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_2_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {

            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_3_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_3_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_4_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_4_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_5_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_5_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {

            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_6_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_6_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {

            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_7_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_7_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_8_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_8_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_9_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_9_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    /// <summary>
    /// The minus, plus, multiply, fixe and flottant keys call DefaultDivisionCheck directly. Unlike
    /// the shortcuts, they are rejected with the locked-billon code in every mode and are never
    /// ignored outside WF_FLOTTANT.
    /// </summary>
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_MINUS_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_MINUS_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // Example: with no processed billon, this returns a WFRejectedCouldPerformResult
            // carrying CPRC_CANT_USE_DIVISION_WHILE_BILLON_NOT_LOCKED. With a locked billon, it
            // returns C_VALID.
            return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_PLUS_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_PLUS_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    /// <summary>
    /// RAZ is accepted unconditionally, like the digit keys, so the locked-billon rule that guards
    /// the operator keys around it does not block it.
    /// </summary>
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_RAZ_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_RAZ_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_MULT_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_MULT_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    /// <summary>
    /// Choosing fixe mode needs a locked billon. The check does not compare against the current
    /// mode, so choosing the mode already in use is judged the same way.
    /// </summary>
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    /// <summary>
    /// Switching to flottant also goes through the locked-billon rule, whatever mode the division
    /// program is in at the time.
    /// </summary>
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_KEY_FLOTTANT_PRESSED
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_KEY_FLOTTANT_PRESSED;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return DefaultDivisionCheck.CouldPerform(pValue, pSender, pTool);
        }
    }

    /// <summary>
    /// Selecting layers 0 to 4 is accepted by all five layer classes, which never reject and never
    /// ignore.
    /// </summary>
    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_0
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_1
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_1;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_2
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_2;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_3
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_3;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
    }

    public static class WFCouldPerform_ACT_SYSTEM_DIVISION_SET_LAYER_4
    {
        public static WFAction C_ACTION = WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_4;

        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {

            // No billon or mode test applies, so this is valid even when there is no processed
            // billon.
            return WFCouldPerformResult.C_VALID;
        }
    }
}
