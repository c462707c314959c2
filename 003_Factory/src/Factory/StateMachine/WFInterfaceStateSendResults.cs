/*
 * Finishes an exercise run. It shows either a headrig programming results page or a plain
 * send-results page, then decides where the score goes. For a trainee, it waits for the sampling
 * stream to stop, posts mFinalResults to the server, and picks the success or failure screen from
 * the score that comes back. A failed or aborted run with no sampled time data posts the score at
 * once. Any other user skips the upload and is routed on mFinalResults alone. Progress is tracked
 * in mProceedToResults and mSendResults, which onEnterImpl clears, and in mStreamSamples.
 */
using Quarevo.Device;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.Tools;
using Quarevo.UI;
using Quarevo.Vulcan;
using Quarevo.Vulcan.Object;

using Factory.Exercise.HeadrigG4;
using Factory.StateSendResults;
using Factory.UI;

namespace Factory.StateMachine
{
    public class WFInterfaceStateSendResults : WFInterfaceStateAdapter
    {
        [Quarevo.StateMachine.RequiredField]
        protected MbDomain mSelectedDomain;

        [Quarevo.StateMachine.RequiredField]
        protected MbExercise mSelectedExercise;

        [Quarevo.StateMachine.RequiredField]
        protected MbExerciseVariation mSelectedExerciseVariation;

        [Quarevo.StateMachine.RequiredField]
        protected MbScore mResults;

        [Quarevo.StateMachine.RequiredField]
        protected MbScore mFinalResults;

        [Quarevo.StateMachine.RequiredField]
        protected bool mStreamSamples;

        [Quarevo.StateMachine.RequiredField]
        protected string mResultsId;

        /// <summary>
        /// Set while a trainee's score is waiting for the sampling stream to stop. Only while it is
        /// true does a stop reply trigger the score upload.
        /// </summary>
        protected bool mSendResults;

        /// <summary>
        /// Becomes true once the results page is ready or the programming results are validated. It
        /// stays true across updates, so the trainee block below runs again on every update until a
        /// transition or the aborted-run branch clears it.
        /// </summary>
        protected bool mProceedToResults;


        public WFInterfaceStateSendResults() : base(WFInterfaceStatesList.SL_SEND_RESULTS)
        {
        }

        protected override WFInterfaceStatesList updateImpl(Factory.Application.WFInterfaceContext pContext)
        {
            // The score is posted to the Vulcan server after the samples are sent.
            // If we are stopping the stream of the sample, then the score is posted.
            if (pContext.getDBManager().hasMessages())
            {
                if (mSendResults && pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_USER_STOP_SEND_SAMPLING_BLOCKS_ID))
                {
                    MbLogger.LogInfo("Streaming of sampling data stopped");

                    // The popped bool replaces mStreamSamples. The score reply below is only
                    // consumed while mStreamSamples is false.
                    mStreamSamples = pContext.getDBManager().popMessage<bool>(MbAsyncVulcanOperation.VULCAN_USER_STOP_SEND_SAMPLING_BLOCKS_ID);

                    pContext.getDBManager().beginSendLoggedUserScore(mFinalResults);
                }

                // The stop reply is handled first in the same update, so a stop reply and a score
                // reply queued together can both be processed in one pass.
                if (pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_USER_SEND_SCORE_ID) && !mStreamSamples)
                {
                    this.mResults = pContext.getDBManager().popMessage<MbScore>(MbAsyncVulcanOperation.VULCAN_USER_SEND_SCORE_ID);
                    // A null score leaves the state unchanged, and the busy overlay stays up.
                    if (mResults != null)
                    {
                        setAppNotBusyOverlay(pContext);

                        if (this.mResults.hasFailure())
                        {
                            return WFInterfaceStatesList.SL_RESULTS_FAILED;
                        }
                        else
                        {
                            return WFInterfaceStatesList.SL_RESULTS_SUCCESS;
                        }
                    }
                }
            }

            if (pContext.getUIManager().hasMessages())
            {
                // The page-loaded and programming-validate checks are chained with else. If both
                // messages are queued, only page-loaded is popped in this update and the validate
                // waits for the next one.
                if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val()) != null)
                {
                    // For the two headrig G4 order-management exercises, the programming results
                    // are shown first and the flow only continues on the validate message. Every
                    // other exercise proceeds right away.
                    if (isHeadrigG4OrderManagementExercise())
                    {
                        // Send the programming on the next page to be displayed
                        pContext.getUIManager().sendMessage(
                            new MbUIMessage(
                                WFUIMessages.UI_MSG_GET_HEADRIG_PROGRAMMING_RESULTS.Val(),
                                UI_MSG_GET_HEADRIG_PROGRAMMING_RESULTS.BuildData(
                                    WFHeadrigG4Tool.billonCutResults,
                                    mSelectedExerciseVariation)));
                    }
                    else
                    {
                        mProceedToResults = true;
                    }
                } 
                else if (pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_GET_HEADRIG_PROGRAMMING_RESULTS_VALIDATE.Val()) != null)
                {
                    mProceedToResults = true;
                }
            }

            if (mProceedToResults)
            {
                if (pContext.getDBManager().isLoggedUserTrainee())
                {
                    setAppBusyOverlay(pContext);
                }

                // If the user is training, then the results needs to be saved on the trainee profile.
                // The results need to be posted on the server when the user is a Tainee
                if (pContext.getDBManager().isLoggedUserTrainee())
                {
                    // Example: a trainee whose final status is FAILURE_FATAL and whose run
                    // streamed no result (mResults null) has no samples to wait for. The score is
                    // posted here once, and both flags are cleared so this block does not post
                    // again. The state then waits for the send-score reply.
                    if (this.mFinalResults.Status == MbScoreStatus.FAILURE_ABORTED ||
                            this.mFinalResults.Status == MbScoreStatus.FAILURE_FATAL)
                    {
                        if (this.mResults == null || !this.mResults.Sampling.TimeArray.isDefined())
                        {
                            pContext.getDBManager().beginSendLoggedUserScore(mFinalResults);
                            mProceedToResults = false;
                            mSendResults = false;

                            return WFInterfaceStatesList.SL_NONE;
                        }
                    }

                    // Every other trainee case waits for the stop-sampling reply handled at the
                    // top of updateImpl before the score is posted.
                    mSendResults = true;
                }
                else
                {
                    // Non-trainees upload nothing and go straight to a result screen based on the
                    // final results.
                    this.mResults = this.mFinalResults;
                    if (this.mResults.hasFailure())
                    {
                        return WFInterfaceStatesList.SL_RESULTS_FAILED;
                    }
                    else
                    {
                        return WFInterfaceStatesList.SL_RESULTS_SUCCESS;
                    }
                }
            }

            return WFInterfaceStatesList.SL_NONE;
        }

        protected override void onEnterImpl(Factory.Application.WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
        {
            mProceedToResults = false;
            mSendResults = false;

            if (isHeadrigG4OrderManagementExercise())
            {
                pContext.loadNavigationResource("headrigProgrammingResultsPage");
            }
            else
            {
                pContext.loadNavigationResource("sendResultsPage");
            }
        }

        /// <summary>
        /// True when the selected exercise UId is one of the two headrig G4 order-management
        /// constants. It decides both the page loaded on entry and whether the page-loaded message
        /// sends programming results.
        /// </summary>
        private bool isHeadrigG4OrderManagementExercise()
        {
            return mSelectedExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_BC_ORDER_MANAGEMENT ||
                   mSelectedExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_MC_ORDER_MANAGEMENT;
        }
    }
}
