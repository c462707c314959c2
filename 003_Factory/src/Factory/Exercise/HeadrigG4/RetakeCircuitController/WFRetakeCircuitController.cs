/*
 * Turns validated retake actions into state changes on a RetakeCircuit component. The constructor
 * builds a table of five setters: arm up or down, chain left, right or stop. onValidatedEventImpl
 * then looks up the action and runs its setter. Actions with no entry are ignored.
 */
using Factory.Application;
using System.Collections.Generic;
using UnityEngine;
using Quarevo.Animations;

namespace Factory.Exercise.HeadrigG4.RetakeCircuitController
{
    public class WFRetakeCircuitController : WFExerciseAController<WFHeadrigG4Tool>
    {
        private Dictionary<WFAction, System.Action> m_Actions = new Dictionary<WFAction, System.Action>();
        protected RetakeCircuit m_RetakeCircuit;

        public WFRetakeCircuitController(WFHeadrigG4Tool pTool, RetakeCircuit retakeCircuit, MbAnimatedObject armAnimation) : base(pTool)
        {
            m_RetakeCircuit = retakeCircuit;
            // A missing or destroyed component only logs an error; the action table below is still
            // filled.
            if(m_RetakeCircuit)
            {
                m_RetakeCircuit.armAnimation = armAnimation;
            } else
            {
                Debug.LogError("No retake circuit found");
            }

            // Dictionary.Add throws on a duplicate key, so each action can be registered only
            // once.
            m_Actions.Add(WFAction.ACT_RETAKE_ON, () => m_RetakeCircuit.armState = RetakeCircuit.ArmState.Up);
            m_Actions.Add(WFAction.ACT_RETAKE_OFF, () => m_RetakeCircuit.armState = RetakeCircuit.ArmState.Down);
            m_Actions.Add(WFAction.ACT_RETAKE_LEFT, () => m_RetakeCircuit.chainState = RetakeCircuit.ChainState.Left);
            m_Actions.Add(WFAction.ACT_RETAKE_RIGHT, () => m_RetakeCircuit.chainState = RetakeCircuit.ChainState.Right);
            m_Actions.Add(WFAction.ACT_RETAKE_STOP, () => m_RetakeCircuit.chainState = RetakeCircuit.ChainState.Stop);

        }

        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            // The lookup guard lets actions meant for other controllers pass without a
            // KeyNotFoundException.
            if (m_Actions.ContainsKey(pAction))
            {
                m_Actions[pAction].Invoke();
            }
        }
    }
}
