using Quarevo.Exercise;
using Quarevo.Logger;
using Quarevo.Tools;
using System.Collections.Generic;

namespace Factory.Exercise
{
    /// <summary>
    /// Base class for exercise steps. onUpdate runs the tool, timing, the analyzer, the subclass
    /// step and then forwards the tool's messages, in that order.
    /// </summary>
    public abstract class WFExerciseStep : MbExerciseStep<WFExerciseContext, WFExerciseTool>
    {
        public WFExerciseStep()
        {
        }

        protected abstract void onEnterImpl(WFExerciseContext pContext);

        protected abstract void onUpdateImpl(WFExerciseContext pContext);

        protected abstract void onLeaveImpl(WFExerciseContext pContext);

        public override void onEnter(WFExerciseContext pContext)
        {
            onEnterImpl(pContext);
        }

        public override void onUpdate(WFExerciseContext pContext)
        {
            // On lest le tool gerer les réceptions des messages
            if (!pContext.getTool().onUpdate(hasMessage(EX_MSG_INPUT_CACHE.ID) ? EX_MSG_INPUT_CACHE.ExtractData(popMessage(EX_MSG_INPUT_CACHE.ID)) : null))
            {
                // Le fn. onUpdate nous donne la possibilité de découpler la notion de Tool et de Steps
                // Par exemple, le chrono peut s'arrêter si le Tool gère le timeout maitriser.
                addMessageToSend(EX_MSG_STEP_ENDED.ID, null); // Ending current step
            }

            pContext.getResults().Sampling.addTime(pContext.getExecutionTime());

            // The first analyzer error code sends a fatal error and returns at once. onUpdateImpl
            // is then skipped and the tool's messages stay queued until the next update.
            foreach ( long lCode in pContext.getAnalyzer().update(pContext) ) {
                addMessageToSend(EX_MSG_FATAL_ERROR.ID, EX_MSG_FATAL_ERROR.BuildData(Analyzer.WFAnalyserResultsCode.GetValueName(lCode)));
                return;
            }

            onUpdateImpl(pContext);
            
            // On parcours les messages a envoyer pour les transmettre
            foreach (KeyValuePair<int, JSONNode> lKeyValue in pContext.getTool().getAndClearMessagesToSend())
            {
                addMessageToSend(lKeyValue.Key, lKeyValue.Value);
            }
        }

        public override void onLeave(WFExerciseContext pContext)
        {
            onLeaveImpl(pContext);
        }
    }
}
