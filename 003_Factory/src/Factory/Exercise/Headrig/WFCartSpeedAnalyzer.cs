/*
 * Watches cart speed against the learning variable's limits and flags the cart going faster than
 * the maximum during a cut. Each unlocked frame records the speed: positive while the processed
 * billon is cutting, negated otherwise, so cutting and non-cutting movement can be told apart in
 * the samples. Exceeding the maximum adds one manipulation error per cutting pass and permanently
 * sets mError, which clear turns into a score of 0 instead of 100. manageGuide keeps the speed HUD
 * in sync every frame with the min, target and max values and the tool's speed unit.
 */
using Quarevo.Vulcan.Object;
using Factory.Analyzer;
using Factory.Application.Guides.HUD;

namespace Factory.Exercise.Headrig
{
    /**
     * @brief     Meet the maximum speed of the cart
     * @date      04/02/2012
     **/
    public class WFCartSpeedAnalyzer : Quarevo.Analyzer.MbAAnalyzer<WFExerciseContext>
    {
        #region Attributes

        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxSpeedValue;
        protected double mRefSpeedValue;
        protected double mMinSpeedValue;
        protected WFHeadrigTool mTool;
        /// <summary>
        /// Never cleared once set, so a single excess during the exercise decides the score.
        /// </summary>
        protected bool mError;
        protected WFCartSpeed mGuide;
        /// <summary>
        /// Limits the error to one report per cutting pass; it is reset on any non-cutting frame.
        /// </summary>
        protected bool mWarningThrew;

        #endregion
        #region Constructor

        public WFCartSpeedAnalyzer(MbLearningVar pVar, WFHeadrigTool pTool, MbLearningVarSampling pVarResultObject, MbExerciseLevel pLevel) :
            base(Quarevo.Analyzer.MbAnalyzerID.MAID_0, pVar.UId)
        {
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxSpeedValue = pVar.Max;
            // Target and minimum speeds are passed only to the guide; the check uses the maximum
            // alone.
            mRefSpeedValue = pVar.Target;
            mMinSpeedValue = pVar.Min;
            mTool = pTool;

            Quarevo.Logger.MbLogger.LogInfo("Created a WFCartSpeedAnalyzer with max speed " + mMaxSpeedValue + " and min speed " + mMinSpeedValue);
        }

        #endregion

        #region Public methods

        /// @see Analyzer.MbAAnalyzer
        protected override long updateImpl(WFExerciseContext pContext)
        {
            long lResult = WFAnalyserResultsCode.WF_RC_NOTHING;
            // Read before the lock check and reused both for the test and for the sample.
            double lVal = mTool.getCartSpeed();

            if (!mVarResultObject.IsLocked)
            {
                if (mTool.getProcessedBillon().isCutting())
                {
                    // Test de la vitesse, il ne faut jamais depasser mMaxValue
                    if (lVal > mMaxSpeedValue && !mWarningThrew)
                    {
                        mTool.addManipulationError(WFCouldPerformResultCode.CPRC_CART_TOO_QUICK);
                        mWarningThrew = true;
                        mError = true;
                    }
                }
                else
                {
                    // Negation marks samples taken outside a cut, e.g. a speed of 0.8 is stored as
                    // -0.8; resetting the flag lets the next cut report again.
                    lVal = -lVal;
                    mWarningThrew = false;
                }

                // Calcul de la valeur
                mVarResultObject.addValue((float)lVal);
            }

            manageGuide();

            return lResult;
        }

        /// @see Analyzer.MbAAnalyzer
        public override void clear()
        {
            mVarResultObject.Score = (mError ? 0f : 100f); //Score between 0-100

            removeGuide();
        }

        #endregion
        #region Protected methods

        /// @see Analyzer.MbAAnalyzer
        protected void manageGuide()
        {
            double lVal = mTool.getCartSpeed();

            // UI Speed
            if (mGuide == null)
                mGuide =  new WFCartSpeed(lVal, mMinSpeedValue, mRefSpeedValue, mMaxSpeedValue, mLevel, mTool.getCartSpeedUnit());

            mGuide.synchronize(lVal, mMinSpeedValue, mRefSpeedValue, mMaxSpeedValue, mLevel, mTool.getCartSpeedUnit());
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
