/*
 * Division controller variant that, under autopilot, programs the division keypad by sending the
 * key presses an operator would make. Once the processed billon is locked, update presses the
 * conic button when the tool requires it. While the current program has no commands and a consign
 * step is active, it builds a program from the remaining consign steps.
 * computeAutoPilotProgramFromActiveStep collects cut sizes and picks the floating or fixed move
 * key. It then sends reset, each size's digits and a move or plus key through sendAndUpdateUI,
 * which routes every key through the validated-event path and refreshes the UI.
 */
using System.Collections.Generic;
using Factory.Application;
using Factory.Exercise.HeadrigG4.DivisionController;

namespace Factory.Exercise.HeadrigG4.CartCaissonControllerAutopilot
{
    public class WFDivisionControllerAutopilot : WFDivisionController
    {
        public WFDivisionControllerAutopilot(WFHeadrigG4Tool pTool, WFHeadrigG4DivisionProgram pProgram) :
            base(pTool, pProgram)
        {
        }

        public override void update()
        {
            if (isAutopilotEnabled())
            {
                WFHeadrigG4Billon lBillon = mTool.getProcessedBillon();
                if (lBillon != null && lBillon.isLocked())
                {
                    if (mTool.m_ConicBillonButtonRequired)
                        onValidatedEventImpl(WFAction.ACT_SYSTEM_DIVISION_CONIC_BUTTON, 0f, WFEventSender.INTERNAL);

                    WFHeadrigG4ConsignStep lStep = mTool.getConsignManager().getActiveStep();
                    // Generation only runs while the program is empty, so an existing program is
                    // not rebuilt every frame.
                    if (mCurrentProgram.getCommandsQuantity() == 0 && lStep != null)
                        computeAutoPilotProgramFromActiveStep(mTool.getConsignManager().getActiveRemainingSteps());
                }
            }

            base.update();
        }

        protected void computeAutoPilotProgramFromActiveStep(Queue<WFHeadrigG4ConsignStep> pSteps)
        {
            if (pSteps == null || pSteps.Count == 0)
                return;

            WFAction lMoveAction = WFAction.ACT_SYSTEM_DIVISION_KEY_FLOTTANT_PRESSED;

            List<float> lCutSizes = new List<float>();
            WFHeadrigG4ConsignStep[] lSteps = pSteps.ToArray();
            bool lEvacFound = false;
            int i = 0;

            if (lSteps.Length > 0)
            {
                WFHeadrigG4ConsignStep lFirst = lSteps[0];
                // A leading rotation-only step is skipped, but only when the orientation error is
                // within tolerance; otherwise no program is generated.
                if (lFirst.isRotationOnly())
                {
                    if (!WFConstants.Is360DegOrientationErrorWithinTolerances(mTool.getBillonOrientationError()))
                        return; // Don't generate chopstick if we could need a few radial turns

                    i = 1;
                }
            }

            // Scanning stops after the first evacuation or rotation-only step reached past index
            // 0; that step itself is still processed.
            for (; i < lSteps.Length && !lEvacFound; i++)
            {
                WFHeadrigG4ConsignStep lStep = lSteps[i];
                if (lStep.isRotationOnly())
                {
                    if (i > 0)
                        lEvacFound = true;

                    // A 90 degree turn switches to the fixed key and adds its own cut size only
                    // when sizes were already collected.
                    if (lStep.getRelativeAngle() == 90f)
                    {
                        lMoveAction = WFAction.ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED;
                        if (!lStep.isDosse() && lStep.getCutSize() > 0f && lCutSizes.Count > 0)
                            lCutSizes.Add(lStep.getCutSize());
                    }
                }
                else
                {
                    if (!lStep.isDosse() && lStep.getCutSize() > 0f)
                    {
                        // An evacuation step's size is added only when the second step is a dosse.
                        if (!lStep.isEvacuation() || (lSteps.Length > 1 && lSteps[1].isDosse()))
                            lCutSizes.Add(lStep.getCutSize());
                    }
                    if (lStep.isEvacuation())
                    {
                        lMoveAction = WFAction.ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED;
                        if (i > 0)
                            lEvacFound = true;
                    }
                }
            }

            // With no sizes to enter, only the move key is pressed.
            if (lCutSizes.Count == 0)
            {
                sendAndUpdateUI(lMoveAction);
                return;
            }

            // Fixed mode enters the sizes in reverse order.
            if (lMoveAction == WFAction.ACT_SYSTEM_DIVISION_KEY_FIXE_PRESSED)
                lCutSizes.Reverse();

            sendAndUpdateUI(WFAction.ACT_SYSTEM_DIVISION_KEY_RAZ_PRESSED);

            // Example: sizes 27 and 40 in floating mode send reset, 2, 7, floating, 4, 0, plus; in
            // fixed mode they become 40 then 27 and the fixed key replaces floating.
            for (i = 0; i < lCutSizes.Count; i++)
            {
                // Each character of the size's string form is converted to a digit and pressed as
                // its key.
                string lNum = lCutSizes[i].ToString();

                for (int j = 0; j < lNum.Length; j++)
                {
                    WFAction digit = WFAction.ACT_SYSTEM_DIVISION_KEY_0_PRESSED;

                    int lDigit = System.Convert.ToInt32(lNum.Substring(j, 1));
                    if (lDigit == 0)
                        digit = WFAction.ACT_SYSTEM_DIVISION_KEY_0_PRESSED;
                    else if (lDigit == 1)
                        digit = WFAction.ACT_SYSTEM_DIVISION_KEY_1_PRESSED;
                    else if (lDigit == 2)
                        digit = WFAction.ACT_SYSTEM_DIVISION_KEY_2_PRESSED;
                    else if (lDigit == 3)
                        digit = WFAction.ACT_SYSTEM_DIVISION_KEY_3_PRESSED;
                    else if (lDigit == 4)
                        digit = WFAction.ACT_SYSTEM_DIVISION_KEY_4_PRESSED;
                    else if (lDigit == 5)
                        digit = WFAction.ACT_SYSTEM_DIVISION_KEY_5_PRESSED;
                    else if (lDigit == 6)
                        digit = WFAction.ACT_SYSTEM_DIVISION_KEY_6_PRESSED;
                    else if (lDigit == 7)
                        digit = WFAction.ACT_SYSTEM_DIVISION_KEY_7_PRESSED;
                    else if (lDigit == 8)
                        digit = WFAction.ACT_SYSTEM_DIVISION_KEY_8_PRESSED;
                    else if (lDigit == 9)
                        digit = WFAction.ACT_SYSTEM_DIVISION_KEY_9_PRESSED;

                    sendAndUpdateUI(digit);
                }

                sendAndUpdateUI(lMoveAction);
                // Only the first size ends with the move key; every later size ends with plus.
                lMoveAction = WFAction.ACT_SYSTEM_DIVISION_KEY_PLUS_PRESSED;
            }
        }

        protected void sendAndUpdateUI(WFAction pAction)
        {
            onValidatedEventImpl(pAction, 0f, WFEventSender.INTERNAL);

            // The UI is refreshed after every key so it follows each press.
            updateUI();
        }
    }
}
