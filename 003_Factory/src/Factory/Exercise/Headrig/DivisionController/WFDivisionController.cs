/*
 * Implements the division keypad that edits the headrig's WFHeadrigDivisionProgram. Digit keys
 * append to mBuffer, up to three characters. Shortcut keys load a preset into the buffer and apply
 * it. The plus, minus, RAZ, multiply, fixe and flottant keys add, remove, clear or re-mode program
 * commands. bufferToCommand parses the buffer into mCurrentCommand, and addCommandToProgram adds
 * it only when it is positive. After every validated event, updateUI sends the consign name,
 * consign text and division text to the UI, each only when it differs from the last value sent.
 * Layer actions send a layer index to the UI in both the validated and autopilot paths.
 */
using System;
using UnityEngine;
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Exercise;
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Headrig;

namespace Factory.Exercise.Headrig.DivisionController
{
    public class WFDivisionController : WFExerciseAController<WFHeadrigTool>
    {
        public WFDivisionController(WFHeadrigTool pTool, WFHeadrigDivisionProgram pProgram) : base(pTool)
        {
            // An empty buffer means no digits are pending.
            mBuffer = string.Empty;

            mLastFlottantBuffer = string.Empty;
            mLastFixeBuffer = string.Empty;

            // Zero means no valid parsed command; the fixe/flottant keys reuse this value only
            // when it is positive.
            mCurrentCommand = 0;
            mCurrentProgram = pProgram;
        }

        public void updateUI()
        {
            // create consign name message to ui
            var lConsignName = mTool.getConsignManager().getActiveConsignName();
            var lConsign = mTool.getConsignManager().getActiveConsign();

            // create texts messages to ui
            var lTextUI = mCurrentProgram.getText();
            var lBuffer = mBuffer;
            // Reference distance, truncated to whole millimetres for display and change detection.
            var lSawingRestMM = (int)mTool.getRefDistanceMM();

            // send consign name to Quarevo UI
            if (mLastUIConsignName != lConsignName)
            {
                // The name is sent only when it differs from the cached value, so repeated calls
                // with nothing new send no message.
                mTool.addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_CONSIGN_NAME.ID,
                  EX_MSG_TO_UI_SET_DIVISION_CONSIGN_NAME.BuildData(lConsignName));
                mLastUIConsignName = lConsignName;
            }

            // send consign text to Quarevo UI
            var lConsignText = lConsign.ToString();
            // Change is detected through ToString, but the consign object itself is sent.
            if (mLastUIConsignText != lConsignText)
            {
                mTool.addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_CONSIGN_TEXT.ID, lConsign);
                mLastUIConsignText = lConsignText;
            }

