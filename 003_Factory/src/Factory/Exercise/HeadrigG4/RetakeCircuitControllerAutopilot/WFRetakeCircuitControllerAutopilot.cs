/*
 * Adds automatic control of the retake circuit arm on top of the base retake controller. While
 * autopilot is enabled, each update picks at most one internal retake action from the billon and
 * scrap state. With no billon on the cart, waiting scraps are brought in by switching retake on
 * and then sending the arm right. With a billon on the cart, scraps that need retaking get retake
 * on and then left; in every other case retake is switched off. The base update runs afterwards in
 * every case.
 */
using Factory.Application;
using Quarevo.Animations;

namespace Factory.Exercise.HeadrigG4.RetakeCircuitControllerAutopilot
{
    public class WFRetakeCircuitControllerAutopilot : Factory.Exercise.HeadrigG4.RetakeCircuitController.WFRetakeCircuitController
    {
        public WFRetakeCircuitControllerAutopilot(WFHeadrigG4Tool pTool, RetakeCircuit retakeCircuit, MbAnimatedObject armAnimation)
            : base(pTool, retakeCircuit, armAnimation)
        {
        }

        #region update

        public override void update()
        {
            // Managing automatic operations
            if (isAutopilotEnabled() == true)
            {
                // The || chain stops at the first missing part, so getGameObject and isOnCart are
                // called only when a billon is present.
                if (mTool.getProcessedBillon() == null ||
                    mTool.getProcessedBillon().getGameObject() == null ||
                    mTool.getProcessedBillon().isOnCart() == false)
                {
                    // Provisioning starts only when scraps are waiting, the tool allows it and no
                    // scraps are detected yet.
                    if (m_RetakeCircuit.WaitingScraps &&
                        mTool.isCartRetakeCircuitProvisioningAllowed() &&
                        !m_RetakeCircuit.DetectedScraps)
                    {
                        if (m_RetakeCircuit.armState == RetakeCircuit.ArmState.Down)
                        {
                            //activate the arm before anything to optimize
                            if (!m_RetakeCircuit.DetectedScraps)
                            {
                                checkAndSendIfValid(WFAction.ACT_RETAKE_ON, 0f, WFEventSender.INTERNAL, false);
                            }
                        }
                        else if (m_RetakeCircuit.armAnimation.Animation.isAtEnd() && !m_RetakeCircuit.TransitingScraps)
                        {
                            //retake billon destroyed when we don't cut
                            checkAndSendIfValid(WFAction.ACT_RETAKE_RIGHT, 0f, WFEventSender.INTERNAL, false);
                        }
                    }
                }
                else if (m_RetakeCircuit.DetectedScrapNeedRetake() == true)
                {
                    if (m_RetakeCircuit.armState == RetakeCircuit.ArmState.Down)
                    {
                        checkAndSendIfValid(WFAction.ACT_RETAKE_ON, 0f, WFEventSender.INTERNAL, false);
                    }
                    else if (m_RetakeCircuit.TransitingScraps && m_RetakeCircuit.armAnimation.Animation.isAtEnd())
                    {
                        checkAndSendIfValid(WFAction.ACT_RETAKE_LEFT, 0f, WFEventSender.INTERNAL, false);
                    }
                }
                else
                {
                    // Retake off is sent on every frame in which neither case above applies.
                    checkAndSendIfValid(WFAction.ACT_RETAKE_OFF, 0f, WFEventSender.INTERNAL, false);
                }
            }

            // Runs whether or not autopilot is on, after any action sent above.
            base.update();
        }

        #endregion
    }
}
