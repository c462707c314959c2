/*
 * Checks that the tool's billon orientation error stays within plus or minus mMaxValue degrees
 * when cutting starts, and drives the orientation guides. updateImpl checks each processed billon
 * at most once: on the first frame it is seen cutting, and only when no cut has been recorded yet.
 * A violation adds a manipulation error and sets mError for the rest of the exercise. manageGuide
 * runs every frame: it creates the HUD angle object once and shows the 3D orientation guide only
 * while the billon is on the cart and rotating. clear turns mError into a score of 0 or 100 and
 * destroys both guides.
 */
using Quarevo.Vulcan.Object;
using Factory.Analyzer;
using Factory.Application.Guides;
using Factory.Application.Guides.HUD;

namespace Factory.Exercise.Headrig
{
    /**
     * @brief     Meet the maximum orientation of the billon
     * @date      01/02/2012
     **/
    public class WFBillonOrientationAnalyzer : Quarevo.Analyzer.MbAAnalyzer<WFExerciseContext>
    {
        #region Attributes

        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        protected double mMaxValue;
        protected WFHeadrigTool mTool;
        /// <summary>
        /// Once set it stays true; clear maps it to a score of 0.
        /// </summary>
        protected bool mError;
        protected WFBillonOrientation m3DGuide;
        protected WFAngle mGuide;
        protected WFHeadrigBillon mLastBillon;

        #endregion
        #region Constructor

        public WFBillonOrientationAnalyzer(MbLearningVar pVar, WFHeadrigTool pTool, MbLearningVarSampling pVarResultObject, MbExerciseLevel pLevel) :
            base(Quarevo.Analyzer.MbAnalyzerID.MAID_0, pVar.UId)
        {
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;
            mTool = pTool;

            Quarevo.Logger.MbLogger.LogInfo("Created a WFBillonOrientationAnalyzer with parameters " + mMaxValue);
        }

        #endregion

        #region Public methods

        /// @see Analyzer.MbAAnalyzer
        protected override long updateImpl(WFExerciseContext pContext)
        {
            if (!mVarResultObject.IsLocked)
            {
                // Stays 0 on every frame except the one that checks a billon, so each billon
                // contributes one error value to the sampled series.
                double lVal = 0;
                WFHeadrigBillon lBillon = mTool.getProcessedBillon();
                if (lBillon != null && lBillon.isCutting() && mLastBillon != lBillon)
                {
                    // mLastBillon is updated before the cut-quantity test, so a billon first seen
                    // cutting with cuts already recorded is not checked.
                    mLastBillon = lBillon;

                    // Test du debit du billon
                    if (mLastBillon.getCutQuantity() == 0)
                    {
                        lVal = mTool.getBillonOrientationError();
                        // Errors above 180 are folded to the negative side, e.g. 350 becomes -10,
                        // so the test below is symmetric around 0.
                        if (lVal > 180d)
                            lVal = -360d + lVal;

                        // Test de l'erreur, il ne faut jamais depasser de part et d'autre mMaxValue
                        if (lVal < -mMaxValue || lVal > mMaxValue)
                        {
                            mTool.addManipulationError(WFCouldPerformResultCode.CPRC_WRONG_ORIENTATION);
                            mError = true;
                        }
                    }
                }

                // Calcul de la valeur
                mVarResultObject.addValue((float)lVal);
            }

            manageGuide();

            return WFAnalyserResultsCode.WF_RC_NOTHING;
        }

        /// @see Analyzer.MbAAnalyzer
        public override void clear()
        {
            mVarResultObject.Score = (mError ? 0f : 100f); //Score between 0-100

            removeGuide();
            // removeGuide handles only the 3D guide, so the HUD angle object is destroyed here
            // separately.
            if (mGuide != null)
            {
                mGuide.destroy();
                mGuide = null;
            }
        }

        #endregion
        #region Protected methods

        /// @see Analyzer.MbAAnalyzer
        protected void manageGuide()
        {
            WFHeadrigBillon lBillon = mTool.getProcessedBillon();

            // UI Angle
            if (mGuide == null)
                mGuide = new WFAngle();

            // Guide 3D
            if (lBillon == null || mLevel == MbExerciseLevel.EXPERT || !lBillon.isOnCart())
                removeGuide();
            else
            {
                // EXPERT removes the 3D guide entirely (above); ADVANCED still creates and
                // synchronizes it, but with display turned off.
                bool lDisplayGuide = true;
                if (mLevel == MbExerciseLevel.ADVANCED)
                    lDisplayGuide = false;

                if (lBillon.isRotating())
                {
                    // Created once with the station layout while the billon rotates, then only
                    // synchronized; it is destroyed as soon as rotation stops.
                    if (m3DGuide == null)
                        m3DGuide = new WFBillonOrientation(lBillon.getGameObject(), mTool.getBillonOrientationError(), mMaxValue, lDisplayGuide, mTool.getStation().getLayout());
                    m3DGuide.synchronize(lBillon.getGameObject(), mTool.getBillonOrientationError(), mMaxValue, lDisplayGuide);
                }
                else
                    removeGuide();
            }
        }

        /// @see Analyzer.MbAAnalyzer
        protected void removeGuide()
        {
            if (m3DGuide != null)
            {
                m3DGuide.destroy();
                m3DGuide = null;
            }
        }

        #endregion
    }
}
