/*
 * Measures production flow in products per minute since the analyzer was created, and flags it
 * when it leaves the learning variable's Min to Max range. The constructor turns off provision
 * autopilot. Each update, while the sampling variable is unlocked, recomputes the flow and runs a
 * small state machine for initialization and warnings. It then updates the HUD gauge and records
 * the sample, and clear turns the error flag into a score of 0 or 100.
 */
using Factory.Analyzer;
using Quarevo.Analyzer;
using Quarevo.Vulcan.Object;
using Quarevo.Logger;

namespace Factory.Exercise.Canter
{
    public class WFFlowManagementAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        protected WFCanterTool mTool;
        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxValue;
        protected double mRefValue;
        protected double mMinValue;

        protected long mStartTime;
        protected double mCurrentFlow;

        protected bool mError;

        protected WFFlowManagementGuide mGuide;

        protected bool mInit;
        protected bool mWarningSent;

        public WFFlowManagementAnalyzer(WFCanterTool pTool, MbLearningVarSampling pVarResultObject, MbLearningVar pVar, MbExerciseLevel pLevel) : base(MbAnalyzerID.MAID_0, "WFFlowManagementAnalyzer")
        {
            mTool = pTool;
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;
            mRefValue = pVar.Target;
            mMinValue = pVar.Min;

            // Start of the averaging window; the flow is the total produced quantity averaged over
            // all the time since this point.
            mStartTime = MbUtilities.GetExecutionTime();

            mGuide = new WFFlowManagementGuide();

            // Starts in error, so an exercise in which the flow never exceeds Min scores 0.
            mError = true;

            mTool.getProvisionController().enableAutopilot(false);

            MbLogger.LogInfo("Created a WFFlowManagementAnalyzer");
        }

        // Called every update if the tool enables it
        protected override long updateImpl(WFExerciseContext pContext)
        {
            long lRetCode = WFAnalyserResultsCode.WF_RC_NOTHING;


            if (!mVarResultObject.IsLocked)
            {
                // Adding one second avoids a division by zero on the first updates. For example,
                // 59000 ms elapsed gives 60 s, and 30 products then give round(30 / 60 * 60) = 30
                // products per minute.
                double lNbSeconds = (MbUtilities.GetExecutionTimeSince(mStartTime) / 1000) + 1;
                // alpha : x * nb sec   = nb produits  ->  x = nb produits / nbsec
                // x : 60                    =           x *60

                mCurrentFlow = System.Math.Round(mTool.getTotalProducedQuantity() / lNbSeconds * 60.0);

                // Until the flow first exceeds Min, low values count as ramp-up and raise no
                // error.
                if (!mInit)
                {
                    if (mCurrentFlow > mMinValue)
                    {
                        mInit = true;
                        mError = false;
                        MbLogger.LogInfo("Flow analyzer now initialized");
                    }
                }
                else if (mCurrentFlow < mMinValue)
                {
                    // Only one manipulation error is raised per excursion, because mWarningSent is
                    // cleared only once the flow is back within Min and Max. A jump straight from
                    // too weak to too heavy therefore reports nothing new.
                    if (!mWarningSent)
                    {
                        mTool.addManipulationError(WFCouldPerformResultCode.CPRC_TOO_WEAK_FLOW);
                        mError = true;
                        mWarningSent = true;
                    }
                }
                else if (mCurrentFlow > mMaxValue)
                {
                    if (!mWarningSent)
                    {
                        mTool.addManipulationError(WFCouldPerformResultCode.CPRC_TOO_HEAVY_FLOW);
                        mError = true;
                        mWarningSent = true;
                    }
                }
                else
                {
                    mWarningSent = false;
                }

                mGuide.synchronize((float)mCurrentFlow, (float)mMaxValue);

                mVarResultObject.addValue((float)mCurrentFlow);
            }

            return lRetCode;
        }

        public override void clear()
        {
            // mError is cleared only at initialization, so any later warning keeps the score at 0.
            mVarResultObject.Score = mError ? 0.0f : 100.0f;
            
            mGuide.destroy();
            mGuide = null;
        }
    }
}