            // send division text to Quarevo UI
            if (mLastUIProgramText != lTextUI ||
              mLastUICommandText != lBuffer ||
              mLastUISawingRestValue != lSawingRestMM)
            {
                // The mode is reported as "WF_NONE" whenever the program has no commands, whatever
                // its stored mode.
                var lMode = "WF_NONE";
                if (mCurrentProgram.getCommandsQuantity() > 0)
                {
                    lMode = mCurrentProgram.getMode().ToString();
                }

                mTool.addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_TEXT.ID, EX_MSG_TO_UI_SET_DIVISION_TEXT.BuildData(
                  lTextUI, lMode, lBuffer, lSawingRestMM, 2000));
                // The cache is updated only after sending, so the next call resends only on a new
                // change.
                mLastUIProgramText = lTextUI;
                mLastUICommandText = lBuffer;
                mLastUISawingRestValue = lSawingRestMM;
            }
        }

        /// <summary>
        /// The autopilot path handles only layer selection; keypad actions are ignored here.
        /// </summary>
        public override void autopilotOnEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
            // Only the five actions starting at ACT_SYSTEM_DIVISION_SET_LAYER_0 map to layers 0 to
            // 4; this relies on those enum values being consecutive.
            if (pAction >= WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0 && pAction < WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0 + 5)
            {
                // For example, the action two past ACT_SYSTEM_DIVISION_SET_LAYER_0 sends layer 2.
                setDivisionLayer((int)pAction - (int)WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0);
            }
        }

        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            // Both remembered buffers are reset on every event; only the multiply, fixe and
            // flottant keys set them again.
            mLastFlottantBuffer = string.Empty;
            mLastFixeBuffer = string.Empty;

            if (pAction >= WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0 && pAction < WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0 + 5)
            {
                setDivisionLayer((int)pAction - (int)WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0);
            }

            if (pAction == WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_015)
            {
                // Each shortcut overwrites any pending digits with its literal preset and applies
                // it in the program's current mode.
                mBuffer = "15";
                apply();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_027)
            {
                mBuffer = "28";
                apply();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_032)
            {
                mBuffer = "32";
                apply();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_042)
            {
                mBuffer = "50";
                apply();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_055)
            {
                mBuffer = "64";
                apply();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_059)
            {
                mBuffer = "75";
                apply();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_180)
            {
                mBuffer = "80";
                apply();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_200)
            {
                mBuffer = "200";
                apply();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_220)
            {
                mBuffer = "220";
                apply();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_0_PRESSED)
            {
                // Further digits are ignored once three are pending, so a typed value is at most
                // 999.
                if (mBuffer.Length < C_MAX_BUFFER_LENGHT)
                {
                    mBuffer += '0';
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_1_PRESSED)
            {
                if (mBuffer.Length < C_MAX_BUFFER_LENGHT)
                {
                    mBuffer += '1';
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_2_PRESSED)
            {
                if (mBuffer.Length < C_MAX_BUFFER_LENGHT)
                {
                    mBuffer += '2';
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_3_PRESSED)
            {
                if (mBuffer.Length < C_MAX_BUFFER_LENGHT)
                {
                    mBuffer += '3';
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_4_PRESSED)
            {
                if (mBuffer.Length < C_MAX_BUFFER_LENGHT)
                {
                    mBuffer += '4';
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_5_PRESSED)
            {
                if (mBuffer.Length < C_MAX_BUFFER_LENGHT)
                {
                    mBuffer += '5';
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_6_PRESSED)
            {
                if (mBuffer.Length < C_MAX_BUFFER_LENGHT)
                {
                    mBuffer += '6';
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_7_PRESSED)
            {
                if (mBuffer.Length < C_MAX_BUFFER_LENGHT)
                {
                    mBuffer += '7';
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_8_PRESSED)
            {
                if (mBuffer.Length < C_MAX_BUFFER_LENGHT)
                {
                    mBuffer += '8';
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_9_PRESSED)
            {
                if (mBuffer.Length < C_MAX_BUFFER_LENGHT)
                {
                    mBuffer += '9';
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_MINUS_PRESSED)
            {
                // Minus removes the last program command and leaves the pending buffer alone.
                mCurrentProgram.removeLastCommand();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_PLUS_PRESSED)
            {
                // +=
                if (mBuffer.Length > 0)
                {
                    // With pending digits, plus adds them as a command; with an empty buffer, it
                    // repeats the last command.
                    addCommandToProgram();
                }
                else
                {
                    mCurrentProgram.duplicateLastCommand();
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_RAZ_PRESSED)
            {
                // RAZ empties both the buffer and the program, but mCurrentCommand keeps its last
                // value.
                mBuffer = string.Empty;
                mCurrentProgram.clear();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_MULT_PRESSED)
            {
                // *
                mLastFixeBuffer = mBuffer;
                // Multiply switches to fixe mode, adds the pending value, then has the program
                // multiply its last command using the reference distance. With an empty buffer,
                // nothing is added and the existing last command is multiplied.
                mCurrentProgram.setMode(WFHeadrigDivisionProgram.WFMode.WF_FIXE);
                addCommandToProgram();
                mCurrentProgram.multLastCommand(mTool.getRefDistanceMM());
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED)
            {
                // fixe
                if (mBuffer.Length > 0)
                {
                    // A newly typed value replaces the whole program.
                    mCurrentProgram.clear();
                    mLastFixeBuffer = mBuffer;
                }
                else
                {
                    // With no digits and an empty program, the last parsed value is reused. For
                    // example, after "32" is applied and RAZ is pressed, FIXE re-enters 32.
                    if (mCurrentProgram.getCommandsQuantity() == 0 && mCurrentCommand > 0)
                    {
                        mCurrentProgram.clear();
                        mBuffer = mCurrentCommand.ToString();
                    }
                }
                // apply may clear the program again if setMode reports true, then adds any pending
                // value in fixe mode.
                apply(WFHeadrigDivisionProgram.WFMode.WF_FIXE);
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_FLOTTANT_PRESSED)
            {
                // flottant
                if (mBuffer.Length > 0)
                {
                    mCurrentProgram.clear();
                    mLastFlottantBuffer = mBuffer;
                }
                else
                {
                    // Same reuse rule as fixe: the last parsed value is restored when both the
                    // buffer and the program are empty.
                    if (mCurrentProgram.getCommandsQuantity() == 0 && mCurrentCommand > 0)
                    {
                        mCurrentProgram.clear();
                        mBuffer = mCurrentCommand.ToString();
                    }
                }
                apply(WFHeadrigDivisionProgram.WFMode.WF_FLOTTANT);
            }

            // The UI is refreshed after every validated event, whatever the action.
            updateUI();
        }

        protected void setDivisionLayer(int pLayer)
        {
            mTool.addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_LAYER.ID, EX_MSG_TO_UI_SET_DIVISION_LAYER.BuildData(pLayer));
        }

        protected void apply(WFHeadrigDivisionProgram.WFMode pMode)
        {
            // When setMode returns true, the program is cleared before the buffer is added.
            if (mCurrentProgram.setMode(pMode))
            {
                mCurrentProgram.clear();
            }
            // With an empty buffer, only the mode step above has any effect.
            if (mBuffer != string.Empty)
            {
                addCommandToProgram();
            }
        }

        protected void apply()
        {
            WFHeadrigDivisionProgram.WFMode lActualMode = mCurrentProgram.getMode();
            // Re-applying the current mode lets shortcuts add their value without changing the
            // mode.
            apply(lActualMode);
        }

        protected bool addCommandToProgram()
        {
            // The buffer is emptied only when a positive command was added. A buffer such as "0"
            // parses to 0, is not added and stays pending.
            bufferToCommand();
            if (mCurrentCommand > 0)
            {
                mCurrentProgram.addCommand(mCurrentCommand);
                mBuffer = string.Empty;
                return true;
            }

            return false;
        }

        protected void bufferToCommand()
        {
            if (mBuffer.Length > 0)
            {
                try
                {
                    // A parse failure or overflow throws, and the command becomes 0 and is never
                    // added.
                    mCurrentCommand = Convert.ToInt32(mBuffer);
                }
                catch (Exception)
                {
                    mCurrentCommand = 0;
                }
            }
            else
            {
                mCurrentCommand = 0;
            }
        }

        /// <summary>
        /// Digits typed but not yet added to the program.
        /// </summary>
        protected string mBuffer; 
        /// <summary>
        /// Last value parsed from the buffer; 0 when the buffer was empty or unparsable.
        /// </summary>
        protected int mCurrentCommand;
        protected WFHeadrigDivisionProgram mCurrentProgram;
        protected string mLastFlottantBuffer;
        protected string mLastFixeBuffer;
        /// <summary>
        /// Last values sent to the UI, used by updateUI to skip unchanged messages.
        /// </summary>
        protected string mLastUIConsignName;
        protected string mLastUIConsignText;
        protected string mLastUIProgramText;
        protected string mLastUICommandText;
        protected int mLastUISawingRestValue;

        /// <summary>
        /// Maximum number of digits the keypad buffer accepts.
        /// </summary>
        private static readonly int C_MAX_BUFFER_LENGHT = 3;
    }
}
