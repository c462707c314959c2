/*
 * Handles the training path screen for the selected exercise. On page load it sends that
 * exercise's training paths to the UI. When the user validates one, it builds the exercise
 * variation and asks the database for a score id. The state moves on to entering the simulation
 * once a variation exists and the score id has arrived or its reply has been received. Cancel
 * returns to the cursus or to exercise selection, depending on whether the cursus is ordered.
 */
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.UI;
using Quarevo.Vulcan;
using Quarevo.Vulcan.Object;

using Factory.UI;

namespace Factory.StateMachine
{
    public class WFInterfaceStateTrainingPath : WFInterfaceStateAdapter
    {
        [Quarevo.StateMachine.RequiredField]
        protected MbDomain mSelectedDomain;

        [Quarevo.StateMachine.RequiredField]
        protected MbExercise mSelectedExercise;


        protected MbExerciseVariation mSelectedExerciseVariation;

        protected string mResultsId;

        /// <summary>
        /// False from the validate message until the score id reply is popped. Once true, it lets
        /// the path continue even when the reply carried a null id.
        /// </summary>
        protected bool mScoreIdReplied;

        public WFInterfaceStateTrainingPath()
            : base(WFInterfaceStatesList.SL_TRAINING_PATH)
        {
        }

        protected override WFInterfaceStatesList updateImpl(Factory.Application.WFInterfaceContext pContext)
        {
            if (pContext.getUIManager().hasMessages())
            {
                MbUIMessage lMessage = null;

                // The training path was selected
                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_TRAINING_PATH_VALIDATE.Val())) != null)
                {
                    // The score id request is started before the variation is built. Its reply is
                    // read in the database block below, possibly in the same update.
                    pContext.getDBManager().beginGetScoreId();
                    this.mScoreIdReplied = false;

                    string lPathId = string.Empty;
                    UI_MSG_TRAINING_PATH_VALIDATE.ExtractData(lMessage.getContent(), ref lPathId);
                    // Example: the page validates path id p, so the variation is created from
                    // mSelectedExercise and p. This non-null variation is one half of the exit
                    // condition below.
                    this.mSelectedExerciseVariation = MbExerciseVariation.Create(mSelectedExercise, lPathId);
                }

                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_TRAINING_PATH_CANCEL.Val())) != null)
                {
                    // Cancel returns to SL_CURSUS when the logged user's cursus is ordered, and to
                    // SL_SELECT_EXERCISE otherwise.
                    if (pContext.getDBManager().getLoggedUser().Cursus.Ordered)
                    {
                        return WFInterfaceStatesList.SL_CURSUS;
                    }
                    else
                    {
                        return WFInterfaceStatesList.SL_SELECT_EXERCISE;
                    }
                }

                // Page load successfully
                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val())) != null)
                {
                    pContext.getUIManager().sendMessage(
                            new MbUIMessage(
                                    WFUIMessages.UI_MSG_GET_TRAINING_PATH.Val(),
                                    UI_MSG_GET_TRAINING_PATH.BuildData(pContext.getDBManager().getLoggedUser().Cursus, mSelectedExercise)));
                }
            }

            if (pContext.getDBManager().hasMessages())
            {
                if (pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_USER_GET_SCORE_ID_ID))
                {
                    this.mResultsId = pContext.getDBManager().popMessage<string>(MbAsyncVulcanOperation.VULCAN_USER_GET_SCORE_ID_ID);
                    this.mScoreIdReplied = true;
                }
            }

            // Both values are needed: mResultsId later tags the final score and the streamed
            // samples; a skipped id (null, for a non-trainee) lets the path go on once its reply has come.
            if ((mResultsId != null || mScoreIdReplied)
            && mSelectedExerciseVariation != null)
            {
                return WFInterfaceStatesList.SL_ENTER_SIMULATION;
            }

            return WFInterfaceStatesList.SL_NONE;
        }

        protected override void onEnterImpl(Factory.Application.WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
        {
            pContext.loadNavigationResource("trainingPathPage");
            // The variation and the score Id are reset here, so each visit waits for its own score Id.
            this.mSelectedExerciseVariation = null;
            // mScoreIdReplied is not reset here; the validate handler clears it. Because the
            // variation stays null until that handler runs, a flag left from an earlier visit
            // cannot trigger the transition.
            this.mResultsId = null;
        }
    }
}
