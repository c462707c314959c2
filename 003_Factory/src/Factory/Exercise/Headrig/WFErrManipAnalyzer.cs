/*
 * Tracks the tool's manipulation error count against a target and a maximum, and scores it at the
 * end. updateImpl samples the count and refreshes the error-count HUD every frame, whether or not
 * the result variable is locked. clear maps the final count to a score from 0 to 100. At or below
 * the target, the score stays between 90 and 100; above it, the score falls linearly; at or above
 * the maximum, it is 0.
 */
using Quarevo.Vulcan.Object;
using Factory.Analyzer;
using Factory.Application.Guides.HUD;

namespace Factory.Exercise.Headrig
{
    /**
     * @brief     Meet the number of errors
     * @date      09/02/2012
     **/
    public class WFErrManipAnalyzer : Quarevo.Analyzer.MbAAnalyzer<WFExerciseContext>
    {
        #region Attributes

        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxValue;
        /// <summary>
        /// Target error count, taken from pVar.Target.
        /// </summary>
        protected double mValue;
        protected WFHeadrigTool mTool;
        protected WFErrorCount mGuide;

        #endregion
        #region Constructor

        public WFErrManipAnalyzer(MbLearningVar pVar, WFHeadrigTool pTool, MbLearningVarSampling pVarResultObject, MbExerciseLevel pLevel) :
            base(Quarevo.Analyzer.MbAnalyzerID.MAID_0, pVar.UId)
        {
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;
            mValue = pVar.Target;
            mTool = pTool;

            Quarevo.Logger.MbLogger.LogInfo("Created a WFErrManipAnalyser with parameters " + mMaxValue + " and value " + mValue);
        }

        #endregion

        #region Public methods

        /// @see Analyzer.MbAAnalyzer
        protected override long updateImpl(WFExerciseContext pContext)
        {
            long lResult = WFAnalyserResultsCode.WF_RC_NOTHING;

            mVarResultObject.addValue(mTool.getManipulationErrorsCount());

            manageGuide();

            return lResult;
        }

        /// @see Analyzer.MbAAnalyzer
        public override void clear()
        {
            double lScore = 0.0d;
            int lErrCount = mTool.getManipulationErrorsCount();

            // Counts at or above mMaxValue leave the score at 0.
            if (lErrCount < mMaxValue)
            {
                // Up to the target the score is 90 plus a share of 10, e.g. target 2 with 1 error
                // gives 95, and target 0 with 0 errors gives 100; above the target the formula
                // reduces to (max - errors) / (max - target + 1) * 100, e.g. max 5, target 2 and 3
                // errors give 2/4, so 50.
                if (lErrCount <= mValue)
                    lScore = mValue > 0.0d ? 90.0d + ((mValue - lErrCount) / mValue) * 10.0d : 100.0d;
                else
                    lScore = ((mMaxValue - mValue + 1.0d)-((lErrCount + 1) - mValue)) / (mMaxValue - mValue + 1.0d) * 100.0d;
            }

            mVarResultObject.Score = (float)lScore; //Score between 0-100

            removeGuide();
        }

        #endregion
        #region Protected methods

        /// @see Analyzer.MbAAnalyzer
        protected void manageGuide()
        {
            // UI ErrorCount
            if (mGuide == null)
                mGuide = new WFErrorCount(mTool.getManipulationErrorsCount(), (int)mMaxValue, mLevel);
            // The maximum is truncated to int for the HUD.
            mGuide.synchronize(mTool.getManipulationErrorsCount(), (int)mMaxValue, mLevel);
        }

        /// @see Analyzer.MbAAnalyzer
        protected void removeGuide()
        {
            if (mGuide != null)
            {
                mGuide.destroy();
                mGuide = null;
            }
        }

        #endregion
    }
}
