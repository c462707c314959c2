/*
 * Handles the exercise selection screen. Once the page reports it has loaded, the logged user's
 * exercises for the domain held in mSelectedDomain are sent to the UI. The state then waits for
 * the UI to validate or cancel. A validate message carries an exercise Id that is looked up in the
 * user's cursus: a match moves on to the training path, and cancel goes back to station selection.
 * The static message classes below build the outgoing JSON and read the incoming JSON, so their
 * keys must match what the page sends and expects.
 */
using System;
using Quarevo.Tools;
using Quarevo.UI;
using Quarevo.Vulcan.Object;

using Factory.UI;

namespace Factory.StateMachine
{
    public class WFInterfaceStateSelectExercise : WFInterfaceStateAdapter
    {
        /// <summary>
        /// mSelectedDomain is read but never assigned in this class. It must already hold the
        /// chosen domain when a page-loaded message arrives, because it filters the exercise list.
        /// </summary>
        [Quarevo.StateMachine.RequiredField]
        protected MbDomain mSelectedDomain;

        [Quarevo.StateMachine.OptionalField]
        protected MbExercise mSelectedExercise;

        [Quarevo.StateMachine.OptionalField]
        protected string mSelectedExerciseStepUId;

        public WFInterfaceStateSelectExercise()
            : base(WFInterfaceStatesList.SL_SELECT_EXERCISE)
        {
        }

        protected override WFInterfaceStatesList updateImpl(Factory.Application.WFInterfaceContext pContext)
        {
            // Each message type is popped at most once per update. If a matching validate returns,
            // a queued cancel or page-loaded message is not popped in that update.
            if (pContext.getUIManager().hasMessages())
            {
                MbUIMessage lMessage = null;

                // The exercise was selected
                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_SELECT_EX_VALIDATE.Val())) != null)
                {
                    string lSelectedExerciseId = string.Empty;
                    UI_MSG_SELECT_EX_VALIDATE.ExtractData(lMessage.getContent(), ref lSelectedExerciseId);
                    // The lookup matches on Id, not UId. When no exercise matches,
                    // mSelectedExercise ends up null, the check below is skipped, and control
                    // falls through to the other message checks with the state unchanged.
                    this.mSelectedExercise = pContext.getDBManager().getLoggedUser().Cursus.Exercises.Values.Find(
                            delegate(MbExercise x) { return x.Id == lSelectedExerciseId; });

                    if (mSelectedExercise != null)
                    {
                        return WFInterfaceStatesList.SL_TRAINING_PATH;
                    }
                }

                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_SELECT_EX_CANCEL.Val())) != null)
                {
                    return WFInterfaceStatesList.SL_SELECT_STATION;
                }

                // Page load successfully
                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val())) != null)
                {
                    MbCursus lCursus = pContext.getDBManager().getLoggedUser().Cursus;
                    pContext.getUIManager().sendMessage(
                            new MbUIMessage(
                                    WFUIMessages.UI_MSG_GET_EXERCISES.Val(),
                                    UI_MSG_GET_EXERCISES.BuildData(lCursus, mSelectedDomain)));
                }
            }

            return WFInterfaceStatesList.SL_NONE;
        }

        protected override void onEnterImpl(Factory.Application.WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
        {
            pContext.loadNavigationResource("selectExercisePage");
        }
    }

    /// <summary>
    /// Builds the UI_MSG_GET_EXERCISES payload: one JSON object per exercise of the given domain,
    /// placed in the EXERCISES array. Level and cut mode are converted to text through ToString.
    /// </summary>
    public static class UI_MSG_GET_EXERCISES
    {
        public static readonly string C_EXERCISES_S_KEY = "EXERCISES";
        public static readonly string C_EXERCISES_S_KEY_DOMAIN_UID_S_KEY = "DOMAIN_UID";
        public static readonly string C_EXERCISES_S_KEY_ID_S_KEY = "ID";
        public static readonly string C_EXERCISES_S_KEY_UID_S_KEY = "UID";
        public static readonly string C_EXERCISES_S_KEY_NAME_S_KEY = "NAME";
        public static readonly string C_EXERCISES_S_KEY_LEVEL_S_KEY = "LEVEL";
        public static readonly string C_EXERCISES_S_KEY_CUT_MODE_S_KEY = "CUT_MODE";
        public static readonly string C_EXERCISES_S_KEY_TYPE_S_KEY = "TYPE";

        public static JSONNode BuildData(MbCursus pCV, MbDomain pDomain)
        {
            JSONClass lRoot = new JSONClass();
            JSONArray lExercises = new JSONArray();

            // Only exercises returned by filterByDomain are listed. An empty result still adds an
            // empty EXERCISES array to the root.
            foreach (MbExercise lExercise in pCV.Exercises.filterByDomain(pDomain))
            {
                JSONClass lExerciseNode = new JSONClass();
                lExerciseNode.Add(C_EXERCISES_S_KEY_DOMAIN_UID_S_KEY, new JSONData(lExercise.Domain.UId));
                lExerciseNode.Add(C_EXERCISES_S_KEY_ID_S_KEY, new JSONData(lExercise.Id));
                lExerciseNode.Add(C_EXERCISES_S_KEY_UID_S_KEY, new JSONData(lExercise.UId));
                lExerciseNode.Add(C_EXERCISES_S_KEY_NAME_S_KEY, new JSONData(lExercise.Name));
                lExerciseNode.Add(C_EXERCISES_S_KEY_LEVEL_S_KEY, new JSONData(lExercise.Level.ToString()));
                // The cut mode comes from WFComConstants.GetCutModeForUI rather than straight from
                // the exercise, and the page receives its ToString text.
                lExerciseNode.Add(C_EXERCISES_S_KEY_CUT_MODE_S_KEY, new JSONData(WFComConstants.GetCutModeForUI(lExercise).ToString()));
                lExerciseNode.Add(C_EXERCISES_S_KEY_TYPE_S_KEY, new JSONData(lExercise.Type));
                lExercises.Add(lExerciseNode);
            }

            lRoot.Add(C_EXERCISES_S_KEY, lExercises);

            return lRoot;
        }
    }

    public static class UI_MSG_SELECT_EX_VALIDATE
    {
        public static readonly string C_VALUE_R_KEY = "VALUE";

        /// <summary>
        /// Reads the VALUE entry as a string. The caller compares it with exercise Ids, so VALUE
        /// must carry an Id, not a UId.
        /// </summary>
        public static void ExtractData(JSONNode pData, ref string pSelectedExerciseId)
        {
            pSelectedExerciseId = pData[UI_MSG_SELECT_EX_VALIDATE.C_VALUE_R_KEY];
        }
    }
}
