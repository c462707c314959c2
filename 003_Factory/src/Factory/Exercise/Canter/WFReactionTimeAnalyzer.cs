/*
 * Times how long the user takes to react once a chain element of the canter tool gets into
 * trouble. With no incident tracked, each update looks for the first element that is in trouble
 * and waiting for a reaction, and records the time. While an incident is tracked, the elapsed
 * seconds are shown in the guide and recorded. Going over the variable's Max raises one
 * manipulation error per incident, and nothing is sampled while the variable is locked.
 */
using Factory.Analyzer;
using Factory.Application;
using Quarevo.Analyzer;
using Quarevo.Vulcan.Object;
using Quarevo.Logger;
using Factory.Exercise.Canter.Element;

namespace Factory.Exercise.Canter
{
    public class WFReactionTimeAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        protected WFCanterTool mTool;
        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxValue;

        protected WFICanterChainElement mIncidentElement;
        /// <summary>
        /// Execution time when the incident was detected; it only has meaning while
        /// mIncidentElement is not null.
        /// </summary>
        protected long mIncidentTime;

        protected bool mError;

        protected WFReactionTimeGuide mGuide;

        protected bool mWarningSent;

        public WFReactionTimeAnalyzer(WFCanterTool pTool, MbLearningVarSampling pVarResultObject, MbLearningVar pVar, MbExerciseLevel pLevel) : base(MbAnalyzerID.MAID_0, "WFReactionTimeAnalyzer")
        {
            mTool = pTool;
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;

            mGuide = new WFReactionTimeGuide();

            MbLogger.LogInfo("Created a WFReactionTimeAnalyzer");
        }

        // Called every update if the tool enables it
        protected override long updateImpl(WFExerciseContext pContext)
        {
            if (!mVarResultObject.IsLocked)
            {
                double lValue = 0.0;

                if (mIncidentElement != null)
                {
                    // Elapsed time divided by 1000 to get seconds, which are compared with Max.
                    lValue = MbUtilities.GetExecutionTimeSince(mIncidentTime) / 1000.0;

                    if (lValue > mMaxValue && !mWarningSent)
                    {
                        mTool.addManipulationError(WFCouldPerformResultCode.CPRC_TOO_SLOW_REACT_TIME);
                        mWarningSent = true;
                        mError = true;
                    }

                    // The incident ends when the element no longer waits for a reaction, even if
                    // it is still in trouble. Clearing mWarningSent lets the next incident raise a
                    // warning again.
                    if (!mIncidentElement.isWaitingForReactionAfterTrouble())
                    {
                        mIncidentElement = null;
                        mWarningSent = false;
                    }
                }
                else
                {
                    // On the update that detects an incident, the recorded value is still 0;
                    // timing shows from the next update on.
                    foreach (System.Collections.Generic.KeyValuePair<WFAction, WFICanterChainElement> lEntry in mTool.getElements())
                    {
                        if (lEntry.Value.isInTrouble() && lEntry.Value.isWaitingForReactionAfterTrouble())
                        {
                            mIncidentElement = lEntry.Value;
                            mIncidentTime = MbUtilities.GetExecutionTime();
                            break;
                        }
                    }
                }

                mGuide.synchronize((float)lValue, (float)mMaxValue);

                mVarResultObject.addValue((float)lValue);
            }

            return WFAnalyserResultsCode.WF_RC_NOTHING;
        }

        public override void clear()
        {
            // mError is never reset, so a single slow reaction gives a score of 0.
            mVarResultObject.Score = mError ? 0.0f : 100.0f;

            mGuide.destroy();
            mGuide = null;
        }
    }
}
