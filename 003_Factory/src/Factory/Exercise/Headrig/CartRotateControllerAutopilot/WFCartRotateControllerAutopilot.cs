/*
 * With autopilot enabled, rotates a billon that is on the cart and unlocked until its orientation
 * error is within the 360-degree tolerance. It raises the rotate mechanism and moves the rotate
 * claws up or down from the collision state. Once the billon is locked or off the cart, it lowers
 * the mechanism and claws and sends a zero rotation.
 */
using UnityEngine;


namespace Factory.Exercise.Headrig.CartRotateControllerAutopilot
{
	public class WFCartRotateControllerAutopilot : CartRotateController.WFCartRotateController
	{
		/// <summary>
		/// Claw1Caisson position beyond which the rotate claws may be raised.
		/// </summary>
		protected readonly float C_CAISSON_POS_BEFORE_USING_ROTATE_CLAWS = 0.15f;
		/// <summary>
		/// Compared with getRotatingTime(). Past it, the rotate claws are raised even with the
		/// caisson below 0.15.
		/// </summary>
		protected readonly long C_BILLON_ROTATING_TIME_BEFORE_HELPING_ROTATION = 2000;
		protected readonly float C_BILLON_ROTATING_STRENGH = 1.0f;

		public WFCartRotateControllerAutopilot( WFHeadrigTool pTool ) : base( pTool )
		{
		}

		public override void update()
		{
			if( isAutopilotEnabled() == true )
			{
				WFHeadrigBillon processedBillon = mTool.getProcessedBillon();
				if( processedBillon != null )
				{
					if( processedBillon.isValid() == true )
					{
						if( processedBillon.isOnCart() == true && processedBillon.isLocked() == false )
						{
							float billonOrientationError = mTool.getBillonOrientationError();
							if( WFConstants.Is360DegOrientationErrorWithinTolerances( billonOrientationError ) == false )
							{
								// The claws and rotation commands below are sent only when the
								// meca-up action passes validation.
								if( checkAndSendIfValid( Application.WFAction.ACT_CART_TRUNK_MECA_ROTATE_UP, 0.0f, Application.WFEventSender.INTERNAL ) == true )
								{
									// When the billon touches both the rotate claws and the
									// caissons, the rotate claws go down. When it is clear of them
									// and RotateLock1 is at its start, they go up after the
									// caisson or time threshold.
									if( processedBillon.getState().CollideCartRotateClaws == true && processedBillon.getState().CollideCartCaissons == true )
									{
										checkAndSendIfValid( Application.WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_DOWN, 0.0f, Application.WFEventSender.INTERNAL );
									}
									else if( processedBillon.getState().CollideCartRotateClaws == false && mTool.RotateLock1.Animation.isAtStart() == true )
									{
										if( mTool.Claw1Caisson.Animation.getPosition() > C_CAISSON_POS_BEFORE_USING_ROTATE_CLAWS || processedBillon.getRotatingTime() > C_BILLON_ROTATING_TIME_BEFORE_HELPING_ROTATION )
										{
											checkAndSendIfValid( Application.WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_UP, 0.0f, Application.WFEventSender.INTERNAL );
										}
									}

									float rotatingStrengh = C_BILLON_ROTATING_STRENGH;
									// An error of 180 or less rotates with −1 and a larger error
									// with +1. For example, 90 gives −1 and 270 gives +1.
									if( billonOrientationError <= 180 )
									{
										rotatingStrengh = -rotatingStrengh;
									}

									checkAndSendIfValid( Application.WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW, rotatingStrengh, Application.WFEventSender.INTERNAL );
								}
							}
							else
							{
								// Within tolerance, only the rotation is stopped; the mechanism is
								// lowered later, once the billon is locked or leaves the cart.
								checkAndSendIfValid( Application.WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW, 0.0f, Application.WFEventSender.INTERNAL );
							}
						}
						else
						{
							if( mTool.isRotateMecaDown() == false )
							{
								checkAndSendIfValid( Application.WFAction.ACT_CART_TRUNK_MECA_ROTATE_DOWN, 0.0f, Application.WFEventSender.INTERNAL );
							}

							checkAndSendIfValid( Application.WFAction.ACT_CART_TRUNK_CLAWS_ROTATE_DOWN, 0.0f, Application.WFEventSender.INTERNAL );
							checkAndSendIfValid( Application.WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW, 0.0f, Application.WFEventSender.INTERNAL );
						}
					}
				}
			}

			base.update();
		}
	}
}
