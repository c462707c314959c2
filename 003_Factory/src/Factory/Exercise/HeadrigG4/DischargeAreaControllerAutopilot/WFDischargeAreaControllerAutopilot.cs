using System;

using Factory.Application;

namespace Factory.Exercise.HeadrigG4.DischargeAreaControllerAutopilot
{
	using Quarevo.Logger;

	using DischargeAreaController;

    /// <summary>
    /// Controller assignable to the "Discharge Area" part of the HeadrigG4 tool.
    /// </summary>
    public class WFDischargeAreaControllerAutopilot : WFDischargeAreaController
	{
		public WFDischargeAreaControllerAutopilot (WFHeadrigG4Tool pTool)
		:base(pTool)
		{
		}

        /// <summary>
        /// Function called when an event occured and was validated according to required Tool's state.
        /// </summary> 
        /// <param name="pAction">Action whom event occured.</param>
        /// <param name="pValue">Value of the event. true or false if button event, speed percentage if analog event.</param>
        /// <param name="pSender">Sender of the event. Web-interface/hmi or Software/ie (interface extension)</param>
        /// 
        public override void autopilotOnEvent(WFAction pAction, float pValue,
											 WFEventSender pSender)
		{
			// Only commands sent by the autopilot itself refresh the zone UI. Operator selections
			// are left alone.
			if (pSender == WFEventSender.INTERNAL)
			{
				if (pAction == WFAction.ACT_SELECT_ZONE_1 || pAction == WFAction.ACT_SELECT_ZONE_2 ||
					pAction == WFAction.ACT_SELECT_ZONE_3 || pAction == WFAction.ACT_SELECT_ZONE_4)
				{
					mTool.updateZoneSelectionDivisionUI(mDischargeState);
				}
			}
		}

		/// <summary>
		/// Each update while a step is active, the discharge zone is chosen from the active step's
		/// cut type, so the zone is set before the piece leaves the blade.
		/// </summary>
		public override void update()
		{
            if (this.isAutopilotEnabled())
            {
                if(mTool.getConsignManager().hasActiveStep())
                {
                    // getProcessedBillon is used here without a null check, so this path assumes a
                    // log exists whenever a step is active.
                    if (mTool.getProcessedBillon().isCutting())
                    {
                        setZone(mTool.getConsignManager().getActiveStep().getCutType());
                    } 
                    else if (mTool.getConsignManager().getActiveStep() is WFHeadrigG4ConsignStepEvacuate &&  !mTool.getProcessedBillon().isLocked())
                    {
                        setZone(mTool.getConsignManager().getActiveStep().getCutType());
                    }
                }
            }

			base.update ();
		}

        /// <summary>
        /// Mapping: dosse and related go to zone 4, secondary to 3, main to 2, finished to 1. Any
        /// other cut type sends nothing, and the current zone is kept.
        /// </summary>
        protected void setZone(WFCutContext pType)
        {
            if (pType == WFCutContext.CC_DOSSE || pType == WFCutContext.CC_RELATED)
            {
                this.checkAndSendIfValid(WFAction.ACT_SELECT_ZONE_4, 0, WFEventSender.INTERNAL, false);
            }
            else if (pType == WFCutContext.CC_SECONDARY)
            {
                this.checkAndSendIfValid(WFAction.ACT_SELECT_ZONE_3, 0, WFEventSender.INTERNAL, false);
            }
            else if (pType == WFCutContext.CC_MAIN)
            {
                this.checkAndSendIfValid(WFAction.ACT_SELECT_ZONE_2, 0, WFEventSender.INTERNAL, false);
            }
            else if (pType == WFCutContext.CC_FINISHED)
            {
                this.checkAndSendIfValid(WFAction.ACT_SELECT_ZONE_1, 0, WFEventSender.INTERNAL, false);
            }
        }
	}
}
