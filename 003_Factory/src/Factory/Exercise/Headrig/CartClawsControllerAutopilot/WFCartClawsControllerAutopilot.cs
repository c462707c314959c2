/*
 * With autopilot enabled, each update chooses whether to send internal all-claws-down or
 * all-claws-up actions. The choice depends on the processed billon, the consign manager's active
 * step, the billon orientation error, and the cart and claw animation positions. The base update
 * then runs in every case.
 */
using UnityEngine;

namespace Factory.Exercise.Headrig.CartClawsControllerAutopilot
{
	public class WFCartClawsControllerAutopilot : CartClawsController.WFCartClawsController
	{
		public WFCartClawsControllerAutopilot( WFHeadrigTool pTool ) : base( pTool )
		{
		}

		public override void update()
		{
			if( isAutopilotEnabled() == true )
			{
				WFHeadrigBillon processedBillon = mTool.getProcessedBillon();
				// Without a valid billon on the cart, claws-up is sent whenever Claw1 is away from
				// its start.
				if( processedBillon != null && processedBillon.isValid() == true && processedBillon.isOnCart() == true )
				{
					if( mTool.getConsignManager().hasActiveStep() == true )
					{
						var step = mTool.getConsignManager().getActiveStep();
						if( step.isEvacuation() == true )
						{
							// For an evacuation step, the claws are released only once the cart is
							// back at its start.
							if( mTool.Cart.Animation.isAtStart() == true )
							{
								checkAndSendIfValid( Application.WFAction.ACT_CART_ALL_CLAWS_UP, 0.0f, Application.WFEventSender.INTERNAL );
							}
						}
						else
						{
							float rotationError = mTool.getBillonOrientationError();
							// With the orientation within tolerance and the billon touching the
							// caissons, claws at start are sent down. Claws at end are sent up
							// only if the billon is not locked.
							if( WFConstants.Is360DegOrientationErrorWithinTolerances( rotationError ) == true )
							{
								if( processedBillon.getState().CollideCartCaissons == true )
								{
									if( mTool.Claw1.Animation.isAtStart() == true )
									{
										checkAndSendIfValid( Application.WFAction.ACT_CART_ALL_CLAWS_DOWN, 0.0f, Application.WFEventSender.INTERNAL );
									}
									else if( mTool.Claw1.Animation.isAtEnd() == true && processedBillon.isLocked() == false )
									{
										checkAndSendIfValid( Application.WFAction.ACT_CART_ALL_CLAWS_UP, 0.0f, Application.WFEventSender.INTERNAL );
									}
								}
							}
							else
							{
								// While the billon is still misoriented, the claws are raised only
								// with both the caisson and the cart at their start.
								if( mTool.Claw1Caisson.Animation.isAtStart() == true && mTool.Cart.Animation.isAtStart() == true )
								{
									checkAndSendIfValid( Application.WFAction.ACT_CART_ALL_CLAWS_UP, 0.0f, Application.WFEventSender.INTERNAL );
								}
							}
						}
					}
					else
					{
						// With no active step, claws away from start are raised once the cart is
						// at its start.
						if( mTool.Claw1.Animation.isAtStart() == false && mTool.Cart.Animation.isAtStart() == true )
						{
							checkAndSendIfValid( Application.WFAction.ACT_CART_ALL_CLAWS_UP, 0.0f, Application.WFEventSender.INTERNAL );
						}
					}
				}
				else
				{
					if( mTool.Claw1.Animation.isAtStart() == false )
					{
						checkAndSendIfValid( Application.WFAction.ACT_CART_ALL_CLAWS_UP, 0.0f, Application.WFEventSender.INTERNAL );
					}
				}
			}

			base.update();
		}
	}
}
