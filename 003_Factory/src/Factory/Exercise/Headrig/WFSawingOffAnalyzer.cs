/*
 * Measures, per billon, how long the billon sits on the cart without being cut, and flags the
 * exercise once that time exceeds the configured maximum. Each unlocked frame resets the total
 * when the processed billon changes, and adds the time since the previous unlocked frame while the
 * billon is on the cart and not cutting. The total is sampled in seconds. Exceeding the limit sets
 * mError permanently, so clear scores 0 instead of 100, and manageGuide keeps the HUD in sync with
 * the running time and the limit.
 */
using Quarevo.Vulcan.Object;
using Factory.Analyzer;
using Factory.Application.Guides.HUD;

namespace Factory.Exercise.Headrig
{
    /**
     * @brief     Meet the sawing off time before new cut
     * @date      15/02/2012
     **/
    public class WFSawingOffAnalyzer : Quarevo.Analyzer.MbAAnalyzer<WFExerciseContext>
    {
        #region Attributes

        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected WFHeadrigTool mTool;        
        protected double mMaxValue;
        /// <summary>
        /// Accumulated idle time for the current billon; the code treats it as milliseconds,
        /// dividing by 1000 for samples.
        /// </summary>
        protected long mSawingOffTime;
        /// <summary>
        /// Timestamp of the last unlocked frame; each added interval is measured from it.
        /// </summary>
        protected long mLastUpdateTime;
        protected WFSawingOff mGuide;
        protected WFHeadrigBillon mLastBillon;
        protected bool mError;

        #endregion
        #region Constructor

        public WFSawingOffAnalyzer(MbLearningVar pVar, WFHeadrigTool pTool, MbLearningVarSampling pVarResultObject, MbExerciseLevel pLevel) :
            base(Quarevo.Analyzer.MbAnalyzerID.MAID_0, pVar.UId)
        {
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;
            mTool = pTool;
            mLastUpdateTime = MbUtilities.GetExecutionTime();

            Quarevo.Logger.MbLogger.LogInfo("Created a WFSawingOffAnalyzer with parameters " + mMaxValue + " seconds");

            // Converted from seconds to milliseconds after logging, e.g. a Max of 5 becomes 5000;
            // 6200 accumulated then samples 6.2 and sets mError.
            mMaxValue *= 1000.0d;
        }

        #endregion

        #region Public methods

        /// @see Analyzer.MbAAnalyzer
        protected override long updateImpl(WFExerciseContext pContext)
        {
            if (!mVarResultObject.IsLocked)
            {
                WFHeadrigBillon lBillon = mTool.getProcessedBillon();

                // Initialaisation du temps local si le billon change
                if (mLastBillon != lBillon)
                {
                    // A new billon starts from zero, so only the current billon's idle time
                    // counts.
                    mSawingOffTime = 0L;
                    mLastBillon = lBillon;
                }

                // Calcul du temps de sciage
                if (!lBillon.isCutting() && lBillon.isOnCart())
                    mSawingOffTime += MbUtilities.GetExecutionTimeSince(mLastUpdateTime);

                // Calcul de la valeur
                mVarResultObject.addValue((float)(mSawingOffTime / 1000.0d));

                // Test du temps de sciage, il ne faut jamais depasser mMaxValue
                if (mSawingOffTime > mMaxValue && !mError)
                    mError = true;

                // Refreshed on every unlocked frame, including frames that add nothing, so time
                // spent cutting or off the cart is never added later.
                mLastUpdateTime = MbUtilities.GetExecutionTime();
            }

            manageGuide();

            return WFAnalyserResultsCode.WF_RC_NOTHING;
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
            // UI SawingOff
            if (mGuide == null)
                mGuide = new WFSawingOff(mSawingOffTime, mMaxValue, mLevel);
            // The guide receives both values in milliseconds.
            mGuide.synchronize(mSawingOffTime, mMaxValue, mLevel);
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
