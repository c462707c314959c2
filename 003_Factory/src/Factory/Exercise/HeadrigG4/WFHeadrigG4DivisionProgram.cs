/*
 * Keeps an ordered list of cut widths in millimetres, capped at 30, together with a floating or
 * fixed mode. In floating mode each non-reference cut removes the first width, and in fixed mode
 * each cut removes the last. Every change clears the applied flag. getCurrentCommand returns a
 * value only while that flag is clear: the first width in floating mode, or the total of all
 * widths plus the saw thickness between them in fixed mode. onApplyed sets the flag again.
 */
using System.Collections.Generic;

using Quarevo.Logger;

namespace Factory.Exercise.HeadrigG4
{
    public class WFHeadrigG4DivisionProgram
    {
        public enum WFMode
        {
            WF_FLOTTANT,
            WF_FIXE
        }

        private static readonly int C_MAX_COMMANDS_QUANTITY = 30;
        protected const float __SAW_THICKNESS = 0;

        protected WFMode mMode;
        protected List<float> mCommands;
        protected float mSawThickness;
        protected bool mIsApplyed;


        public WFHeadrigG4DivisionProgram(float pSawThickness) {
            mMode = WFMode.WF_FLOTTANT;
            mCommands = new List<float>();
            // A negative saw thickness is clamped to 0.
            if (pSawThickness < 0) {
                pSawThickness = 0;
            }

            mSawThickness = pSawThickness;
            // Starting as applied makes getCurrentCommand return 0 until the first change.
            mIsApplyed = true;
        }

        public WFMode getMode() {
            return mMode;
        }

        /// <summary>
        /// Returns true and marks the program unapplied only when the mode actually changes.
        /// </summary>
        public bool setMode(WFMode pMode) {
            var lastMode = mMode;
            mMode = pMode;
            if (lastMode != mMode) {
                onChange();
                return true;
            }

            return false;
        }

        public bool addCommand(float pCommand) {
            // Zero or negative widths are rejected, and so is any width once 30 are stored. Both
            // cases are logged as warnings and return false.
            if (pCommand > 0 && mCommands.Count < C_MAX_COMMANDS_QUANTITY) {
                MbLogger.LogInfo("Adding division program command with value " + pCommand + "mm in " + mMode + " mode");
                mCommands.Add(pCommand);
                onChange();
                return true;
            }

            MbLogger.LogWarning("Could not add division program command with value " + pCommand + "mm in " + mMode +
                                " mode");
            return false;
        }

        public int getCommandsQuantity() {
            return mCommands.Count;
        }

        public float getFirstCommand() {
            if (mCommands.Count > 0) {
                return mCommands[0];
            }

            return 0;
        }

        public float getLastCommand() {
            if (mCommands.Count > 0) {
                return mCommands[mCommands.Count - 1];
            }

            return 0;
        }

        public void removeFirstCommand() {
            if (mCommands.Count > 0) {
                // onChange only clears a flag, so calling it before the removal has the same
                // effect as calling it after.
                onChange();
                mCommands.RemoveAt(0);
            }
        }

        public void removeLastCommand() {
            if (mCommands.Count > 0) {
                onChange();
                mCommands.RemoveAt(mCommands.Count - 1);
            }
        }

        public void duplicateLastCommand() {
            // When the list is empty, getLastCommand gives 0, which addCommand rejects with a
            // warning.
            addCommand(getLastCommand());
        }

        /// <summary>
        /// Repeats the last width while another fits in the diameter with a saw cut before it. For
        /// example, diameter 100, width 20 and thickness 2 give 80, then 58, 36 and 14, adding
        /// three copies, then -8 ends the loop. The loop always ends because stored widths are
        /// positive. Copies past the 30 cap are refused, but the loop still runs to the end.
        /// </summary>
        public void multLastCommand(float pBillonDiameter) {
            if (mCommands.Count > 0 && pBillonDiameter > 0) {
                var command = getLastCommand();
                var dim = pBillonDiameter;
                dim -= command;
                while (dim > 0) {
                    dim -= mSawThickness + command;
                    if (dim > 0) {
                        addCommand(command);
                    }
                }
            }
        }

        public void clear() {
            // The program is marked unapplied even when the list was already empty.
            mCommands.Clear();
            onChange();
        }

        public void onCutStepPerformed(bool pIsCutRef) {
            switch (mMode) {
                case WFMode.WF_FLOTTANT: {
                    // A reference cut in floating mode leaves the list unchanged.
                    if (!pIsCutRef) {
                        removeFirstCommand();
                    }

                    break;
                }
                case WFMode.WF_FIXE: {
                    removeLastCommand();
                    break;
                }
                default: {
                    MbLogger.LogError("onCutPerformed: Division mode " + mMode + " not supported!");
                    break;
                }
            }
        }

        public void onRotateStepPerformed() {
        }

        public float getCurrentCommand() {
            var cmd = 0f;
            if (!mIsApplyed) {
                switch (mMode) {
                    case WFMode.WF_FLOTTANT: {
                        cmd = getFirstCommand();
                        break;
                    }
                    case WFMode.WF_FIXE: {
                        // Saw thickness is added only between widths. For example, widths 20 and
                        // 30 with a thickness of 2 give 52.
                        for (var i = 0; i < mCommands.Count; ++i) {
                            cmd += mCommands[i];
                            if (i < mCommands.Count - 1) {
                                cmd += mSawThickness;
                            }
                        }

                        break;
                    }
                }
            }

            return cmd;
        }

        /// <summary>
        /// Widths are truncated to integers, and each consecutive repeat is shown as "+". For
        /// example, 20, 20, 20, 35 gives "20++ 35".
        /// </summary>
        public string getText() {
            var text = "";
            var last = -1;
            foreach (var f in mCommands) {
                var cmd = (int) f;
                if (last == -1) {
                    text += cmd;
                } else if (last == cmd) {
                    text += "+";
                } else {
                    text = string.Concat(text, " ", cmd);
                }

                last = cmd;
            }

            return text;
        }

        protected void onChange() {
            mIsApplyed = false;
        }

        public void onApplyed() {
            mIsApplyed = true;
        }

        public bool isApplyed() {
            return mIsApplyed;
        }
    }
}
