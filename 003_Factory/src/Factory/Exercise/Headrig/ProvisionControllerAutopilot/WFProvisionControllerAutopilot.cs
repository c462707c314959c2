/*
 * With autopilot enabled, runs a timer-driven sequence while the billon is on the provision
 * conveyor. After 3000 the butee opens, after 4500 the butee ejector opens, and after 7500 both
 * close, the timer restarts and the conveyor is switched on. When the billon reaches the cart,
 * both stops are closed and the conveyor is switched off. The timer is reset on each update while
 * a valid billon is off the conveyor, so the wait counts from its arrival.
 */
using UnityEngine;


namespace Factory.Exercise.Headrig.ProvisionControllerAutopilot
{
	public class WFProvisionControllerAutopilot : Headrig.ProvisionController.WFProvisionController
	{
		/// <summary>
		/// Values are in MbUtilities execution-time units: 3000, then 3000 + 1500 = 4500 for the
		/// ejector, then 4500 + 3000 = 7500 for the closing.
		/// </summary>
		protected static readonly long C_TIME_TO_WAIT_BEFORE_OPENING_BUTEE = 3000;
		protected static readonly long C_TIME_TO_WAIT_BEFORE_OPENING_BUTEE_EJ = C_TIME_TO_WAIT_BEFORE_OPENING_BUTEE + 1500;
		protected static readonly long C_SECURITY_TIME = C_TIME_TO_WAIT_BEFORE_OPENING_BUTEE_EJ + 3000;
		protected long mOnProvisionConveyorTime;

		public WFProvisionControllerAutopilot( WFHeadrigTool pTool ) : base( pTool )
		{
			// The timer starts at construction.
			mOnProvisionConveyorTime = MbUtilities.GetExecutionTime();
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
						if( processedBillon.isOnProvisionConveyor() == true )
						{
							if( MbUtilities.GetExecutionTimeSince( mOnProvisionConveyorTime ) > C_TIME_TO_WAIT_BEFORE_OPENING_BUTEE )
							{
								if( mTool.Butee.Animation.isAtStart() == true )
								{
									// A refused opening sets the elapsed time to exactly 3000, so
									// the next update retries. The ejector's extra 1500 wait then
									// counts from this refusal.
									if( checkAndSendIfValid( Application.WFAction.ACT_BUTEE_OPEN, 0.0f, Application.WFEventSender.INTERNAL ) == false )
									{
										// on a détecté le billon, mais pour une raison x, les butées ne sont pas ouvertes. En dépit de ça, on les force pour faciliter l'utilisation. Elle vont le rester pendant un laps de temps suffisant pour le bon fonctionnement pratique de l'exercice.
										mOnProvisionConveyorTime = MbUtilities.GetExecutionTime()  - C_TIME_TO_WAIT_BEFORE_OPENING_BUTEE;
									}
								}
								else if( mTool.ButeeEjector.Animation.isAtStart() == true )
								{
									// The ejector opens only once the butee is open and 4500 have
									// elapsed.
									if( MbUtilities.GetExecutionTimeSince( mOnProvisionConveyorTime ) > C_TIME_TO_WAIT_BEFORE_OPENING_BUTEE_EJ )
									{
										checkAndSendIfValid( Application.WFAction.ACT_BUTEE_EJECTOR_OPEN, 0.0f, Application.WFEventSender.INTERNAL );
									}
								}
								else if( MbUtilities.GetExecutionTimeSince( mOnProvisionConveyorTime ) > C_SECURITY_TIME )
								{
									checkAndSendIfValid( Application.WFAction.ACT_BUTEE_CLOSE, 0.0f, Application.WFEventSender.INTERNAL );
									checkAndSendIfValid( Application.WFAction.ACT_BUTEE_EJECTOR_CLOSE, 0.0f, Application.WFEventSender.INTERNAL );
									mOnProvisionConveyorTime = MbUtilities.GetExecutionTime();
									checkAndSendIfValid( Application.WFAction.ACT_PROVISION_CONVEYOR_ON, 0.0f, Application.WFEventSender.INTERNAL );
								}
							}
						}
						else
						{
							if( processedBillon.isOnCart() == true )
							{
								if( mTool.Butee.Animation.isAtStart() == false )
								{
									checkAndSendIfValid( Application.WFAction.ACT_BUTEE_CLOSE, 0.0f, Application.WFEventSender.INTERNAL );
								}

								if( mTool.ButeeEjector.Animation.isAtStart() == false )
								{
									checkAndSendIfValid( Application.WFAction.ACT_BUTEE_EJECTOR_CLOSE, 0.0f, Application.WFEventSender.INTERNAL );
								}

								// On est sorti du convoyeur d'alim
								checkAndSendIfValid( Application.WFAction.ACT_PROVISION_CONVEYOR_OFF, 0.0f, Application.WFEventSender.INTERNAL );
							}

							// Reached while the billon is valid but off the conveyor, whether or
							// not it is on the cart.
							mOnProvisionConveyorTime = MbUtilities.GetExecutionTime();
						}
					}
				}
			}

			base.update();
		}
	}
}
