/*
 * While autopilot is enabled, this turns an unlocked billon on the cart until its orientation
 * error is within tolerance. It raises the rotating mechanism, sets the rotate claws up or down
 * from the billon's contact state, and drives the analog rotation with a sign chosen from the
 * error. Within tolerance the rotation is set to zero. When the billon is off the cart or locked,
 * the mechanism and claws are lowered and the rotation stopped.
 */
using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartRotateControllerAutopilot
{
	using CartRotateController;

    public class WFCartRotateControllerAutopilot : WFCartRotateController
	{
		public WFCartRotateControllerAutopilot(WFHeadrigG4Tool pTool)
		: base(pTool)
		{
		}

		public override void update()
		{
			if (isAutopilotEnabled())
			{
				WFHeadrigG4Billon billon = mTool.getProcessedBillon();
				if (billon != null && billon.isValid())
				{
					if (billon.isOnCart() && !billon.isLocked())
					{
						float error = mTool.getBillonOrientationError();
						if (!WFConstants.Is360DegOrientationErrorWithinTolerances(error))
						{
							// Claws and rotation are only commanded once the raise command is
							// accepted, so a refused raise leaves the billon untouched this
							// update.
							if (this.checkAndSendIfValid(WFAction.ACT_CART_TRUNK_MECA_ROTATE_UP, 0, WFEventSender.INTERNAL, false))
							{
								if (billon.getState().CollideCartRotateClaws && billon.getState().CollideCartCaissons)
								{
									this.checkAndSendIfValid(WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_DOWN, 0, WFEventSender.INTERNAL, false);
								}
								else if (!billon.getState().CollideCartRotateClaws && mTool.RotateLock1.Animation.isAtStartPosition())
								{
									// Small protection to prevent ACT_CART_TRUNK_CLAWS_ROTATE_UP to trigger the rotation of claws0 if caissons are at start position and billon not cutting.
									if (mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.getPosition() > C_CAISSON_POS_BEFORE_USING_ROTATE_CLAWS
										|| billon.getRotatingTime() > C_BILLON_ROTATING_TIME_BEFORE_HELPING_ROTATION)
									{
										// Raising the claws needs the caisson to be past
										// C_CAISSON_POS_BEFORE_USING_ROTATE_CLAWS or the billon to
										// have been rotating longer than
										// C_BILLON_ROTATING_TIME_BEFORE_HELPING_ROTATION.
										this.checkAndSendIfValid(WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_UP, 0, WFEventSender.INTERNAL, false);
									}
								}

								float orientationStrengh = C_BILLON_ROTATING_STRENGH;
								// The sign picks the turning direction: an error of 90 gives -1.0,
								// and an error of 270 gives +1.0.
								if (error <= 180.0f)
								{
									orientationStrengh = -orientationStrengh;
								}
								this.checkAndSendIfValid(WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW, orientationStrengh, WFEventSender.INTERNAL, false);
							}
						}
						else
						{
							this.checkAndSendIfValid(WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW, 0, WFEventSender.INTERNAL, false);
						}
					}
					else
					{
                        // Prevent going down when it is needed (sometimes, the HMI starts this command when it's not needed at all)
                        if (!mTool.isRotateMecaDown())
                        {
                            // The claws-down and zero-rotation commands are sent on every update
                            // in this state, whether or not the mechanism was already down.
                            this.checkAndSendIfValid(WFAction.ACT_CART_TRUNK_MECA_ROTATE_DOWN, 0, WFEventSender.INTERNAL, false);
                        }
						this.checkAndSendIfValid(WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_DOWN, 0, WFEventSender.INTERNAL, false);
						this.checkAndSendIfValid(WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW, 0, WFEventSender.INTERNAL, false);
					}
				}
			}

			base.update();
		}

		#region Some Constant Values

		protected readonly float C_CAISSON_POS_BEFORE_USING_ROTATE_CLAWS	= 0.15f;
		protected readonly long C_BILLON_ROTATING_TIME_BEFORE_HELPING_ROTATION	= 2000;
		protected readonly float C_BILLON_ROTATING_STRENGH				= 1.0f;

		#endregion
	}
}
