/*
 * Scores how closely each billon's cuts match the active consign steps, as a percentage.
 * updateImpl runs every frame. When a valid processed billon appears, it resets the per-billon
 * counters; while the billon is cutting, it calls analyze; and it samples the running per-step
 * average into the result variable. analyze awards up to 100 points per evaluated step. When all
 * evaluated steps are done, or the billon becomes invalid, computeAndAddPercents adds the billon's
 * average to a running total. clear divides that total by the billon count given to the
 * constructor to get the final score, and removes the HUD guide that manageGuide keeps in sync.
 */
using UnityEngine;
using Quarevo.Vulcan.Object;
using Factory.Analyzer;
using Factory.Application.Guides.HUD;

namespace Factory.Exercise.Headrig
{
    /**
     * @brief     Meet the percentage of faults
     * @date      06/02/2012
     **/
    public class WFAchievementRateAnalyzer : Quarevo.Analyzer.MbAAnalyzer<WFExerciseContext>
    {
        #region Attributes

        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxValue;
        protected double mMinValue;
        protected WFHeadrigTool mTool;

        /// <summary>
        /// Index of the next evaluated step of the current billon; -1 means no billon's steps are
        /// being counted, or its average has already been added to mTotalPercent.
        /// </summary>
        protected int mCurrentStep;
        protected int mEvalStepsCount;
        protected int mLastCutQuantity;
        /// <summary>
        /// Points earned by the current billon, 50 for position and 50 for rotation per evaluated
        /// step, so dividing by mEvalStepsCount gives a value from 0 to 100.
        /// </summary>
        protected double mPercentBillon;
        /// <summary>
        /// Sum of each finished billon's per-step average; it is divided by mBillonCounts to get
        /// the overall rate.
        /// </summary>
        protected double mTotalPercent;
        protected double mBillonCounts;
        protected WFHeadrigBillon mLastBillon;
        protected WFAchievementRate mGuide;

        #endregion
        #region Constructor

        public WFAchievementRateAnalyzer(MbLearningVar pVar, WFHeadrigTool pTool, MbLearningVarSampling pVarResultObject, int pBillonCounts, MbExerciseLevel pLevel) :
            base(Quarevo.Analyzer.MbAnalyzerID.MAID_0, pVar.UId)
        {
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;
            mMinValue = pVar.Min;
            mTool = pTool;
            mBillonCounts = pBillonCounts;
            // -1 marks that no billon's steps are being counted yet.
            mCurrentStep = -1;

            Quarevo.Logger.MbLogger.LogInfo("Created a WFAchievementRateAnalyser with parameters " 
                + mMinValue + " - " + mMaxValue + " " + WFConstants.C_SI_PERCENT);
        }

        #endregion

        #region Public methods

        /// @see Analyzer.MbAAnalyzer
        protected override long updateImpl(WFExerciseContext pContext)
        {
            if (!mVarResultObject.IsLocked)
            {
                WFHeadrigConsignStep lLocalActiveStep = mTool.getConsignManager().getActiveStep();
                if (lLocalActiveStep != null)
                {
                    // Validation des etapes de consigne vis-a-vis des billons courants et precedents
                    if (mLastBillon != null && !mLastBillon.isValid())
                    {
                        // A billon that leaves before all its evaluated steps are counted still
                        // contributes its partial points; if analyze already added it,
                        // mCurrentStep is -1 and the add is skipped, so no billon is counted
                        // twice.
                        if (mCurrentStep != -1)
                            computeAndAddPercents();

                        // An average below the minimum raises a manipulation error, e.g. 150
                        // points over 3 steps is 50, an error if the minimum is 60; the zero check
                        // keeps the division from running when no steps are evaluated.
                        if (mEvalStepsCount != 0 && mPercentBillon / mEvalStepsCount < mMinValue)
                            mTool.addManipulationError(WFCouldPerformResultCode.CPRC_ACHIEVEMENT_TOO_BAD);

                        // Dropping the billon lets the next valid processed billon be picked up by
                        // the reset branch below.
                        mLastBillon = null;
                    }
                    else
                    {
                        // Initialisation des variables de controle
                        WFHeadrigBillon lLocalBillon = mTool.getProcessedBillon();
                        // Counters reset once per new valid billon, and the evaluated step count
                        // is read here, so it stays fixed while that billon is processed.
                        if (mLastBillon != lLocalBillon && lLocalBillon.isValid())
                        {
                            mCurrentStep = 0;
                            mEvalStepsCount = mTool.getConsignManager().getEvaluatedStepsCount();
                            mPercentBillon = 0f;
                            // -1 makes the first analyze call for this billon record the current
                            // cut quantity and evaluate the active step.
                            mLastCutQuantity = -1;
                            mLastBillon = lLocalBillon;
                        }

                        // Steps are scored only while cutting; the sample below is points over
                        // evaluated steps, negated during an evacuation step, e.g. 150 points over
                        // 2 steps samples 75, or -75 while evacuating.
                        if (mTool.getProcessedBillon().isCutting())
                            analyze(lLocalActiveStep);

                        // Calcul de la valeur
                        if (lLocalActiveStep.isEvacuation())
                            mVarResultObject.addValue((float)(-mPercentBillon / mEvalStepsCount));
                        else
                            mVarResultObject.addValue((float)(mPercentBillon / mEvalStepsCount));
                    }
                }
                else
                {
                    // With no active consign step a 0 sample is recorded.
                    mVarResultObject.addValue(0f);
                }
            }

            // The guide is refreshed even while the result variable is locked.
            manageGuide();

            return WFAnalyserResultsCode.WF_RC_NOTHING;
        }

