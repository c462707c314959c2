/*
 * Scores a trainee on a headrig sawing exercise, one analyzer per measured skill, each stepped by
 * `updateImpl` on every analysis update and returning a `WFAnalyserResultsCode`. Scored analyzers
 * push a sample into their `MbLearningVarSampling` while it is unlocked, report manipulation
 * errors to the shared `WFHeadrigG4Tool`, and set the final `Score` in `clear()`. Most of them
 * also keep a HUD guide that is built on first use, resynchronized on each update and destroyed by
 * `removeGuide`. The achievement-rate and yield analyzers are also driven by tool events
 * (`onNewBillon`, `onBillonCut`, `onBillonEvacuate`), so part of their state changes between
 * updates. The rest read the tool's current billon, cart and controller state each update and
 * return a result code for it.
 */
using Factory.Application;
using Factory.Application.Guides;
using Factory.Application.Guides.HUD;
using Factory.Exercise.HeadrigG4;
using UnityEngine;
using Factory.Analyzer;
using Quarevo;
using Quarevo.Analyzer;
using Quarevo.Logger;
using Quarevo.Vulcan.Object;
using System.Collections.Generic;
using TMPro;
namespace Factory.Exercise.HeadrigG4
{
    /// <summary>
    /// Rates how well each billon's evaluated consign steps are carried out. Each evaluated step
    /// can earn 100 points, 50 for cut position and 50 for rotation, so `mPercentBillon /
    /// mEvalStepsCount` is a percentage. The final score is `mTotalPercent` divided by the expected
    /// billon count.
    /// </summary>
    public class WFAchievementRateAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        //Overiding locals vars of MbLearningVar
        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxValue, mMinValue;
        protected WFHeadrigG4Tool mTool;

        /// <summary>
        /// Index of the evaluated step the next cut counts for, or -1 when no billon is in progress
        /// or its rate has already been added to `mTotalPercent`.
        /// </summary>
        protected int mCurrentStep;
        protected int mEvalStepsCount;
        protected int mLastCutQuantity;

        /// <summary>
        /// Points gathered for the current billon, up to 100 per evaluated step.
        /// </summary>
        protected double mPercentBillon;
        /// <summary>
        /// Sum of the per-billon percentages already closed, divided by `mBillonCounts` for the
        /// overall score.
        /// </summary>
        protected double mTotalPercent;
        protected double mBillonCounts;

        /// <summary>
        /// Last valid processed billon seen in `updateImpl`; cut quantities are read from it.
        /// </summary>
        protected WFHeadrigG4Billon mLastBillon;

        protected WFAchievementRate mGuide;

        public WFAchievementRateAnalyzer(MbLearningVar pVar, WFHeadrigG4Tool pTool, MbLearningVarSampling pVarResultObject, int pBillonCounts, MbExerciseLevel pLevel)
        : base(MbAnalyzerID.MAID_0, pVar.UId)
        {
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;
            mMinValue = pVar.Min;
            mTool = pTool;

            mBillonCounts = pBillonCounts;

            // -1 stops the first `NewBillonToAnalyse` call from adding a rate for a billon that
            // never existed.
            mCurrentStep = -1;

            MbLogger.LogInfo("Created a WFAchievementRateAnalyser with parameters " + mMinValue + " - " + mMaxValue + " " + WFConstants.C_SI_PERCENT);

            // Starting a new billon closes out the previous one, so this handler must run before
            // the new billon's steps are analyzed.
            mTool.onNewBillon += NewBillonToAnalyse;
        }

        protected void NewBillonToAnalyse(WFHeadrigG4Billon billon)
        {
            // If the previous billon's steps did not all complete, its partial rate is still added
            // to the total here. If they did complete, `analyze` already added it and reset the
            // step to -1, so it is not counted twice.
            if (mCurrentStep != -1)
            {
                computeAndAddPercents();
            }

            // This check still reads the previous billon's points and step count, because they are
            // only reset below. For example, 120 points over 2 steps is 60, which raises the error
            // when the minimum is 70. On the first billon the count is 0 and the check is skipped.
            if (mEvalStepsCount != 0 && mPercentBillon / mEvalStepsCount < mMinValue)
            {
                mTool.addManipulationError(WFCouldPerformResultCode.CPRC_ACHIEVEMENT_TOO_BAD);
            }

            mCurrentStep = 0;

            // Only the steps the consign manager evaluates count, so rotation-only and evacuation
            // steps do not dilute the rate.
            mEvalStepsCount = mTool.getConsignManager().getEvaluatedStepsCount();

            mPercentBillon = 0;
            // -1 never matches a real cut quantity, so the first cut of the new billon is always
            // analyzed.
            mLastCutQuantity = -1;
            mLastBillon = null;
        }

