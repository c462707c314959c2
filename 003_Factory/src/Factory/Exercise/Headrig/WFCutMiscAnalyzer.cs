/*
 * Turns the headrig's claw collision state and the controllers' blocking codes into one analyzer
 * result per frame. A claw-blade collision takes priority. It yields a weak-retry hint when the
 * billon is on the cart and the claws' horizontal position is strong, and a plain claw-cutting
 * result otherwise. Without a collision, the controllers are queried in a fixed order and the
 * first blocking code found is kept. Only the caisson-while-cutting codes and the blade-guide-down
 * code map to a result; every other code returns WF_RC_NOTHING.
 */
using Factory.Analyzer;

namespace Factory.Exercise.Headrig
{
    /**
     * @brief     Controle divers
     * @date      28/01/2012
     **/
    public class WFCutMiscAnalyzer : Quarevo.Analyzer.MbAAnalyzer<WFExerciseContext>
    {
        #region Attributes

        protected WFHeadrigTool mTool;

        #endregion
        #region Constructor

        public WFCutMiscAnalyzer(WFHeadrigTool pTool) :
            base(Quarevo.Analyzer.MbAnalyzerID.MAID_0, "WFCutMiscAnalyzer")
        {
            mTool = pTool;
            Quarevo.Logger.MbLogger.LogInfo("Created a WFCutMiscAnalyzer");
        }

        #endregion

        #region Public methods

        /// @see Analyzer.MbAAnalyzer
        protected override long updateImpl(WFExerciseContext pContext)
        {
            // Default when nothing below matches.
            long lResult = WFAnalyserResultsCode.WF_RC_NOTHING;

            // Controles des griffes
            if (mTool.isClawsCollideLame())
            {
                // Si le billon est sur le chariot
                if (mTool.getProcessedBillon().isOnCart() && mTool.isClawsHorizontalPosStrong())
                    lResult = WFAnalyserResultsCode.WF_RC_CLAWS_CUTTING_TRY_WEAK;
                else
                    lResult = WFAnalyserResultsCode.WF_RC_CLAWS_CUTTING;
            }
            else
            {
                // Controles des blocages des controleurs (Try AFTER IsClawsCollide to change suggestions)
                WFCouldPerformResultCode lBlockingCode = WFCouldPerformResultCode.CPRC_NONE;
                // Order sets priority: only the first controller with a blocking code is read, so
                // an earlier controller's code that has no mapping below hides any later
                // controller's code, e.g. a cart caisson block masks a blade guide block.
                if (mTool.mCartCaissonController.hasBlockingResultCode())
                    lBlockingCode = mTool.mCartCaissonController.getBlockingResultCode();
                else if (mTool.mDischargeAreaController.hasBlockingResultCode())
                    lBlockingCode = mTool.mDischargeAreaController.getBlockingResultCode();
                else if (mTool.mCartRotateController.hasBlockingResultCode())
                    lBlockingCode = mTool.mCartRotateController.getBlockingResultCode();
                else if (mTool.mCartClawsController.hasBlockingResultCode())
                    lBlockingCode = mTool.mCartClawsController.getBlockingResultCode();
                else if (mTool.mProvisionController.hasBlockingResultCode())
                    lBlockingCode = mTool.mProvisionController.getBlockingResultCode();
                else if (mTool.mCartMoveController.hasBlockingResultCode())
                    lBlockingCode = mTool.mCartMoveController.getBlockingResultCode();
                else if (mTool.mDivisionController.hasBlockingResultCode())
                    lBlockingCode = mTool.mDivisionController.getBlockingResultCode();
                else if (mTool.mBladeController.hasBlockingResultCode())
                    lBlockingCode = mTool.mBladeController.getBlockingResultCode();

                switch (lBlockingCode)
                {
                    // Moving and shifting the caisson while cutting share one result.
                    case WFCouldPerformResultCode.CPRC_CANT_MOVE_CAISSON_WHILE_CUTTING:
                    case WFCouldPerformResultCode.CPRC_CANT_SHIFT_CAISSON_WHILE_CUTTING:
                        lResult = WFAnalyserResultsCode.WF_RC_CANT_USE_CAISSON_WHILE_CUTTING;
                        break;
                    case WFCouldPerformResultCode.CPRC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN:
                        lResult = WFAnalyserResultsCode.WF_RC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN;
                        break;
                    // CPRC_NONE and unmapped codes leave WF_RC_NOTHING.
                    default: break;
                }
            }
            return lResult;
        }

        #endregion
    }
}