        /// @see Analyzer.MbAAnalyzer
        protected void analyze(WFHeadrigConsignStep pStep)
        {
            // Runs once per change of the billon's cut quantity, so each new cut scores at most
            // one step.
            if (mLastBillon != null && mLastCutQuantity != mLastBillon.getCutQuantity())
            {
                mLastCutQuantity = mLastBillon.getCutQuantity();

                // Dosse cuts, rotation-only steps and evacuation steps earn no points and do not
                // advance mCurrentStep.
                if (pStep.getCutType() != WFCutContext.CC_DOSSE
                    && !pStep.isRotationOnly()
                    && !pStep.isEvacuation()
                    )
                {
                    // Position and rotation are judged independently: a cut within position
                    // tolerance but outside rotation tolerance earns 50 of its 100 points.
                    if (Mathf.Abs(mLastBillon.getCutPositionError(pStep.getCutSize(), mTool.getRefDistanceMM())) <= WFConstants.C_GLOBAL_POSITION_TOLERANCE)
                    {
                        Quarevo.Logger.MbLogger.LogInfo("Cut " + pStep.getCutSize() + "mm done");
                        mPercentBillon += 50d;
                    }
                    else
                        Quarevo.Logger.MbLogger.LogWarning("Cut " + pStep.getCutSize() + "mm is not within tolerance " + mLastBillon.getCutPositionError(pStep.getCutSize(), mTool.getRefDistanceMM()));

                    if (Mathf.Abs(mLastBillon.getOrientationError(pStep)) <= WFConstants.C_GLOBAL_ROTATION_TOLERANCE)
                    {
                        Quarevo.Logger.MbLogger.LogInfo("Rotation " + pStep.getRelativeAngle() + "deg done");
                        mPercentBillon += 50d;
                    }
                    else
                        Quarevo.Logger.MbLogger.LogWarning("Rotation " + pStep.getRelativeAngle() + "deg is not within tolerance " + mLastBillon.getOrientationError(pStep));

                    mCurrentStep++;
                }

                // After the last evaluated step the billon's average is added and mCurrentStep
                // returns to -1, e.g. 3 steps scoring 100, 100 and 50 add 250/3, about 83.3.
                if (mCurrentStep == mEvalStepsCount)
                {
                    mCurrentStep = -1;
                    computeAndAddPercents();
                }
                else
                {
                    Quarevo.Logger.MbLogger.LogInfo("Billon consign current success rate is " + mPercentBillon / mEvalStepsCount);
                }
            }
        }

        /// @see Analyzer.MbAAnalyzer
        protected void computeAndAddPercents()
        {
            // Adds the current billon's average; the logged overall rate divides by the expected
            // billon count, not by the number of billons finished so far.
            mTotalPercent += mPercentBillon / mEvalStepsCount;
            Quarevo.Logger.MbLogger.LogInfo("Billon consign success rate is " + mPercentBillon / mEvalStepsCount);
            Quarevo.Logger.MbLogger.LogInfo("Overall success rate is " + mTotalPercent / mBillonCounts);
        }

        /// @see Analyzer.MbAAnalyzer
        public override void clear()
        {
            // Averages over the expected billon count, e.g. per-billon rates 80 and 60 with a
            // count of 2 give 70; a billon never finished contributes 0, and a count of 0 gives a
            // score of 0.
            mVarResultObject.Score = (float)(mBillonCounts > 0 ? mTotalPercent / mBillonCounts : 0f); //Score between 0-100

            removeGuide();
        }

        #endregion

        #region Protected methods

        /// @see Analyzer.MbAAnalyzer
        protected void removeGuide()
        {
            if (mGuide != null)
            {
                mGuide.destroy();
                mGuide = null;
            }
        }

        /// @see Analyzer.MbAAnalyzer
        protected void manageGuide()
        {
            // The guide shows the current billon's running per-step average; it is created once,
            // then synchronized every frame.
            double lSuccessPercent = mPercentBillon / mEvalStepsCount;
            if (mGuide == null)
                mGuide = new WFAchievementRate(lSuccessPercent, mMinValue, mMaxValue, mLevel);

            mGuide.synchronize(lSuccessPercent, mMinValue, mMaxValue, mLevel);
        }

        #endregion
    }
}
