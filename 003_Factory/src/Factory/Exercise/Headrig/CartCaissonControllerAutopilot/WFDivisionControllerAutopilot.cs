/*
 * Autopilot variant of the division controller that types a division program on the controller's
 * keypad from the remaining consign steps. On each update with autopilot on, it builds the program
 * when a locked billon is present, a step is active and the current program has no commands.
 * base.update then runs in every case. The program is entered as simulated key presses sent
 * through the base event handler, each followed by a UI refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Factory.Application;
using Quarevo.Logger;
using UnityEngine;
namespace Factory.Exercise.Headrig.CartCaissonControllerAutopilot
{
    public class WFDivisionControllerAutopilot : DivisionController.WFDivisionController
    {
        public WFDivisionControllerAutopilot(WFHeadrigTool pTool, WFHeadrigDivisionProgram pProgram) : base(pTool, pProgram)
        {
        }

        // Each element must have an update method
        public override void update()
        {
            if (isAutopilotEnabled())
            {
                WFHeadrigBillon lBillon = mTool.getProcessedBillon();
                if (lBillon != null)
                {
                    if (lBillon.isLocked())
                    {
                        WFHeadrigConsignStep lConsign = mTool.getConsignManager().getActiveStep();
                        // Built only for a locked billon, and from all the remaining steps rather
                        // than just the active one.
                        if (mCurrentProgram.getCommandsQuantity() == 0 && lConsign != null)
                            computeAutoPilotProgramFromActiveStep(mTool.getConsignManager().getActiveRemainingSteps());
                    }

                }

            }
            
            base.update();
        }

        /// <summary>
        /// Collects positive cut sizes until the first rotation-only step. A 90 degree rotation
        /// switches to the fixed key and adds its cut size when earlier values exist; reaching the
        /// last step without a rotation also selects the fixed key. With the fixed key, the values
        /// are reversed. For example, cuts of 25 then 40 that end the queue give 40, 25, typed as
        /// RAZ, 4, 0, FIXE, 2, 5, PLUS.
        /// </summary>
        protected void computeAutoPilotProgramFromActiveStep(Queue<WFHeadrigConsignStep> pSteps)
        {
            if (pSteps == null || pSteps.Count == 0)
                return;

            WFAction lAction = WFAction.ACT_SYSTEM_DIVISION_KEY_FLOTTANT_PRESSED;
            List<float> lVals = new List<float>();

            WFHeadrigConsignStep[] lConsigns = pSteps.ToArray();

            bool lBreak = false;
            for (int i = 0; i < lConsigns.Length && !lBreak; i++)
            {
                WFHeadrigConsignStep lConsign = lConsigns[i];

                if (lConsign.isRotationOnly())
                {
                    lBreak = true;
                    if (lConsign.getRelativeAngle() == 90.0f)
                    {
                        lAction = WFAction.ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED;
						if (lConsign.getCutSize() > 0.0f && lVals.Count > 0)
							lVals.Add(lConsign.getCutSize());
                    }
                }
                else
                {
                    if (lConsign.getCutSize() > 0.0f)
                        lVals.Add(lConsign.getCutSize());

                    if (i == lConsigns.Length - 1)
                        lAction = WFAction.ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED;
                }
            }

            // When there is no positive cut size, nothing is typed, not even the RAZ key.
            if (lVals.Count == 0)
                return;

            if (lAction == WFAction.ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED)
            {
                lVals.Reverse();
            }

            // The RAZ key is sent once, before any digits.
            sendAndUpdateUI(WFAction.ACT_SYSTEM_DIVISION_KEY_RAZ_PRESSED);

            for (int i = 0; i < lVals.Count; i++)
            {
                // Each character of the value's string form is converted and sent as the matching
                // digit key.
                string lStr = lVals[i].ToString();
                for (int j = 0; j < lStr.Length; j++)
                {
                    WFAction lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_0_PRESSED;
                    int lInt = System.Convert.ToInt32(lStr.Substring(j, 1));

                    if (lInt == 0)
                        lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_0_PRESSED;
                    if (lInt == 1)
                        lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_1_PRESSED;
                    if (lInt == 2)
                        lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_2_PRESSED;
                    if (lInt == 3)
                        lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_3_PRESSED;
                    if (lInt == 4)
                        lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_4_PRESSED;
                    if (lInt == 5)
                        lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_5_PRESSED;
                    if (lInt == 6)
                        lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_6_PRESSED;
                    if (lInt == 7)
                        lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_7_PRESSED;
                    if (lInt == 8)
                        lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_8_PRESSED;
                    if (lInt == 9)
                        lAct = WFAction.ACT_SYSTEM_DIVISION_KEY_9_PRESSED;

                    sendAndUpdateUI(lAct);
                }

                // The first value is closed with the chosen floating or fixed key, and every later
                // value with the plus key.
                sendAndUpdateUI(lAction);
                lAction = WFAction.ACT_SYSTEM_DIVISION_KEY_PLUS_PRESSED;
            }
        }

        /// <summary>
        /// Goes straight to the base onValidatedEventImpl with value 0 and an internal sender, then
        /// refreshes the UI after each key.
        /// </summary>
        protected void sendAndUpdateUI(WFAction pAction)
        {
            base.onValidatedEventImpl(pAction, 0.0f, WFEventSender.INTERNAL);
            updateUI();
        }
    }
}
