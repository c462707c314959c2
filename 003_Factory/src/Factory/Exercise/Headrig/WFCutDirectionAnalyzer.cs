/*
 * Enforces a caisson shift between a forward cut and the cart's return pass. On the first
 * forward-cutting frame, the first claw caisson's position is stored as a reference. Once the
 * cart's last direction is backward, cutting backward with the caisson past that position returns
 * WF_RC_WRONG_CUT_DIRECTION. Cutting backward with the caisson at or behind it reports a
 * must-shift error instead. mWarningThrew limits the must-shift manipulation error to one per cut
 * cycle; both flags reset when the billon is back before the blade and not cutting, arming the
 * check for the next forward cut.
 */
using UnityEngine;
using Quarevo.Animations;
using Factory.Analyzer;

namespace Factory.Exercise.Headrig
{
    /**
     * @brief     Controle de la direction de coupe
     * @date      28/01/2012
     **/
    public class WFCutDirectionAnalyzer : Quarevo.Analyzer.MbAAnalyzer<WFExerciseContext>
    {
        #region Attributes

        protected WFHeadrigTool mTool;
        /// <summary>
        /// Caisson position at the start of a forward cut; compared with later positions during the
        /// return pass.
        /// </summary>
        protected float mLastCutReference;
        /// <summary>
        /// Set when a forward cut starts; the backward checks only run while it is set.
        /// </summary>
        protected bool mCuttedForward;
        protected bool mWarningThrew;

        #endregion
        #region Constructor

        public WFCutDirectionAnalyzer(WFHeadrigTool pTool) :
            base(Quarevo.Analyzer.MbAnalyzerID.MAID_0, "WFCutDirectionAnalyzer")
        {
            mTool = pTool;
            mLastCutReference = 0f;
            Quarevo.Logger.MbLogger.LogInfo("Created a WFCutDirectionAnalyzer");
        }

        #endregion

        #region Public methods

        /// @see Analyzer.MbAAnalyzer
        protected override long updateImpl(WFExerciseContext pContext)
        {
            WFHeadrigBillon lLocalBillon = mTool.getProcessedBillon();
            if (lLocalBillon != null && lLocalBillon.isOnCart())
            {
                // Stockage de la position du caisson en debut de coupe
                if (!mCuttedForward && lLocalBillon.isCuttingForward())
                {
                    mCuttedForward = true;
                    mLastCutReference = mTool.Claw1Caisson.Animation.getPosition();
                }

                if (mCuttedForward && mTool.Cart.Animation.getLastDirection() == MbAnimation.MbDirection.BACKWARD)
                {
                    if (lLocalBillon.isCuttingBackward())
                    {
                        // A position greater than the reference means the caisson moved forward;
                        // this result is returned on every such frame, unlike the one-time
                        // must-shift error.
                        if (mTool.Claw1Caisson.Animation.getPosition() - mLastCutReference > 0f)
                            return WFAnalyserResultsCode.WF_RC_WRONG_CUT_DIRECTION; // Caisson avance pendant la coupe => Pas le droit
                        else if (!mWarningThrew)
                        {
                            mTool.addManipulationError(WFCouldPerformResultCode.CPRC_MUST_SHIFT_CAISSON_AFTER_SAW);
                            mWarningThrew = true;
                            return WFAnalyserResultsCode.WF_RC_MUST_SHIFT_CAISSON_AFTER_SAW; // Caisson non déplacé après la coupe => Pas le droit
                        }
                    }
                    else if (lLocalBillon.isOverOrFrontOfBlade()
                           && mTool.Claw1Caisson.Animation.getPosition() == mLastCutReference
                           && !lLocalBillon.isCuttingForward())
                    {
                        // Reached when the cart returns over or in front of the blade without
                        // cutting and the caisson still sits exactly at the reference position.
                        if (!mWarningThrew)
                        {
                            mTool.addManipulationError(WFCouldPerformResultCode.CPRC_MUST_SHIFT_CAISSON_AFTER_SAW);
                            mWarningThrew = true;
                            return WFAnalyserResultsCode.WF_RC_MUST_SHIFT_CAISSON_AFTER_SAW; // Caisson non déplacé après la coupe => Pas le droit
                        }
                    }
                    else if (!lLocalBillon.isCutting() && lLocalBillon.isBeforeBlade())
                    {
                        // The cycle ends only here, once the billon is back before the blade and
                        // no longer cutting.
                        mCuttedForward = false;
                        mWarningThrew = false;
                    }
                }
            }
            // Also returned after the one-time warning, so later frames of the same cycle report
            // nothing.
            return WFAnalyserResultsCode.WF_RC_NOTHING;
        }

        #endregion
    }
}
