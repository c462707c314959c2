/*
 * Turns division-layer actions into a message for the UI. Both the autopilot path and the
 * validated-event path accept any action from SET_LAYER_0 to SET_LAYER_4, turn it into a layer
 * index and queue it on the tool's outgoing messages; other actions are ignored.
 */
using Factory.Application;
using UnityEngine;
using Quarevo.Logger;
using Quarevo.Rendering;
using Quarevo.Sound;

namespace Factory.Exercise.Canter.DivisionController { 
    //
    // division classic maching mode (not autopilot one)
    //
    public class WFDivisionController : WFExerciseAController<WFCanterTool>
    {
        // Constructor
        public WFDivisionController(WFCanterTool pTool) : base(pTool)
        {
        }

        //------------------------------------------------
        //override
        public override void autopilotOnEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if ((pAction >= WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0) &&
                    (pAction <= WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_4))
            {
                // The index is the action's offset from SET_LAYER_0, so SET_LAYER_0 gives 0.
                setDivisionLayer(pAction - WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0);
            }
        }

        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if ((pAction >= WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0) &&
                    (pAction <= WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_4))
            {
                setDivisionLayer(pAction - WFAction.ACT_SYSTEM_DIVISION_SET_LAYER_0);
            }
        }

        protected void setDivisionLayer(int pLayer)
        {
            // Only queues the message; this controller keeps no record of the current layer.
            mTool.addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_LAYER.ID, EX_MSG_TO_UI_SET_DIVISION_LAYER.BuildData(pLayer));
        }
    }
}
