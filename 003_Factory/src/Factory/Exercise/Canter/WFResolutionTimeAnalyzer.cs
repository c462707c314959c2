/*
 * Times how long an incident on a canter chain element lasts until it is resolved. It follows the
 * same cycle as the reaction-time analyzer, except that an incident starts as soon as an element
 * is in trouble. The incident ends only when isInTrouble turns false. The elapsed seconds drive
 * the guide and the sample, one error is raised per incident over the variable's Max, and clear
 * scores 0 if any error was raised.
 */
using Factory.Application;
using Quarevo.Analyzer;
using Quarevo.Vulcan.Object;
using Quarevo.Logger;
using Factory.Analyzer;
using Factory.Exercise.Canter.Element;

namespace Factory.Exercise.Canter
{
    public class WFResolutionTimeAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        protected WFCanterTool mTool;
        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxValue;

        protected WFICanterChainElement mIncidentElement;
        protected long mIncidentTime;

        protected bool mError;

        protected WFResolutionTimeGuide mGuide;

        protected bool mWarningSent;

        public WFResolutionTimeAnalyzer(WFCanterTool pTool, MbLearningVarSampling pVarResultObject, MbLearningVar pVar, MbExerciseLevel pLevel) : base(MbAnalyzerID.MAID_0, "WFResolutionTimeAnalyzer")
        {
            mTool = pTool;
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;

            mGuide = new WFResolutionTimeGuide();

            MbLogger.LogInfo("Created a WFResolutionTimeAnalyzer");
        }

        // Called every update if the tool enables it
        protected override long updateImpl(WFExerciseContext pContext)
        {
            long lRetCode = WFAnalyserResultsCode.WF_RC_NOTHING;


            if (!mVarResultObject.IsLocked)
            {
                double lValue = 0.0;

                if (mIncidentElement != null)
                {
                    // Seconds since detection; for example, 2500 ms gives 2.5.
                    lValue = MbUtilities.GetExecutionTimeSince(mIncidentTime) / 1000.0;

                    if (lValue > mMaxValue && !mWarningSent)
                    {
                        mTool.addManipulationError(WFCouldPerformResultCode.CPRC_TOO_SLOW_RESOL_TIME);
                        mWarningSent = true;
                        mError = true;
                    }

                    // Clearing the tracked element and the warning flag lets the next incident,
                    // possibly on the same element, be timed from zero.
                    if (!mIncidentElement.isInTrouble())
                    {
                        mIncidentElement = null;
                        mWarningSent = false;
                    }
                }
                else
                {
                    // Takes the first element in trouble in enumeration order; other elements in
                    // trouble at the same time are not timed until this one recovers.
                    foreach (System.Collections.Generic.KeyValuePair<WFAction, WFICanterChainElement> lEntry in mTool.getElements())
                    {
                        if (lEntry.Value.isInTrouble())
                        {
                            mIncidentElement = lEntry.Value;
                            mIncidentTime = MbUtilities.GetExecutionTime();
                            break;
                        }
                    }
                }

                mGuide.synchronize((float)lValue, (float)mMaxValue);

                // Every unlocked update records a value, which is 0 while no incident is tracked.
                mVarResultObject.addValue((float)lValue);
            }

            return lRetCode;
        }

        public override void clear()
        {
            mVarResultObject.Score = mError ? 0.0f : 100.0f;

            mGuide.destroy();
            mGuide = null;
        }
    }
}
