/*
 * Drives billon orientation automatically for the canter exercise. Rotation inputs arriving
 * through autopilotOnEvent are dropped, and other actions are forwarded with the last argument set
 * to true. On each update, after the base logic runs, every processing billon that should be
 * oriented gets a clockwise rotation command whose signed value opposes its current rotation, sent
 * as INTERNAL with false.
 */
using Factory.Application;
using Factory.Exercise.Canter.Element;
using Quarevo.Logger;
using UnityEngine;

namespace Factory.Exercise.Canter.CanterControllerAutopilot
{
    /// <summary>
    /// Autopilot interface for the canter exercise.
    /// </summary>
    public class WFCanterControllerAutopilot : CanterController.WFCanterController
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pTool">Reference on the exercise itself.</param>
        /// <param name="pData">Configuration object.</param>
        public WFCanterControllerAutopilot(WFCanterTool pTool, WFSimulatorStationCanterElement pData) : base(pTool, pData)
        {
            // Autopilot is switched on at construction, and update only steers billons while
            // isAutopilotEnabled reports true.
            enableAutopilot(true);
        }

        // Inherited from WFCanterController
        public override void autopilotOnEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
            // External rotation inputs are ignored, so only the values computed in update drive
            // the jaws.
            if ((pAction == WFAction.ACT_ANALOG_BILLON_ROTATE_CW) || (pAction == WFAction.ACT_ANALOG_BILLON_ROTATE_CCW))
            {
                return;
            }

            checkAndSendIfValid(pAction, pValue, pSender, true);
        }

        /// <summary>
        /// Called automatically by the component the script is attached to each frame.
        /// </summary>
        public override void update()
        {
            base.update();

            if (isAutopilotEnabled())
            {
                foreach (WFCanterProcessedBillon lBillon in mProcessingBillons)
                {
                    if (lBillon.shouldBeOriented())
                    {
                        float lRotation = lBillon.getRotation();

                        // Example: a rotation of 5 beyond the tolerance sends -1, and -5 sends 1.
                        // Inside the tolerance, a value of 0 is sent instead.
                        if (Mathf.Abs(lRotation) > WFConstants.C_GLOBAL_ROTATION_TOLERANCE)
                        {
                            // When the jaws can't be used for this billon, nothing is sent for it
                            // this frame.
                            if (couldUseRotateJaws(lBillon.getBillon()))
                            {
                                if (lRotation > 0)
                                {
                                    // The single CW action carries the direction in its sign, so
                                    // no CCW action is needed.
                                    checkAndSendIfValid(WFAction.ACT_ANALOG_BILLON_ROTATE_CW, -1, WFEventSender.INTERNAL, false);
                                }
                                else
                                {
                                    checkAndSendIfValid(WFAction.ACT_ANALOG_BILLON_ROTATE_CW, 1, WFEventSender.INTERNAL, false);
                                }
                            }
                        }
                        else
                        {
                            checkAndSendIfValid(WFAction.ACT_ANALOG_BILLON_ROTATE_CW, 0, WFEventSender.INTERNAL, false);
                        }
                    }
                }
            }
        }
    }
}
