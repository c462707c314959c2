/*
 * Detects the cart moving against the direction of the cut in progress. While the billon is
 * cutting, each frame compares the cart's x position with the previous one, and returns
 * WF_RC_CHANGING_CUT_DIRECTION when that movement opposes the billon's cut direction. Vector3.zero
 * serves as the "no previous position" marker; it is set on every non-cutting frame, so the first
 * cutting frame only stores a position.
 */
using UnityEngine;
using Factory.Analyzer;

namespace Factory.Exercise.Headrig
{
    /**
     * @brief     Controle du faux-point
     * @date      08/04/2013
     **/
    public class WFCutChangingDirectionAnalyzer : Quarevo.Analyzer.MbAAnalyzer<WFExerciseContext>
    {
        #region Attributes

        protected WFHeadrigTool mTool;
        protected Vector3 mLastCartPosition;

        #endregion
        #region Constructor

        public WFCutChangingDirectionAnalyzer(WFHeadrigTool pTool) :
            base(Quarevo.Analyzer.MbAnalyzerID.MAID_0, "WFCutChangingDirectionAnalyzer")
        {
            mTool = pTool;
            // Replaced by zero on the first non-cutting frame.
            mLastCartPosition = mTool.getCartPosition();
            Quarevo.Logger.MbLogger.LogInfo("Created a WFCutChangingDirectionAnalyzer");
        }

        #endregion

        #region Public methods

        /// @see Analyzer.MbAAnalyzer
        protected override long updateImpl(WFExerciseContext pContext)
        {
            long lResult = WFAnalyserResultsCode.WF_RC_NOTHING;
            if (mTool.getProcessedBillon().isCutting())
            {
                if (mLastCartPosition == Vector3.zero)
                    mLastCartPosition = mTool.getCartPosition();
                else
                {
                    Vector3 lCurrentCartPosition = mTool.getCartPosition();

                    // Previous minus current, so it is negative when x grew, e.g. x going from 1.2
                    // to 1.5 gives -0.3, which together with a backward cut yields the
                    // direction-change result.
                    float lDelta = (mLastCartPosition - lCurrentCartPosition).x; // Direction de scie
                    if (lDelta < 0.0f && mTool.getProcessedBillon().isCuttingBackward()
                        || lDelta > 0.0f && mTool.getProcessedBillon().isCuttingForward())
                        lResult = WFAnalyserResultsCode.WF_RC_CHANGING_CUT_DIRECTION;

                    // Stored every cutting frame, so each comparison covers one frame's movement.
                    mLastCartPosition = lCurrentCartPosition;
                }
            }
            else
                mLastCartPosition = Vector3.zero;

            return lResult;
        }

        #endregion
    }
}
