using System;
using System.Collections.Generic;

using Factory.Application;

namespace Factory.Exercise.HeadrigG4.CartMoveControllerAutopilot
{
	using CartMoveController;

    /// <summary>
    /// Drives the cart forward past the blade and back, and parks it at the provisioning or retake
    /// position when no cut is due.
    /// </summary>
    public class WFCartMoveControllerAutopilot : WFCartMoveController
	{
		/// <summary>
		/// Direction latch. It is set once the log is after the blade and cleared once it is before
		/// the blade, so the cart keeps moving one way between those points.
		/// </summary>
		protected bool mToggleMove;

		public WFCartMoveControllerAutopilot(WFHeadrigG4Tool pTool)
		: base(pTool)
		{
			mToggleMove = false;
		}

		public override void update()
		{
			if (this.isAutopilotEnabled())
			{
				float speed = 0;

				WFHeadrigG4Billon billon = mTool.getProcessedBillon();
				if (billon != null && billon.isValid() && billon.isOnCart())
				{
					Boolean stopCart = false;
					if (billon.isLocked())
					{
						WFHeadrigG4ConsignStep step = mTool.getConsignManager().getActiveStep();
						// With caissons at +-180deg, the active Step can be the evacuation
						//  In this case, the consign is to only rotate billon. 
						//  We have to take the following step in this case to evaluate the position autopilot
						if (step != null
							&& step.isRotationOnly()
							&& WFConstants.Is360DegOrientationErrorWithinTolerances(mTool.getBillonOrientationError()))
						{
							// The enumerator skips one element when one exists. So with two or
							// more remaining steps, the second remaining step is used in place of
							// the active rotation-only step. With fewer remaining steps, step is
							// null and then takes the else branch.
							Queue<WFHeadrigG4ConsignStep>.Enumerator remainingStepsEnumerator = mTool.getConsignManager().getActiveRemainingSteps().GetEnumerator();
							step = null;
							if (remainingStepsEnumerator.MoveNext() && remainingStepsEnumerator.MoveNext())
							{
								step = remainingStepsEnumerator.Current;
							}
						}

						if (step != null && !step.isRotationOnly() && !step.isEvacuation())
						{
							// We can't move cart if caissons are not all caught not to lose provisionning position (1.4 only)

							if (mTool.mCartCaissonController.isAutoMoveDone())
							{
								bool afterBladeWithOrientationError = this.mTool.CartElement.isAutopilotAfterBladePosition(mTool.getStation().getLayout());
								bool beforeBladeWithOrientationError = this.mTool.CartElement.isAutopilotBeforeBladePosition(mTool.getStation().getLayout());

								// The "WithOrientationError" positions use full speed. Positions
								// reached only through the log's own blade test use the slower
								// cutting speed, 0.35 in place of 0.6.
								if (afterBladeWithOrientationError || billon.isAfterBlade())
								{
									if (!mToggleMove)
									{
										mToggleMove = true;
									}
								}
								if (beforeBladeWithOrientationError || billon.isBeforeBlade())
								{
									if (mToggleMove)
									{
										mToggleMove = false;
									}
								}

								if (mToggleMove)
								{
									speed = (afterBladeWithOrientationError ? -C_CART_AUTOPILOT_SPEED : -C_CART_AUTOPILOT_SPEED_CUTTING);
								}
								else
								{
									speed = (beforeBladeWithOrientationError ? C_CART_AUTOPILOT_SPEED : C_CART_AUTOPILOT_SPEED_CUTTING);
								}
							}
						}
						else
						{
							// A rotation-only or evacuation step, or no step: back off and lock at
							// the provisioning position.
							speed = -C_CART_AUTOPILOT_SPEED;
							stopCart = true;
						}
					}

					if (stopCart)
					{
						// All workers are done for provisionning, but there's a consign to stack (evacuation or migration before retake). We must wait before moving
						float provisionningPos = mTool.CartElement.getAutopilotProvisioningPos(billon.getLengthMM());
						// The lock speed is the autopilot speed scaled into animation units. It is
						// 0.6 divided by (default animation speed / maximum cart speed), both in
						// cm/s.
						mTool.CartElement.lockAutopilotPosition(provisionningPos, (C_CART_AUTOPILOT_SPEED / (mTool.CartElement.getDefaultAnimationSpeedCM_S() / (float)WFConstants.GetMaxCartSpeed(WFConstants.SpeedUnit.CM_S))));
					}
					else
					{
						mTool.CartElement.unlockAutopilotPosition();
					}
				}
				else if (billon == null || !billon.isCutting()) // To avoid moving cart while cutting a billon
				{
					// With no log on the cart, the cart goes back toward the start and locks at
					// the retake position when scraps are waiting. Otherwise it locks at the log's
					// provisioning position.
					speed = -C_CART_AUTOPILOT_SPEED;

					if (mTool.RetakeCircuitWaitingScraps())
					{
						float retakePos = mTool.CartElement.getAutopilotRetakeCircuitPos(billon.getLengthMM());
						mTool.CartElement.lockAutopilotPosition(retakePos, (C_CART_AUTOPILOT_SPEED / (mTool.CartElement.getDefaultAnimationSpeedCM_S() / (float)WFConstants.GetMaxCartSpeed(WFConstants.SpeedUnit.CM_S))));
					}
					else if (billon != null && billon.isValid())
					{
						float provisionningPos = mTool.CartElement.getAutopilotProvisioningPos(billon.getLengthMM());
						mTool.CartElement.lockAutopilotPosition(provisionningPos, (C_CART_AUTOPILOT_SPEED / (mTool.CartElement.getDefaultAnimationSpeedCM_S() / (float)WFConstants.GetMaxCartSpeed(WFConstants.SpeedUnit.CM_S))));
					}
				}

				// Sent on every autopilot update, even at speed 0, so an earlier speed command
				// never keeps the cart running.
				moveCart(speed);
			}

			base.update();
		}

		/// <summary>
		/// Function performing the move of the cart in the direction specified by "pCommand"
		/// </summary>
		/// <param name="pCommand">
		/// Speed speed to move the cart as a percentage value positive value is forward and negative is backward.
		/// </param>
		protected void moveCart(float pCommand)
		{
			float newSpeed = 0.0f;
			// A forward command at the end stop or a backward command at the start stop is changed
			// to 0. A zero command always sends 0.
			if ((!mTool.CartElement.isAtEndPosition() && pCommand > 0.0f) ||
					(!mTool.CartElement.isAtStartPosition() && pCommand < 0.0f))
			{
				newSpeed = pCommand;
			}

            this.checkAndSendIfValid(WFAction.ACT_CART_CHANGE_SPEED, newSpeed, WFEventSender.INTERNAL, false);
		}

		#region Some Constant Values

		protected static readonly float C_CART_AUTOPILOT_SPEED	= 0.6f;
		protected static readonly float C_CART_AUTOPILOT_SPEED_CUTTING = 0.35f;

		#endregion
    }
}
