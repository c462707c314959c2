/*
 * With autopilot enabled, selects the discharge zone from the active consign step's cut type. It
 * does this on every update while the billon is cutting, and for an evacuation step once the
 * billon is unlocked. autopilotOnEvent refreshes the zone-selection UI whenever an internal zone
 * selection is received.
 */
using UnityEngine;

namespace Factory.Exercise.Headrig.DischargeAreaControllerAutopilot
{
	public class WFDischargeAreaControllerAutopilot : DischargeAreaController.WFDischargeAreaController
	{
		public WFDischargeAreaControllerAutopilot( WFHeadrigTool pTool ) : base( pTool )
		{
		}

		public override void autopilotOnEvent( Application.WFAction pAction, float pValue, Application.WFEventSender pSender )
		{
			// Only internal senders trigger the refresh; other senders leave the UI unchanged
			// here.
			if( pSender == Application.WFEventSender.INTERNAL )
			{
				if( pAction == Application.WFAction.ACT_SELECT_ZONE_TRASH ||
					pAction == Application.WFAction.ACT_SELECT_ZONE_F ||
					pAction == Application.WFAction.ACT_SELECT_ZONE_A )
				{
					mTool.updateZoneSelectionDivisionUI( mDischargeState );
				}
			}
		}

		public override void update()
		{
			if( isAutopilotEnabled() == true )
			{
				if( mTool.getConsignManager().hasActiveStep() == true )
				{
					WFHeadrigBillon billon = mTool.getProcessedBillon();
					if( billon.isCutting() == true )
					{
						setZone( mTool.getConsignManager().getActiveStep().getCutType() );
					}
					else if( mTool.getConsignManager().getActiveStep() is WFHeadrigConsignStepEvacuate )
					{
						if( billon.isLocked() == false )
						{
							setZone( mTool.getConsignManager().getActiveStep().getCutType() );
						}
					}
				}
			}

			base.update();
		}

		/// <summary>
		/// Dosse maps to the trash zone, flacheux to zone F and avive to zone A. Any other cut type
		/// sends nothing.
		/// </summary>
		protected void setZone( WFCutContext pType )
		{
			if( pType == WFCutContext.CC_DOSSE )
			{
				checkAndSendIfValid( Application.WFAction.ACT_SELECT_ZONE_TRASH, 0.0f, Application.WFEventSender.INTERNAL );
			}
			else if( pType == WFCutContext.CC_FLACHEUX )
			{
				checkAndSendIfValid( Application.WFAction.ACT_SELECT_ZONE_F, 0.0f, Application.WFEventSender.INTERNAL );
			}
			else if( pType == WFCutContext.CC_AVIVE )
			{
				checkAndSendIfValid( Application.WFAction.ACT_SELECT_ZONE_A, 0.0f, Application.WFEventSender.INTERNAL );
			}
		}
	}
}