        protected override long updateImpl(WFExerciseContext pContext)
        {
            if(mVarResultObject.IsLocked == false)
            {
                WFHeadrigG4ConsignStep step = mTool.getConsignManager().getActiveStep();

                if (step != null)
                {
                    WFHeadrigG4Billon billon = mTool.getProcessedBillon();
                    // Invalid billons do not replace the tracked one, so `analyze` keeps reading
                    // the last valid billon.
                    if (mLastBillon != billon && billon.isValid())
                    {
                        mLastBillon = billon;
                    }
                    if (mTool.getProcessedBillon().isCutting())
                    {
                        analyze(step);
                    }
                    // During an evacuation step the running rate is recorded negated.
                    if (step.isEvacuation())
                    {
                        mVarResultObject.addValue((float)(-mPercentBillon / mEvalStepsCount));
                    }
                    else
                    {
                        mVarResultObject.addValue((float)(mPercentBillon / mEvalStepsCount));
                    }
                }
                else
                {
                    // Frames with no active consign step record 0.
                    mVarResultObject.addValue(0);
                }
            }
            // The guide is refreshed even while the sample is locked, so the HUD keeps showing the
            // current rate.
            manageGuide();

            return WFAnalyserResultsCode.WF_RC_NOTHING;
        }

        protected void analyze(WFHeadrigG4ConsignStep pStep)
        {
            // A step is scored once per change in cut quantity, not once per frame. The billon
            // must already be tracked.
            if (mLastBillon != null && mLastCutQuantity != mLastBillon.getCutQuantity())
            {
                mLastCutQuantity = mLastBillon.getCutQuantity();
                // Rotation-only and evacuation steps neither earn points nor advance
                // `mCurrentStep`, but they can still close the billon below.
                if (!pStep.isRotationOnly() && !pStep.isEvacuation())
                {
                    float actualPositionError = mLastBillon.getCutPositionError(pStep.getCutSize(), mTool.getRefDistanceMM());
                    // Dosse steps earn the position points whatever the error. Other steps need
                    // the absolute error within the global tolerance.
                    if (Mathf.Abs(actualPositionError) <= WFConstants.C_GLOBAL_POSITION_TOLERANCE || pStep.isDosse())
                    {
                        MbLogger.LogInfo("Cut " + pStep.getCutSize() + "mm done (tolerance " + actualPositionError * WFConstants.C_UNITY_TO_MM + "mm)");
                        mPercentBillon += 50;
                    }
                    else
                    {
                        MbLogger.LogWarning("Cut " + pStep.getCutSize() + "mm is not within tolerance " + actualPositionError * WFConstants.C_UNITY_TO_MM + "mm");
                    }
                    float actualRotationError = mLastBillon.getOrientationError(pStep);
                    // Same rule for rotation: within the global rotation tolerance, or any dosse
                    // step, earns the other 50 points.
                    if (Mathf.Abs(actualRotationError) <= WFConstants.C_GLOBAL_ROTATION_TOLERANCE || pStep.isDosse())
                    {
                        MbLogger.LogInfo("Rotation " + pStep.getRelativeAngle() + "deg done (tolerance " + actualRotationError + "deg)");
                        mPercentBillon += 50;
                    }
                    else
                    {
                        MbLogger.LogWarning("Rotation " + pStep.getRelativeAngle() + "deg is not within tolerance " + actualRotationError + "deg");
                    }
                    mCurrentStep = mCurrentStep + 1;
                }
                // After the last evaluated step, the billon's rate is added once and the step is
                // set to -1 so `NewBillonToAnalyse` does not add it again. For example, 4 steps
                // with one position miss gives 350 / 4 = 87.5 added to the total.
                if (mCurrentStep == mEvalStepsCount)
                {
                    mCurrentStep = -1;
                    computeAndAddPercents();
                }
                else
                {
                    MbLogger.LogInfo("Billon consign current success rate is " + mPercentBillon / mEvalStepsCount);
                }
            }
        }

        /// <summary>
        /// Adds the current billon's percentage to the running total and logs both the billon rate
        /// and the overall rate so far.
        /// </summary>
        protected void computeAndAddPercents()
        {
            mTotalPercent += (mPercentBillon / mEvalStepsCount);
            MbLogger.LogInfo("Billon consign success rate is " + (mPercentBillon / mEvalStepsCount));
            MbLogger.LogInfo("Overall success rate is " + (mTotalPercent / mBillonCounts));
        }

        public override void clear()
        {
            // Dividing by the expected billon count rather than the number completed makes billons
            // that were never processed count as 0. With 3 expected and totals of 90 and 80, the
            // score is 170 / 3 ≈ 56.7.
            mVarResultObject.Score = (mBillonCounts > 0) ? (float)(mTotalPercent / mBillonCounts) : 0;
            removeGuide();
        }

        /// <summary>
        /// Shows the current billon's running percentage against the min and max of the learning
        /// variable. The guide is created on the first call and synchronized on every call.
        /// </summary>
        protected void manageGuide()
        {
            double pPercent = mPercentBillon / ((float)mEvalStepsCount);
            if (mGuide == null)
            {
                mGuide = new WFAchievementRate(pPercent, mMinValue, mMaxValue, mLevel);
            }

            mGuide.synchronize(pPercent, mMinValue, mMaxValue, mLevel);
        }

