/*
 * With autopilot enabled, computes a cart speed each update and always sends it through moveCart,
 * zero included. A locked billon with a cutting step, once the caisson auto-move is done, makes
 * the cart cycle back and forth between layout-dependent positions. A locked billon with no step,
 * a rotation-only step or an evacuation step sends the cart backward at full speed, and so does
 * the absence of a valid billon on the cart. A billon on the cart but unlocked stops the cart.
 */
using UnityEngine;

namespace Factory.Exercise.Headrig.CartMoveControllerAutopilot
{
	public class WFCartMoveControllerAutopilot : CartMoveController.WFCartMoveController
	{
		protected static readonly float C_CART_AUTOPILOT_SPEED = 0.6f;
		protected static readonly float C_CART_AUTOPILOT_SPEED_CUTTING = 0.35f;
		protected static readonly float C_CART_AUTOPILOT_END_POS_LAYOUT_1 = 0.42f;
		protected static readonly float C_CART_AUTOPILOT_END_POS_LAYOUT_2 = 0.77f;
		protected static readonly float C_CART_AUTOPILOT_START_POS_LAYOUT_1 = 0.07f;
		protected static readonly float C_CART_AUTOPILOT_START_POS_LAYOUT_2 = 0.4f;

		/// <summary>
		/// True on the backward leg. It is set once the position passes the forward point and
		/// cleared below the backward point, giving hysteresis between the two.
		/// </summary>
		protected bool mToggleMove;

		public WFCartMoveControllerAutopilot( WFHeadrigTool pTool ) : base( pTool )
		{
			mToggleMove = false;
		}

		public override void update()
		{
			if( isAutopilotEnabled() == true )
			{
				float commandValue = 0.0f;

				WFHeadrigBillon processedBillon = mTool.getProcessedBillon();
				if( processedBillon != null && processedBillon.isValid() == true && processedBillon.isOnCart() == true )
				{
					if( processedBillon.isLocked() == true )
					{
						WFHeadrigConsignStep step = mTool.getConsignManager().getActiveStep();
						if( step != null &&
							step.isRotationOnly() == false &&
							step.isEvacuation() == false )
						{
							// Until the caisson auto-move reports done, commandValue stays 0 and
							// the cart is stopped.
							if( mTool.mCartCaissonController.isAutoMoveDone() == true )
							{
								float forwardPos = ( mTool.getStation().getLayout() == Application.WFSimulatorStation.WFLayout.LAYOUT1 ? C_CART_AUTOPILOT_END_POS_LAYOUT_1 : C_CART_AUTOPILOT_END_POS_LAYOUT_2 );
								float backwardPos = ( mTool.getStation().getLayout() == Application.WFSimulatorStation.WFLayout.LAYOUT1 ? C_CART_AUTOPILOT_START_POS_LAYOUT_1 : C_CART_AUTOPILOT_START_POS_LAYOUT_2 );

								if( mTool.Cart.Animation.getPosition() > forwardPos && mToggleMove == false )
								{
									mToggleMove = true;
								}

								if( mTool.Cart.Animation.getPosition() < backwardPos && mToggleMove == true )
								{
									mToggleMove = false;
								}

								if( mToggleMove == true )
								{
									// Layout 1 trace: from 0.05 the cart moves at +0.6, then at
									// +0.35 past 0.07. Past 0.42 the flag flips and the cart moves
									// at −0.6 while above 0.42, then at −0.35 down to 0.07. Below
									// 0.07 the flag clears and the cycle restarts at +0.6.
									commandValue = ( mTool.Cart.Animation.getPosition() < forwardPos ? -C_CART_AUTOPILOT_SPEED_CUTTING : -C_CART_AUTOPILOT_SPEED );
								}
								else
								{
									commandValue = ( mTool.Cart.Animation.getPosition() > backwardPos ? C_CART_AUTOPILOT_SPEED_CUTTING : C_CART_AUTOPILOT_SPEED );
								}
							}
						}
						else
						{
							commandValue = -C_CART_AUTOPILOT_SPEED;
						}
					}
				}
				else
				{
					commandValue = -C_CART_AUTOPILOT_SPEED;
				}

				moveCart( commandValue );
			}

			base.update();
		}

		/// <summary>
		/// Zeroes the command when the cart is already at its end with a positive command, or at
		/// its start with a negative one. The resulting speed is sent on every call.
		/// </summary>
		protected void moveCart( float pCommand )
		{
			var speed = 0.0f;

			if( ( mTool.Cart.Animation.isAtEnd() == false && pCommand > 0 ) ||
				( mTool.Cart.Animation.isAtStart() == false && pCommand < 0 ) )
			{
				speed = pCommand;
			}

			checkAndSendIfValid( Application.WFAction.ACT_CART_CHANGE_SPEED, speed, Application.WFEventSender.INTERNAL );
		}
	}
}
