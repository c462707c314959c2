/*
 * Provision controller that picks the standard or recycling source from the recycle element's fill
 * level, with hysteresis between two thresholds. The constructor turns the autopilot on. Each
 * update runs the base update, may flip mFromRecycling, and sends the matching selection as an
 * internal event only when the provision state differs. autopilotOnEvent drops provision-selection
 * events and passes all others on for checking.
 */
using Factory.Application;
using UnityEngine;
using Quarevo.Animations;
using Quarevo.Logger;
using Quarevo.Rendering;
using Factory.Exercise.Canter.ProvisionController;
using Quarevo.Sound;

namespace Factory.Exercise.Canter.ProvisionControllerAutopilot
{
    /// <summary>
    /// Switches the provision between standard and recycling according to the recycle element fill level
    /// </summary>
    public class WFProvisionControllerAutopilot : WFProvisionController
    {
        protected bool mFromRecycling;
        /// <summary>
        /// Switches to recycling above 70 percent of capacity and back to standard at or below 20
        /// percent, using integer division; with a capacity of 10 that means more than 7 billons
        /// and at most 2.
        /// </summary>
        protected static readonly int C_PERCENT_BEFORE_RECYCLING = 70;
        protected static readonly int C_PERCENT_BEFORE_STANDARD = 20;

        // Constructor
        public WFProvisionControllerAutopilot(WFCanterTool pTool) : base(pTool)
        {
            enableAutopilot(true);
            mFromRecycling = false;
        }

        //------------------------------------------------
        // override
        public override void autopilotOnEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if ((pAction == WFAction.ACT_SELECT_PROVISION_NONE) ||
                (pAction == WFAction.ACT_SELECT_PROVISION_STANDARD) ||
                (pAction == WFAction.ACT_SELECT_PROVISION_RECYCLING))
            {
                return;
            }
            checkAndSendIfValid(pAction, pValue, pSender, true);
        }

        public override void update()
        {
            base.update();
            if (isAutopilotEnabled())
            {
                if (mFromRecycling)
                {
                    if (mRecycleElement.getBillonsCount() <= 
                            (mRecycleElement.getConfiguration().getMaxProductCount()*C_PERCENT_BEFORE_STANDARD/100))
                    {
                        mFromRecycling = false;
                    }
                }
                else if (mRecycleElement.getBillonsCount() >
                        (mRecycleElement.getConfiguration().getMaxProductCount() * C_PERCENT_BEFORE_RECYCLING / 100))
                {
                    mFromRecycling = true;
                }

                if (mFromRecycling)
                {
                    // Sending only when the state differs keeps the selection from being reissued
                    // every frame.
                    if (mProvisionState != WFProvisionState.PS_RECYCLING)
                    {
                        checkAndSendIfValid(WFAction.ACT_SELECT_PROVISION_RECYCLING, 0.0f, WFEventSender.INTERNAL, false);
                    }
                }
                else if (mProvisionState != WFProvisionState.PS_STANDARD)
                {
                    checkAndSendIfValid(WFAction.ACT_SELECT_PROVISION_STANDARD, 0.0f, WFEventSender.INTERNAL, false);
                }
            }
        }
    }
}