        protected void removeGuide()
        {
            if (mGuide != null)
            {
                mGuide.destroy();
                mGuide = null;
            }
        }
    }

    /// <summary>
    /// Checks how the billon is turned before its first cut. It records the wrapped orientation
    /// error once per billon, raises `CPRC_WRONG_ORIENTATION` when the error is outside ±max, and
    /// shows a 3D rotation guide while the billon rotates on the cart.
    /// </summary>
    public class WFBillonOrientationAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        //Overiding locals vars of MbLearningVar
        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxValue;
        protected WFHeadrigG4Tool mTool;

        /// <summary>
        /// Set once any billon is out of tolerance and never cleared, so one mistake makes the
        /// score 0.
        /// </summary>
        protected bool mError;

        //Guides to represent orders
        protected WFBillonOrientation m3DGuide;
        /// <summary>
        /// Angle guide, created in `manageGuide` and destroyed only in `clear`.
        /// </summary>
        protected WFAngle mGuide;
        /// <summary>
        /// Billon whose first cutting frame has already been checked, so each billon is judged
        /// once.
        /// </summary>
        protected WFHeadrigG4Billon mLastBillon;

        public WFBillonOrientationAnalyzer(MbLearningVar pVar, WFHeadrigG4Tool pTool, MbLearningVarSampling pVarResultObject, MbExerciseLevel pLevel)
        : base(MbAnalyzerID.MAID_0, pVar.UId)
        {
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;
            mTool = pTool;

            MbLogger.LogInfo("Created a WFBillonOrientationAnalyzer with parameters " + mMaxValue);
        }

        protected override long updateImpl(WFExerciseContext pContext)
        {
            if(mVarResultObject.IsLocked == false)
            {
                // Every frame other than the check frame records 0, so the sample shows a single
                // spike per billon.
                var billonOrientationVarValue = 0.0;
                var currentBillon = mTool.getProcessedBillon();
                if (currentBillon != null && currentBillon.isCutting() && mLastBillon != currentBillon)
                {
                    mLastBillon = currentBillon;
                    // The orientation counts only if the billon has no cuts yet on the frame it
                    // starts cutting.
                    if (mLastBillon.getCutQuantity() == 0)
                    {
                        billonOrientationVarValue = mTool.getBillonOrientationError();
                        // Maps errors above 180 into the negative half-turn, so 270 becomes -90
                        // and is compared as a 90-degree error the other way.
                        if (billonOrientationVarValue > 180.0)
                        {
                            billonOrientationVarValue = -360.0 + billonOrientationVarValue;
                        }

                        if (billonOrientationVarValue < -mMaxValue || billonOrientationVarValue > mMaxValue)
                        {
                            mTool.addManipulationError(WFCouldPerformResultCode.CPRC_WRONG_ORIENTATION);
                            mError = true;
                        }
                    }
                }

                mVarResultObject.addValue((float)billonOrientationVarValue);
            }
            manageGuide();

            return WFAnalyserResultsCode.WF_RC_NOTHING;
        }

        public override void clear()
        {
            mVarResultObject.Score = mError ? 0 : 100;
            removeGuide();

            // `removeGuide` only handles the 3D guide, so the angle guide is destroyed separately
            // here.
            if (mGuide != null)
            {
                mGuide.destroy();
                mGuide = null;
            }
        }

        /// <summary>
        /// Expert level, a missing billon, or a billon off the cart removes the 3D guide. Otherwise
        /// the 3D guide is kept in step with the live orientation error while the billon rotates
        /// and removed when it stops.
        /// </summary>
        protected void manageGuide()
        {
            WFHeadrigG4Billon processedBillon = mTool.getProcessedBillon();

            if (mGuide == null)
            {
                mGuide = new WFAngle();
            }

            if (processedBillon == null || mLevel == MbExerciseLevel.EXPERT || !processedBillon.isOnCart())
            {
                removeGuide();
                return;
            }

            bool pAddAngleGuide = true;

            // Advanced level still gets the 3D guide but without the angle overlay.
            if (mLevel == MbExerciseLevel.ADVANCED)
            {
                pAddAngleGuide = false;
            }

            if (processedBillon.isRotating())
            {
                if (m3DGuide == null)
                {
                    m3DGuide = new WFBillonOrientation(processedBillon.getGameObject(), mTool.getBillonOrientationError(), mMaxValue, pAddAngleGuide, mTool.getStation().getLayout());
                }
                m3DGuide.synchronize(processedBillon.getGameObject(), mTool.getBillonOrientationError(), mMaxValue, pAddAngleGuide);
            }
            else
            {
                removeGuide();
            }
        }

        protected void removeGuide()
        {
            if (m3DGuide != null)
            {
                m3DGuide.destroy();
                m3DGuide = null;
            }
        }
    }

    /// <summary>
    /// Watches cart speed while cutting. Going over the maximum raises `CPRC_CART_TOO_QUICK` at
    /// most once per cutting phase and sets a sticky error that makes the final score 0.
    /// </summary>
    public class WFCartSpeedAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        //Overiding locals vars of MbLearningVar
        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxSpeedValue, mRefSpeedValue, mMinSpeedValue;
        protected WFHeadrigG4Tool mTool;

        /// <summary>
        /// Sticky across the whole exercise; only `clear` reads it.
        /// </summary>
        protected bool mError;

        protected WFCartSpeed mGuide;
        /// <summary>
        /// Limits the manipulation error to one per cutting phase; it is reset whenever the billon
        /// is not being cut.
        /// </summary>
        protected bool mWarningThrew;

        public WFCartSpeedAnalyzer(MbLearningVar pVar, WFHeadrigG4Tool pTool, MbLearningVarSampling pVarResultObject, MbExerciseLevel pLevel)
        : base(MbAnalyzerID.MAID_0, pVar.UId)
        {
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxSpeedValue = pVar.Max;
            mRefSpeedValue = pVar.Target;
            mMinSpeedValue = pVar.Min;
            mTool = pTool;

            MbLogger.LogInfo("Created a WFCartSpeedAnalyzer with max speed " + mMaxSpeedValue + " and min speed " + mMinSpeedValue);

        }

        protected override long updateImpl(WFExerciseContext pContext)
        {
            long analyzerResult = WFAnalyserResultsCode.WF_RC_NOTHING;

            var cartSpeed = mTool.getCartSpeed();

            if (mVarResultObject.IsLocked == false)
            {
                // Expects the tool to have a processed billon on every unlocked update.
                if (mTool.getProcessedBillon().isCutting())
                {
                    if (cartSpeed > mMaxSpeedValue && !mWarningThrew)
                    {
                        mTool.addManipulationError(WFCouldPerformResultCode.CPRC_CART_TOO_QUICK);
                        mWarningThrew = true;
                        mError = true;
                    }
                }
                else
                {
                    // Outside cutting the speed is recorded negated, and the once-per-cut warning
                    // is rearmed.
                    cartSpeed = -cartSpeed;
                    mWarningThrew = false;
                }
                mVarResultObject.addValue((float)cartSpeed);
            }
            manageGuide();

            return analyzerResult;
        }

        public override void clear()
        {
            mVarResultObject.Score = mError ? 0 : 100;
            removeGuide();
        }

        protected void manageGuide()
        {
            // The guide uses the raw cart speed, unaffected by the negation applied to the sample.
            double pLevelVal = mTool.getCartSpeed();
            if (mGuide == null)
            {
                mGuide = new WFCartSpeed(pLevelVal, mMinSpeedValue, mRefSpeedValue, mMaxSpeedValue, mLevel, mTool.getCartSpeedUnit());
            }
            mGuide.synchronize(pLevelVal, mMinSpeedValue, mRefSpeedValue, mMaxSpeedValue, mLevel, mTool.getCartSpeedUnit());
        }

        protected void removeGuide()
        {
            if (mGuide != null)
            {
                mGuide.destroy();
                mGuide = null;
            }
        }

    }

    /// <summary>
    /// Tracks the tool's manipulation error count, which the other analyzers raise, and turns the
    /// final count into a score against the learning variable's target and max.
    /// </summary>
    public class WFErrManipAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        //Overiding locals vars of MbLearningVar
        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        /// <summary>
        /// `mValue` is the target error count, taken from the variable's Target.
        /// </summary>
        protected double mMaxValue, mValue;
        protected WFHeadrigG4Tool mTool;

        protected WFErrorCount mGuide;

        public WFErrManipAnalyzer(MbLearningVar pVar, WFHeadrigG4Tool pTool, MbLearningVarSampling pVarResultObject, MbExerciseLevel pLevel)
        : base(MbAnalyzerID.MAID_0, pVar.UId)
        {
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;
            mValue = pVar.Target;
            mTool = pTool;

            MbLogger.LogInfo("Created a WFErrManipAnalyser with parameters " + mMaxValue + " and value " + mValue);
        }

        protected override long updateImpl(WFExerciseContext pContext)
        {
            long analyzerResult = WFAnalyserResultsCode.WF_RC_NOTHING;
            // The sample is the running error count, not a per-frame increment.
            mVarResultObject.addValue(mTool.getManipulationErrorsCount());
            manageGuide();

            return analyzerResult;
        }

        public override void clear()
        {
            double num = 0;
            int manipulationErrorsCount = mTool.getManipulationErrorsCount();
            // At or above the max error count the score stays 0.
            if (manipulationErrorsCount < mMaxValue)
            {
                if (manipulationErrorsCount <= mValue)
                {
                    // At or under the target, the score runs from 100 down to 90. For example,
                    // with a target of 4 and 2 errors the score is 90 + 2/4·10 = 95. A target of 0
                    // scores 100.
                    num = mValue > 0 ? 90 + (((mValue - manipulationErrorsCount) / mValue) * 10) : 100;
                }
                else
                {
                    // Above the target this simplifies to (max - count) / (max - target + 1) *
                    // 100. With max 10, target 4 and 6 errors: (7 - 3) / 7 * 100 ≈ 57.1. One error
                    // over the target scores just under 100 minus 100 / (max - target + 1).
                    num = (((mMaxValue - mValue + 1) - (manipulationErrorsCount + 1 - mValue)) / (mMaxValue - mValue + 1)) * 100;
                }
            }

            mVarResultObject.Score = (float)num;
            removeGuide();
        }

        protected void manageGuide()
        {
            if (mGuide == null)
            {
                // The guide shows the current count against the max, truncated to an integer.
                mGuide = new WFErrorCount(mTool.getManipulationErrorsCount(), (int)mMaxValue, mLevel);
            }
            mGuide.synchronize(mTool.getManipulationErrorsCount(), (int)mMaxValue, mLevel);
        }

        protected void removeGuide()
        {
            if (mGuide != null)
            {
                mGuide.destroy();
                mGuide = null;
            }
        }
    }

    /// <summary>
    /// Flags cart movement against the current cut direction by comparing the cart's x position
    /// between consecutive cutting frames. It returns `WF_RC_CHANGING_CUT_DIRECTION` for each frame
    /// it sees this and records no manipulation error.
    /// </summary>
    public class WFCutChangingDirectionAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        protected WFHeadrigG4Tool mTool;
        /// <summary>
        /// Cart position on the previous cutting frame, or `Vector3.zero` when there is none yet.
        /// </summary>
        protected Vector3 mLastCartPosition;

        public WFCutChangingDirectionAnalyzer(WFHeadrigG4Tool pTool)
        : base(MbAnalyzerID.MAID_0, "WFCutChangingDirectionAnalyzer")
        {
            mTool = pTool;
            mLastCartPosition = mTool.getCart3dPosition();
            MbLogger.LogInfo("Created a WFCutChangingDirectionAnalyzer");
        }

        protected override long updateImpl(WFExerciseContext pContext)
        {
            long analyzerResult = WFAnalyserResultsCode.WF_RC_NOTHING;

            if (mTool.getProcessedBillon().isCutting())
            {
                // `Vector3.zero` marks "no previous position", so the first cutting frame only
                // stores the position and compares nothing.
                if (mLastCartPosition == Vector3.zero)
                {
                    mLastCartPosition = mTool.getCart3dPosition();
                }
                else
                {
                    Vector3 currentPos = mTool.getCart3dPosition();
                    // The difference is previous minus current, so a negative x means the cart
                    // moved towards +x since the last frame.
                    Vector3 diff = mLastCartPosition - currentPos;
                    float x = diff.x;

                    // `&&` binds tighter than `||`: it fires when x < 0 during a backward cut or x
                    // > 0 during a forward cut.
                    if (x < 0 && mTool.getProcessedBillon().isCuttingBackward() ||
                        x > 0 && mTool.getProcessedBillon().isCuttingForward())
                    {
                        analyzerResult = WFAnalyserResultsCode.WF_RC_CHANGING_CUT_DIRECTION;
                    }

                    mLastCartPosition = currentPos;
                }
            }
            else
            {
                // Leaving the cut clears the reference, so the next cut starts fresh.
                mLastCartPosition = Vector3.zero;
            }

            return analyzerResult;
        }

    }

    /// <summary>
    /// Raises `CPRC_CUT_STARTED_WHILE_CONIC_NOT_ACTIVE` once per cutting phase when a cut runs
    /// while the tool says the conic billon button is required. It never returns a result code of
    /// its own.
    /// </summary>
    public class WFCutConicBillonAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        protected WFHeadrigG4Tool mTool;
        /// <summary>
        /// Set after the error is sent and cleared when cutting stops, so each cut can raise it
        /// once.
        /// </summary>
        protected bool m_ErrorSent;

        public WFCutConicBillonAnalyzer(WFHeadrigG4Tool pTool)
        : base(MbAnalyzerID.MAID_0, "WFCutConicBillonAnalyzer")
        {
            mTool = pTool;
            MbLogger.LogInfo("Created a WFCutConicBillonAnalyzer");
        }

        protected override long updateImpl(WFExerciseContext pContext)
        {
            long analyzerResult = WFAnalyserResultsCode.WF_RC_NOTHING;

            if (mTool.getProcessedBillon().isCutting())
            {
                if (!m_ErrorSent && mTool.m_ConicBillonButtonRequired)
                {
                    m_ErrorSent = true;
                    mTool.addManipulationError(WFCouldPerformResultCode.CPRC_CUT_STARTED_WHILE_CONIC_NOT_ACTIVE);
                    return analyzerResult;
                }
            }
            else
            {
                m_ErrorSent = false;
            }
            return analyzerResult;
        }

    }

    /// <summary>
    /// Tracks the sequence after a forward cut. When the cart comes back, the caisson of the first
    /// active borne must have moved off the position it held during that cut before the saw passes
    /// again. A backward cut with the caisson past the reference returns
    /// `WF_RC_WRONG_CUT_DIRECTION` on every frame. An unshifted caisson raises
    /// `CPRC_MUST_SHIFT_CAISSON_AFTER_SAW` once per cycle.
    /// </summary>
    public class WFCutDirectionAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        protected WFHeadrigG4Tool mTool;
        /// <summary>
        /// Caisson animation position captured when the forward cut starts.
        /// </summary>
        protected float mLastCutReference;
        /// <summary>
        /// True from the start of a forward cut until the billon is back before the blade and not
        /// cutting.
        /// </summary>
        protected bool mCuttedForward;
        protected bool mWarningThrew;

        public WFCutDirectionAnalyzer(WFHeadrigG4Tool pTool)
        : base(MbAnalyzerID.MAID_0, "WFCutDirectionAnalyzer")
        {
            mTool = pTool;
            mLastCutReference = 0;
            MbLogger.LogInfo("Created a WFCutDirectionAnalyzer");
        }

        protected override long updateImpl(WFExerciseContext pContext)
        {
            WFHeadrigG4Billon billon = mTool.getProcessedBillon();
            // Nothing is checked unless a billon sits on the cart.
            if (billon != null && billon.isOnCart())
            {
                // Only the first forward-cutting frame records the reference, so later caisson
                // moves during the same cut do not shift it.
                if (!mCuttedForward && billon.isCuttingForward())
                {
                    mCuttedForward = true;
                    mLastCutReference = mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.getPosition();
                }
                // The checks apply only on the return trip after a forward cut.
                if (mCuttedForward && mTool.CartElement.isMovingBackward())
                {
                    if (billon.isCuttingBackward())
                    {
                        // A positive offset from the reference means the caisson has moved past
                        // it. Cutting backward there returns the wrong-direction code on each such
                        // frame, without recording a manipulation error.
                        if (mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.getPosition() - mLastCutReference > 0)
                        {
                            return WFAnalyserResultsCode.WF_RC_WRONG_CUT_DIRECTION;
                        }
						// Only the first warning in a cycle returns the shift code. Later frames
						// fall through to `WF_RC_NOTHING`.
						if (!mWarningThrew) // log throw if not already sent
						{
                        	mTool.addManipulationError(WFCouldPerformResultCode.CPRC_MUST_SHIFT_CAISSON_AFTER_SAW);
                        	mWarningThrew = true;
                        	return WFAnalyserResultsCode.WF_RC_MUST_SHIFT_CAISSON_AFTER_SAW;
						}

                    }
                    else if (billon.isOverOrFrontOfBlade() && mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.Animation.isAtPosition(mLastCutReference) && !billon.isCuttingForward())
                    {
						// The billon is at or beyond the blade on the way back with the caisson
						// still at the forward-cut position, which is the same fault without a
						// backward cut.
						if (!mWarningThrew) // log throw if not already sent
						{
                        	mTool.addManipulationError(WFCouldPerformResultCode.CPRC_MUST_SHIFT_CAISSON_AFTER_SAW);
                        	mWarningThrew = true;
                        	return WFAnalyserResultsCode.WF_RC_MUST_SHIFT_CAISSON_AFTER_SAW;
						}
                    }
                    else if (!billon.isCutting() && billon.isBeforeBlade())
                    {
                        mCuttedForward = false;
                        mWarningThrew = false;
                    }
                }
            }
            return WFAnalyserResultsCode.WF_RC_NOTHING;
        }
    }

    /// <summary>
    /// Maps cut-time hazards to result codes. A claw touching the blade takes priority. Otherwise
    /// the first controller reporting a blocking code, in the fixed order below, decides the
    /// result. Only three blocking codes produce a result; any other gives `WF_RC_NOTHING`.
    /// </summary>
    public class WFCutMiscAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        protected WFHeadrigG4Tool mTool;

        public WFCutMiscAnalyzer(WFHeadrigG4Tool pTool)
        : base(MbAnalyzerID.MAID_0, "WFCutMiscAnalyzer")
        {
            mTool = pTool;
            MbLogger.LogInfo("Created a WFCutMiscAnalyzer");
        }

        protected override long updateImpl(WFExerciseContext pContext)
        {
            long analyzerResult = WFAnalyserResultsCode.WF_RC_NOTHING;

            if (mTool.isSomeClawsCollideBlade())
            {
                // When the billon is on the cart and some claw is in a strong horizontal position,
                // the result suggests trying the weak setting.
                if (mTool.getProcessedBillon().isOnCart() && mTool.isSomeClawsHorizontalPosStrong())
                {
                    analyzerResult = WFAnalyserResultsCode.WF_RC_CLAWS_CUTTING_TRY_WEAK;
                }
                else
                {
                    analyzerResult = WFAnalyserResultsCode.WF_RC_CLAWS_CUTTING;
                }
            }
            else
            {
                // `CPRC_NONE` is used when no controller is blocking, and the switch leaves the
                // result at nothing.
                WFCouldPerformResultCode dataCode = WFCouldPerformResultCode.CPRC_NONE;
                // The order matters: only the first controller with a blocking code is read, even
                // if several report one.
                if (mTool.mCartCaissonController.hasBlockingResultCode())
                {
                    dataCode = mTool.mCartCaissonController.getBlockingResultCode();
                }
                else if (mTool.mDischargeAreaController.hasBlockingResultCode())
                {
                    dataCode = mTool.mDischargeAreaController.getBlockingResultCode();
                }
                else if (mTool.mCartRotateController.hasBlockingResultCode())
                {
                    dataCode = mTool.mCartRotateController.getBlockingResultCode();
                }
                else if (mTool.mCartClawsController.hasBlockingResultCode())
                {
                    dataCode = mTool.mCartClawsController.getBlockingResultCode();
                }
                else if (mTool.mProvisionController.hasBlockingResultCode())
                {
                    dataCode = mTool.mProvisionController.getBlockingResultCode();
                }
                else if (mTool.mCartMoveController.hasBlockingResultCode())
                {
                    dataCode = mTool.mCartMoveController.getBlockingResultCode();
                }
                else if (mTool.mDivisionController.hasBlockingResultCode())
                {
                    dataCode = mTool.mDivisionController.getBlockingResultCode();
                }
                else if (mTool.mBladeController.hasBlockingResultCode())
                {
                    dataCode = mTool.mBladeController.getBlockingResultCode();
                }

                switch (dataCode)
                {
                    // Moving or shifting the caisson during a cut both map to the same result.
                    case WFCouldPerformResultCode.CPRC_CANT_MOVE_CAISSON_WHILE_CUTTING:
                    case WFCouldPerformResultCode.CPRC_CANT_SHIFT_CAISSON_WHILE_CUTTING:
                        {
                            analyzerResult = WFAnalyserResultsCode.WF_RC_CANT_USE_CAISSON_WHILE_CUTTING;
                            break;
                        }
                    case WFCouldPerformResultCode.CPRC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN:
                        {
                            analyzerResult = WFAnalyserResultsCode.WF_RC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN;
                            break;
                        }
                }
            }
            return analyzerResult;

        }

    }

    /// <summary>
    /// Measures how long each billon stays on the cart without being cut and marks an error once
    /// the time goes over the maximum. Any overrun makes the final score 0.
    /// </summary>
    public class WFSawingOffAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        //Overiding locals vars of MbLearningVar
        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected WFHeadrigG4Tool mTool;
        protected double mMaxValue;

        /// <summary>
        /// Idle time in milliseconds for the current billon.
        /// </summary>
        protected long mSawingOffTime;
        /// <summary>
        /// Execution time at the end of the last unlocked update. Each update adds the time elapsed
        /// since then.
        /// </summary>
        protected long mLastUpdateTime;

        protected WFSawingOff mGuide;

        protected WFHeadrigG4Billon mLastBillon;

        protected bool mError;

        public WFSawingOffAnalyzer(MbLearningVar pVar, WFHeadrigG4Tool pTool, MbLearningVarSampling pVarResultObject, MbExerciseLevel pLevel)
        : base(MbAnalyzerID.MAID_0, pVar.UId)
        {
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;
            mTool = pTool;

            // Starting the clock at construction keeps the first update from adding the whole
            // execution time so far.
            mLastUpdateTime = MbUtilities.GetExecutionTime();
            MbLogger.LogInfo("Created a WFSawingOffAnalyzer with parameters " + mMaxValue + " seconds");
            // Converted from seconds to milliseconds after logging, so the log shows the
            // configured seconds.
            mMaxValue = mMaxValue * 1000;
        }

        protected override long updateImpl(WFExerciseContext pContext)
        {
            if(mVarResultObject.IsLocked == false)
            {
                WFHeadrigG4Billon newBillon = mTool.getProcessedBillon();
                // A new processed billon restarts its idle time at 0.
                if (mLastBillon != newBillon)
                {
                    mSawingOffTime = 0;
                    mLastBillon = newBillon;
                }

                // Time counts only while the billon is on the cart and not being cut.
                if (!newBillon.isCutting() && newBillon.isOnCart())
                {
                    mSawingOffTime += MbUtilities.GetExecutionTimeSince(mLastUpdateTime);
                }
                // The sample is in seconds, while the comparison and the guide use milliseconds.
                mVarResultObject.addValue((float)(mSawingOffTime / 1000.0));
                
                if (mSawingOffTime > mMaxValue && !mError)
                {
                    mError = true;
                }
                mLastUpdateTime = MbUtilities.GetExecutionTime();
            }
            manageGuide();

            return WFAnalyserResultsCode.WF_RC_NOTHING;
        }

        public override void clear()
        {
            mVarResultObject.Score = mError ? 0 : 100;
            removeGuide();
        }

        protected void manageGuide()
        {
            if (mGuide == null)
            {
                mGuide = new WFSawingOff(mSawingOffTime, mMaxValue, mLevel);
            }
            mGuide.synchronize(mSawingOffTime, mMaxValue, mLevel);
        }

        protected void removeGuide()
        {
            if (mGuide != null)
            {
                mGuide.destroy();
                mGuide = null;
            }
        }
    }

    /// <summary>
    /// Estimates how much of each billon's volume ends up as counted scrap and scores the average
    /// over all billons. Volumes come from tool events: a new billon registers its initial volume,
    /// and each cut or evacuation adds 0.65 of the scrap mesh volume. Dosse and retake cuts are
    /// left out.
    /// </summary>
    public class WFYieldAnalyzer : MbAAnalyzer<WFExerciseContext>
    {
        //Overiding locals vars of MbLearningVar
        private const float __LOSS_MULTIPLIER = 0.65f;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxValue, mTarget, mMinValue;
        protected WFHeadrigG4Tool mTool;

        protected WFYield mGuide;

        protected WFBillon m_CurrentBillon;
        /// <summary>
        /// One entry per billon, added when the tool announces the billon. Cut and evacuation
        /// events look up their scrap's parent billon here.
        /// </summary>
        protected Dictionary<WFBillon, BillonsYieldData> m_Results = new Dictionary<WFBillon, BillonsYieldData>();

        public WFYieldAnalyzer(MbLearningVar pVar, WFHeadrigG4Tool pTool, MbLearningVarSampling pVarResultObject)
        : base(MbAnalyzerID.MAID_0, pVar.UId)
        {
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;
            mTarget = pVar.Target;
            mMinValue = pVar.Min;
            mTool = pTool;

            MbLogger.LogInfo("Created a WFAchievementRateAnalyser with parameters " + mMinValue + " - " + mMaxValue + " " + WFConstants.C_SI_PERCENT);

            mTool.onNewBillon += NewBillonToAnalyse;
            mTool.onBillonCut += BillonCut;
            mTool.onBillonEvacuate += BillonEvacuate;
        }

        protected void AddScrap(WFBillonScrapComponent scrap)
        {
            // Scraps from dosse and retake cuts, and null scraps, add nothing.
            if (scrap != null && scrap.CutType != WFCutContext.CC_DOSSE && scrap.CutType != WFCutContext.CC_RETAKE)
            {
                m_Results[scrap.parentBillon].AddCutVolume(scrap.GetComponent<MeshFilter>().GetMeshVolume(true) * __LOSS_MULTIPLIER);
                // After each added volume, the billon's updated percentage is passed on to the
                // tool's cut result for that billon, if there is one.
                mTool.GetBillonCutResult(scrap.parentBillon)?.SetYieldResult(m_Results[scrap.parentBillon].yieldPercentage);
            }
        }

        protected void BillonEvacuate(WFHeadrigG4Billon billon)
        {
            // The evacuated piece's own scrap component is counted, using its mesh volume like a
            // cut scrap.
            WFBillonScrapComponent scrap = billon.getGameObject().GetComponent<WFBillonScrapComponent>();
            AddScrap(scrap);
            mTool.GetBillonCutResult(scrap.parentBillon)?.SetYieldResult(m_Results[scrap.parentBillon].yieldPercentage);
        }

        protected void BillonCut(WFHeadrigG4Billon billon)
        {
            AddScrap(billon.lastScrap);
        }

        protected void NewBillonToAnalyse(WFHeadrigG4Billon billon)
        {
            // `Dictionary.Add` throws if the same billon is announced twice.
            m_Results.Add(billon.billon, new BillonsYieldData(billon.GetDefaultMeshVolume()));
            m_CurrentBillon = billon.billon;
        }
        
        protected override long updateImpl(WFExerciseContext pContext)
        {
            manageGuide();

            return WFAnalyserResultsCode.WF_RC_NOTHING;
        }

        public override void clear()
        {
            // Scored linearly between min and target. With min 20, target 60 and an average of 50,
            // the score is (50 - 20) / 40 * 100 = 75. Below min gives 0 and above target gives
            // 100.
            float yield = GetSumResultsPercentage();
            mVarResultObject.Score = yield < mMinValue ? 0 : 
                yield > mTarget ? 100 : (float)((yield - mMinValue) / (mTarget - mMinValue) * 100);
            removeGuide();
        }

        /// <summary>
        /// Plain average of the per-billon percentages, so each billon weighs the same whatever its
        /// size.
        /// </summary>
        protected float GetSumResultsPercentage()
        {
            float result = 0;
            List<WFBillon> keys = new List<WFBillon>(m_Results.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                result += m_Results[keys[i]].yieldPercentage;
            }
            result /= m_Results.Count;
            return result;
        }

        protected void manageGuide()
        {
            // Shows the current billon's percentage. It relies on `NewBillonToAnalyse` having
            // already added an entry for that billon.
            double pPercent = m_Results[m_CurrentBillon].yieldPercentage;
            if (mGuide == null)
            {
                mGuide = new WFYield(pPercent, mMinValue, mMaxValue);
            }

            mGuide.synchronize(pPercent, mMinValue, mMaxValue);
        }

        protected void removeGuide()
        {
            if (mGuide != null)
            {
                mGuide.destroy();
                mGuide = null;
            }
        }

        /// <summary>
        /// Volumes for one billon. The percentage is recomputed on each addition.
        /// </summary>
        protected class BillonsYieldData
        {
            float m_InitialVolume;
            float m_CutVolume;
            float m_YieldPercentage;

            public BillonsYieldData(float initialVolume)
            {
                m_InitialVolume = initialVolume;
            }

            public float initialVolume { get { return m_InitialVolume; } }
            public float cutVolume { get { return m_CutVolume; } }
            public float yieldPercentage { get { return m_YieldPercentage; } }

            public void AddCutVolume(float volume)
            {
                m_CutVolume += volume;
                // For example, an initial volume of 2.0 with 0.65 added gives 0.65 / 2.0 * 100 =
                // 32.5.
                m_YieldPercentage = m_CutVolume / initialVolume * 100;
            }
        }
    }
}
