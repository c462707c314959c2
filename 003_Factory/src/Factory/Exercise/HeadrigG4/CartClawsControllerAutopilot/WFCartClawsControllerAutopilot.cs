using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartClawsControllerAutopilot
{
	using CartClawsController;

    /// <summary>
    /// Controller assignable to the "Cart Clamps" part of the HeadrigG4 tool used to control cart clamps and autopilot when gabarit1.
    /// </summary>
    public class WFCartClawsControllerAutopilot : WFCartClawsController
	{
        public WFCartClawsControllerAutopilot (WFHeadrigG4Tool pTool)
		:base(pTool)
        {
        }

        /// <summary>
        /// Clamps or releases all cart claws according to the active step and the log's
        /// orientation. Claw 1 stands for the whole set.
        /// </summary>
        public override void update()
		{
            // Autopilot position 
			if (this.isAutopilotEnabled())
			{
				WFHeadrigG4Billon billon = mTool.getProcessedBillon();
				if (billon != null && billon.isValid() && billon.isOnCart())
				{
					//Do stuff with Billon to caisson control
					if (mTool.getConsignManager().hasActiveStep())
					{
						// Evacuation: the claws are raised so the log can be turned, but only
						// where the cart allows rotation.
						if (mTool.getConsignManager().getActiveStep().isEvacuation())
						{
							// Rotate billon when caisson are at starte position only if it's allowed
							if (mTool.CartElement.isAutopilotBillonRotationAllowed())
							{
								this.checkAndSendIfValid(WFAction.ACT_CART_ALL_CLAWS_UP, 0, WFEventSender.INTERNAL, false);
							}
						}
						else if (WFConstants.Is360DegOrientationErrorWithinTolerances(mTool.getBillonOrientationError()))
						{
							// Oriented and touching the caissons: claws at start are lowered to
							// clamp. Claws at end are raised only while the log is not locked.
							if (billon.getState().CollideCartCaissons)
							{
								if (mTool.CartElement.BorneElementSet.ClawElement1.Claw.Animation.isAtStartPosition())
								{
									this.checkAndSendIfValid(WFAction.ACT_CART_ALL_CLAWS_DOWN, 0, WFEventSender.INTERNAL, false);
								}
								else if (mTool.CartElement.BorneElementSet.ClawElement1.Claw.Animation.isAtEndPosition() && !billon.isLocked())
								{
									this.checkAndSendIfValid(WFAction.ACT_CART_ALL_CLAWS_UP, 0, WFEventSender.INTERNAL, false);
								}
							}
						}
						else if (mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtStartPosition() && mTool.CartElement.isAutopilotBillonRotationAllowed())
						{
							// Don't let claws down. Caisson are at start position in this case,
							//		but can be set to end position by the operator just after (if the autopilot was disabled).
							//		When caissons come back to start position, the claws won't go up until the caissons are not at end position.
							//		Autopilot is not able to fix the billon clamping.

                            // Rotate billon when caisson are at starte position only if it's allowed
							this.checkAndSendIfValid(WFAction.ACT_CART_ALL_CLAWS_UP, 0, WFEventSender.INTERNAL, false);
						}
					}
					// No active consign. Don't let the claws down. There's a risk for the billon to roll
					else if(mTool.CartElement.isAutopilotBillonRotationAllowed() && !mTool.CartElement.BorneElementSet.ClawElement1.Claw.Animation.isAtStartPosition())
					{
						//If no step is stacked up, claws must not be down to avoid locking the unprovisionned billon. So a provisionned billon could roll while moving/rotating
						this.checkAndSendIfValid(WFAction.ACT_CART_ALL_CLAWS_UP, 0, WFEventSender.INTERNAL, false);
					}
				}
				// No billon on cart detected, claws must not be down to avoid locking the unprovisionned billon. So a new provisioned billon could roll while moving/rotating
				else if (!mTool.CartElement.BorneElementSet.ClawElement1.Claw.Animation.isAtStartPosition())
				{
					this.checkAndSendIfValid(WFAction.ACT_CART_ALL_CLAWS_UP, 0, WFEventSender.INTERNAL, false);
				}
            }

            base.update();
        }
    }
}
