/*
 * Implements the division keypad. Digit and shortcut keys build a numeric entry in mBuffer. The
 * plus, mult, fixe and flottant keys turn that entry into commands of the current division
 * program, in fixe or flottant mode. The prog key enters a programming state, where values are
 * collected in mProgBuffer and saved under a slot from 1 to 9. Later, the same key replays a saved
 * slot into the program. Every validated event ends with updateUI, which sends the consign name,
 * consign text and division text only when they differ from the last values sent. Layer actions,
 * whether validated or from the autopilot, only forward a layer number to the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Factory.Application;
using Quarevo.Logger;

namespace Factory.Exercise.HeadrigG4.DivisionController
{
    public class WFDivisionController : WFExerciseAController<WFHeadrigG4Tool>
    {
        /// <summary>
        /// Outside programming, digit keys stop adding once the entry holds three characters. For
        /// example, 1, 2, 5 gives "125", and a fourth digit is ignored.
        /// </summary>
        private static readonly int C_MAX_BUFFER_LENGTH = 3;

        /**
         * Buffer action button pressed as string
         */
        protected string mBuffer;

        /**
         * Buffer action button pressed as int
         */
        protected int mCurrentCommand;

        /// <summary>
        /// Program passed in by the constructor; the key handlers change it in place.
        /// </summary>
        protected WFHeadrigG4DivisionProgram mCurrentProgram;
       
        /**
         * Buffer action button pressed for last flottant
         */
        protected string mLastFlottantBuffer;

        /**
         * Buffer action button pressed for last fixe
         */
        protected string mLastFixeBuffer;

        /// <summary>
        /// The mLastUI fields hold the values last sent, so updateUI sends a message only on
        /// change. They start as null or 0.
        /// </summary>
        protected string mLastUIConsignName;

        protected string mLastUIConsignText;

        protected string mLastUIProgramText;

        protected string mLastUICommandText;

        protected int mLastUISawingRestValue;

        protected int mLastBillonLengthValue;

        /**
        * Buffer action button pressed List if it's programming
        */
        protected List<int> mProgBuffer;

        /// <summary>
        /// Saved programs keyed by slot number, each a list of command values; saving to a used
        /// slot replaces the old list.
        /// </summary>
        protected Dictionary<int, List<int>> mStoredPrograms;

        protected bool mProgramming;

        /// <summary>
        /// A digit key's value is its index in this list; for example, KEY_7_PRESSED is at index 7.
        /// </summary>
        protected List<WFAction> mNumericKeys;
        /// <summary>
        /// Shortcut keys stand for fixed values that are entered whole instead of digit by digit.
        /// </summary>
        protected Dictionary<WFAction, int> mShortcutKeys;

        public WFDivisionController(WFHeadrigG4Tool pTool, WFHeadrigG4DivisionProgram pProgram) : base(pTool)
        {
            mBuffer = string.Empty;
            mLastFlottantBuffer = string.Empty;
            mLastFixeBuffer = string.Empty;

            mCurrentCommand = 0;
            mCurrentProgram = pProgram;

            mProgBuffer = new List<int>();
            mStoredPrograms = new Dictionary<int, List<int>>();

            mNumericKeys = new List<WFAction>
            {
                WFAction.ACT_SYSTEM_DIVISION_KEY_0_PRESSED,
                WFAction.ACT_SYSTEM_DIVISION_KEY_1_PRESSED,
                WFAction.ACT_SYSTEM_DIVISION_KEY_2_PRESSED,
                WFAction.ACT_SYSTEM_DIVISION_KEY_3_PRESSED,
                WFAction.ACT_SYSTEM_DIVISION_KEY_4_PRESSED,
                WFAction.ACT_SYSTEM_DIVISION_KEY_5_PRESSED,
                WFAction.ACT_SYSTEM_DIVISION_KEY_6_PRESSED,
                WFAction.ACT_SYSTEM_DIVISION_KEY_7_PRESSED,
                WFAction.ACT_SYSTEM_DIVISION_KEY_8_PRESSED,
                WFAction.ACT_SYSTEM_DIVISION_KEY_9_PRESSED
            };

            mShortcutKeys = new Dictionary<WFAction, int>
            {
                { WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_015, 15 },
                { WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_027, 27 },
                { WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_032, 32 },
                { WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_042, 42 },
                { WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_055, 55 },
                { WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_059, 59 },
                { WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_180, 180 },
                { WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_200, 200 },
                { WFAction.ACT_SYSTEM_DIVISION_SHORTCUT_220, 220 }
            };
        }

        public void updateUI()
        {
            // UISetDivisionConsignName
            var UIConsignName = mTool.getConsignManager().getActiveConsignName();
            if (mLastUIConsignName != UIConsignName)
            {
                mTool.addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_CONSIGN_NAME.ID,
                    EX_MSG_TO_UI_SET_DIVISION_CONSIGN_NAME.BuildData(UIConsignName));
                mLastUIConsignName = UIConsignName;
            }

            // UISetDivisionConsignText
            var UIConsignJSON = mTool.getConsignManager().getActiveConsign();
            // The consign is compared through its string form, but the object itself is sent.
            var UIConsignText = UIConsignJSON.ToString();
            if (mLastUIConsignText != UIConsignText)
            {
                mTool.addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_CONSIGN_TEXT.ID,
                    UIConsignJSON);
                mLastUIConsignText = UIConsignText;
            }

            // UISetDivisionText
            var UIProgramText = mCurrentProgram.getText();
            var UICommandText = mBuffer;
            var UISawingRestValue = (int)mTool.getRefDistanceMM();
            var UIBillonLengthValue = (int)mTool.currentBillon.getLengthMM();
            // One message carries program text, mode, entry, reference distance and billon length,
            // so a change in any of them resends all five.
            if (mLastUIProgramText != UIProgramText || mLastUICommandText != UICommandText || mLastUISawingRestValue != UISawingRestValue || mLastBillonLengthValue != UIBillonLengthValue)
            {
                // A program without commands is reported as WF_NONE, whatever mode it holds.
                var mode = "WF_NONE";
                if (mCurrentProgram.getCommandsQuantity() > 0)
                {
                    mode = mCurrentProgram.getMode().ToString();
                }

                mTool.addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_TEXT.ID,
                    EX_MSG_TO_UI_SET_DIVISION_TEXT.BuildData(UIProgramText, mode, UICommandText, UISawingRestValue, UIBillonLengthValue));
                mLastUIProgramText = UIProgramText;
                mLastUICommandText = UICommandText;
                mLastUISawingRestValue = UISawingRestValue;
                mLastBillonLengthValue = UIBillonLengthValue;
            }
        }

        /// <summary>
        /// Autopilot events only change the layer; all other actions are ignored here.
        /// </summary>
        public override void autopilotOnEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if (pAction >= WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0 &&
                pAction <= WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_4)
            {
                // The layer number is the offset from SET_LAYER_0, so these actions must stay
                // contiguous and in order in the enum; for example the fifth action in the range
                // gives layer 4.
                setDivisionLayer(pAction - WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0);
            }
        }

        /// <summary>
        /// The collected entry stays valid while it holds no value from 1 to 9, since such a value
        /// is a slot number. Once one is present, shortcuts are refused and digit keys only replace
        /// it. A 0 does not count, so [27, 0] is valid but [27, 3] is not.
        /// </summary>
        protected bool isProgramValid()
        {
            if (mProgBuffer.Any(x => x > 0 && x < 10))
            {
                return false;
            }

            return true;
        }

        protected override void onValidatedEventImpl(WFAction pAction,
            float pValue,
            WFEventSender pSender)
        {
            // The last fixe and flottant entries are cleared on every event, so they only hold a
            // value set by the current event.
            mLastFlottantBuffer = string.Empty;
            mLastFixeBuffer = string.Empty;

            if (pAction >= WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0 &&
                pAction <= WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_4)
            {
                setDivisionLayer(pAction - WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0);
            }

            // Outside programming, a shortcut replaces the entry and is applied at once in the
            // current mode. While programming, it is appended to mProgBuffer and shown after the
            // entry, so "27" followed by shortcut 42 shows "27 42".
            if (mShortcutKeys.ContainsKey(pAction))
            {
                if (!mProgramming)
                {
                    mBuffer = mShortcutKeys[pAction].ToString();
                    apply();
                }
                else if (isProgramValid())
                {
                    mProgBuffer.Add(mShortcutKeys[pAction]);
                    mBuffer = mBuffer + " " + mShortcutKeys[pAction];
                }
            }

            if (mNumericKeys.Contains(pAction))
            {
                if (mProgramming)
                {
                    // While programming, the entry shows only the last digit pressed.
                    mBuffer = mNumericKeys.LastIndexOf(pAction).ToString();
                    if (isProgramValid())
                    {
                        mProgBuffer.Add(mNumericKeys.LastIndexOf(pAction));
                    }
                    else
                    {
                        // A second slot digit replaces the first; for example, [27, 3] followed by
                        // 5 gives [27, 5]. This happens only when the list has at least two
                        // entries and its last one is from 1 to 9.
                        int lastValue = mProgBuffer.Count > 1 ? mProgBuffer[mProgBuffer.Count - 1] : -1;
                        if (lastValue != -1 && lastValue > 0 && lastValue < 10)
                        {
                            mProgBuffer[mProgBuffer.Count - 1] = mNumericKeys.LastIndexOf(pAction);
                        }
                    }
                }
                else if (mBuffer.Length < C_MAX_BUFFER_LENGTH)
                {
                    mBuffer += mNumericKeys.LastIndexOf(pAction).ToString();
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_PROG_PRESSED)
            {
                int programIndex = -1;
                // The entry is read as a slot number before being cleared. An empty or non-numeric
                // entry fails to parse.
                bool couldParseBuffer = int.TryParse(mBuffer, out programIndex);
                mBuffer = string.Empty;

                if (mProgramming)
                {
                    // The last entry must be a slot number from 1 to 9; it is taken off and the
                    // remaining commands are stored under it. A copy of the list is stored, so the
                    // stored program does not share the list with mProgBuffer.
                    int lastValue = mProgBuffer.Count > 1 ? mProgBuffer[mProgBuffer.Count - 1] : -1;
                    if (lastValue != -1 && lastValue > 0 && lastValue < 10)
                    {
                        mProgBuffer.RemoveAt(mProgBuffer.Count - 1);
                        mStoredPrograms[lastValue] = new List<int>(mProgBuffer);
                        MbLogger.LogInfo("Stored program {" + lastValue + "} : [" + string.Join(", ", mStoredPrograms[lastValue].ToArray()) + "]");
                    }
                    // Programming ends whether or not a program was saved. lastValue is sent as
                    // the index, or -1 when the list had fewer than two entries.
                    setProgrammingState(false, lastValue);
                }
                else if (!mProgramming && couldParseBuffer && programIndex > 0 && programIndex < 10)
                {
                    if (mStoredPrograms.ContainsKey(programIndex))
                    {
                        applyProgram(programIndex);
                    }

                }
                else
                {
                    // Any other entry, including an empty one or a number of 10 or more, starts
                    // programming with an empty mProgBuffer; for example, pressing prog with "12"
                    // typed.
                    mProgBuffer.Clear();
                    setProgrammingState(true);
                }

            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_MINUS_PRESSED)
            {
                mCurrentProgram.removeLastCommand();
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_PLUS_PRESSED)
            {
                // Plus adds the typed entry as a command, or repeats the program's last command
                // when nothing is typed.
                if (mBuffer.Length > 0)
                {
                    addCommandToProgram();
                }
                else
                {
                    mCurrentProgram.duplicateLastCommand();
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_RAZ_PRESSED)
            {
                // Reset clears the entry and the program, and while programming also the collected
                // values. Saved programs are kept.
                mBuffer = string.Empty;

                mCurrentProgram.clear();
                if (mProgramming)
                {
                    mProgBuffer.Clear();
                }
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_MULT_PRESSED)
            {
                // Mult switches to fixe, adds the typed entry, and passes the reference distance
                // to multLastCommand.
                mLastFixeBuffer = mBuffer;

                mCurrentProgram.setMode(WFHeadrigG4DivisionProgram.WFMode.WF_FIXE);
                addCommandToProgram();

                if (mTool.getProcessedBillon() != null)
                {
                    mTool.getProcessedBillon().getDiameterMM();
                }

                mCurrentProgram.multLastCommand(
                   mTool.getRefDistanceMM());
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED)
            {
                // With an entry typed, the program restarts from it. With nothing typed and an
                // empty program, the last parsed command is re-entered. For example, after 27 was
                // added and a reset cleared the program, fixe enters 27 again.
                if (mBuffer.Length > 0)
                {
                    mCurrentProgram.clear();
                    mLastFixeBuffer = mBuffer;
                }
                else if (mCurrentProgram.getCommandsQuantity() == 0 && mCurrentCommand > 0)
                {
                    mCurrentProgram.clear();
                    mBuffer = mCurrentCommand.ToString();
                }
                apply(WFHeadrigG4DivisionProgram.WFMode.WF_FIXE);
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_KEY_FLOTTANT_PRESSED)
            {
                // Flottant follows the same rules as fixe, but in flottant mode.
                if (mBuffer.Length > 0)
                {
                    mCurrentProgram.clear();
                    mLastFlottantBuffer = mBuffer;
                }
                else if (mCurrentProgram.getCommandsQuantity() == 0 && mCurrentCommand > 0)
                {
                    mCurrentProgram.clear();
                    mBuffer = mCurrentCommand.ToString();
                }
                apply(WFHeadrigG4DivisionProgram.WFMode.WF_FLOTTANT);
            }
            else if (pAction == WFAction.ACT_SYSTEM_DIVISION_CONIC_BUTTON)
            {
                mTool.ConicButtonPressed();
            }

            // Runs after every branch, so the UI reflects each key press.
            updateUI();
        }

        protected void setDivisionLayer(int pLayer)
        {
            mTool.addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_LAYER.ID,
                EX_MSG_TO_UI_SET_DIVISION_LAYER.BuildData(pLayer));
        }

        /// <summary>
        /// Switches to fixe and replaces the whole program with the saved commands; the saved list
        /// is left unchanged.
        /// </summary>
        protected void applyProgram(int pProgram)
        {
            MbLogger.LogInfo("Applying program {" + pProgram + "}");
            mCurrentProgram.setMode(WFHeadrigG4DivisionProgram.WFMode.WF_FIXE);
            mCurrentProgram.clear();
            foreach (int command in mStoredPrograms[pProgram])
            {
                mCurrentProgram.addCommand(command);
            }
        }

        /// <summary>
        /// When setMode returns true, the program is cleared first. Then the typed entry, if any,
        /// is added as a command.
        /// </summary>
        protected void apply(WFHeadrigG4DivisionProgram.WFMode pMode)
        {
            if (mCurrentProgram.setMode(pMode))
            {
                mCurrentProgram.clear();
            }

            if (mBuffer != string.Empty)
            {
                addCommandToProgram();
            }
        }

        protected void apply()
        {
            apply(mCurrentProgram.getMode());
        }

        /// <summary>
        /// Parses the entry into mCurrentCommand and adds it only when it is above 0, then clears
        /// the entry. An entry of "0", or one that fails to parse, adds nothing and stays in place.
        /// </summary>
        protected bool addCommandToProgram()
        {
            bufferToCommand();
            if (mCurrentCommand > 0)
            {
                mCurrentProgram.addCommand(mCurrentCommand);
                mBuffer = string.Empty;
                return true;
            }
            else
            {
                return false;
            }
        }

        
        /// <summary>
        /// mCurrentCommand keeps the last parsed value after the entry is cleared, and fixe and
        /// flottant reuse it. An empty entry, or one Convert.ToInt32 rejects such as "27 42" from
        /// programming, sets it to 0.
        /// </summary>
        protected void bufferToCommand()
        {
            if (mBuffer.Length > 0)
            {
                try
                {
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
        /// Keeps the local flag and the static DefaultShortcutCheck.Programming flag in step, and
        /// sends the state and program index to the UI.
        /// </summary>
        private void setProgrammingState(bool pStatus, int pProgIndex = -1)
        {
            mProgramming = pStatus;
            DefaultShortcutCheck.Programming = pStatus;

            mTool.addMessageToSend(EX_MSG_TO_UI_PROGRAMMING_STATE.ID,
                    EX_MSG_TO_UI_PROGRAMMING_STATE.BuildData(pStatus, pProgIndex));
        }
    }
}
