/*
 * Runs the live simulation by relaying messages between the UI page, the simulator reached through
 * the network link, and the database manager. UI commands go to the simulator as simulation
 * messages. Simulator messages come back to the page as commands, page content and result streams.
 * Streamed results that carry a time array start the upload of sampling blocks under mResultsId.
 * Once the page has loaded, each update also sends the current joystick, pedal and division input
 * as an input cache. When the simulator leaves, the final score is tagged with the results and
 * step ids and the machine moves on to sending results.
 */
using System;
using Quarevo.Device;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.Tools;
using Quarevo.UI;
using Quarevo.Vulcan;
using Quarevo.Vulcan.Object;

using Factory.Exercise.HeadrigG4;
using Factory.Network;
using Factory.UI;

namespace Factory.StateMachine
{
    public class WFInterfaceStateSimulation : WFInterfaceStateAdapter
    {
        [Quarevo.StateMachine.RequiredField]
        protected MbDomain mSelectedDomain;

        [Quarevo.StateMachine.RequiredField]
        protected MbExercise mSelectedExercise;

        [Quarevo.StateMachine.RequiredField]
        protected MbExerciseVariation mSelectedExerciseVariation;

        /// <summary>
        /// The latest result snapshot from a results stream message. It is reset to null on entry,
        /// so the leave handler can tell whether any stream arrived.
        /// </summary>
        protected MbScore mResults;


        /// <summary>
        /// mInputCache exists from onEnterImpl until onLeaveImpl. mIsInputCacheEnabled holds back
        /// input sending until the page-loaded message, and mStreamSamples records the database's
        /// reply to the start-sampling request.
        /// </summary>
        protected MbInputCache mInputCache;
        protected bool mIsInputCacheEnabled;
        protected bool mStreamSamples;

        [Quarevo.StateMachine.RequiredField]
        protected string mResultsId;

        /// <summary>
        /// Filled from the leave-simulation message just before the switch to SL_SEND_RESULTS.
        /// </summary>
        protected MbScore mFinalResults;

        public WFInterfaceStateSimulation()
            : base(WFInterfaceStatesList.SL_SIMULATION)
        {
        }

        protected override WFInterfaceStatesList updateImpl(Factory.Application.WFInterfaceContext pContext)
        {
            if (pContext.getUIManager().hasMessages())
            {
                MbUIMessage lMessage = null;

                // Commands from the page are forwarded unchanged: the Id and data read with the
                // UI_MSG_SEND_COMMAND keys are rebuilt as a simulation message for the simulator.
                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_SEND_COMMAND.Val())) != null)
                {
                    int lId = 0;
                    JSONNode lData = string.Empty;
                    UI_MSG_SEND_COMMAND.ExtractData(lMessage.getContent(), ref lId, ref lData);
                    pContext.getNetworkLink().sendMessage(
                            MbNetworkMessage.BuildMessage(
                                    NET_MSG_SIMULATION_MESSAGE.ID,
                                    NET_MSG_SIMULATION_MESSAGE.BuildData(lId, lData)));
                }

                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_PAGE_LOADED.Val())) != null)
                {
                    // The page-loaded message both enables input sending and tells the simulator,
                    // through NET_MSG_ENTER_SIMULATION_OK, that the page is ready.
                    mIsInputCacheEnabled = true;
                    pContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_ENTER_SIMULATION_OK.ID));
                }

                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_HIDE_PROGRAMMING_ORDER.Val())) != null)
                {
                    WFUICameraScreen.HeadrigG4ProgrammingOrder.Show(false);
                    WFUICameraScreen.Get().Show(false);
                }

                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_TOGGLE_PROGRAMMING_ORDER.Val())) != null)
                {
                    // Toggle reads the camera screen's current status and sets both the camera
                    // screen and the programming order view to its opposite. A shown screen hides
                    // both; a hidden one shows both.
                    bool lDisplayStatus = WFUICameraScreen.Get().getDisplayStatus();
                    WFUICameraScreen.Get().Show(!lDisplayStatus);
                    WFUICameraScreen.HeadrigG4ProgrammingOrder.Show(!lDisplayStatus);
                }

                if ((lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_MCQ_ERROR_PROGRAMMING_ORDER.Val())) != null)
                {
                    WFUICameraScreen.HeadrigG4ProgrammingOrder.AddMCQError();
                }
            }

            // Network messages are not read while the link is not connected.
            if (pContext.getNetworkLink().getStatus() == MbNetworkLinkStatus.NLS_CONNECTED && pContext.getNetworkLink().hasMessages())
            {
                MbNetworkMessage lMessage = null;

                // The simulation is over, exit the state
                if ((lMessage = pContext.getNetworkLink().popMessage(NET_MSG_LEAVE_SIMULATION.ID)) != null)
                {
                    // mResults is set only if a results stream message arrived before the
                    // simulator left the simulation.
                    if (this.mResults != null)
                        this.mResults.Sampling.IsEnabled = false;
                    // ExtractData overwrites mFinalResults from the message. Its Id is then set to
                    // mResultsId, the same id passed to beginSendLoggedUserSamplingBlocks for the
                    // streamed samples.
                    NET_MSG_LEAVE_SIMULATION.ExtractData(lMessage, ref this.mFinalResults);

                    this.mFinalResults.Id = this.mResultsId;

                    // Looks up the step whose UId equals the variation's ExerciseStepUId and
                    // copies its Id. With no match, ExerciseStepId keeps the value extracted from
                    // the message. For example, steps with UIds a and b and a variation step of b
                    // give the Id of the second step.
                    for (int i = 0; i < this.mSelectedExercise.Steps.Count; i++)
                    {
                        if (this.mSelectedExercise.Steps[i].UId.Equals(this.mSelectedExerciseVariation.ExerciseStepUId))
                        {
                            this.mFinalResults.ExerciseStepId = this.mSelectedExercise.Steps[i].Id;
                            break;
                        }
                    }

                    // Returning here skips the remaining network, database and input handling for
                    // this update.
                    return WFInterfaceStatesList.SL_SEND_RESULTS;
                }

                if ((lMessage = pContext.getNetworkLink().popMessage(NET_MSG_SIMULATION_UI_DATA.ID)) != null)
                {
                    string lStepContent = string.Empty;
                    JSONNode lData = null;
                    string lDivisionTemplateContent = string.Empty;
                    JSONNode lDivisionConfig = null;
                    // The step content, its data, a division template and its config are passed to
                    // the page in one set-page-content message.
                    NET_MSG_SIMULATION_UI_DATA.ExtractData(lMessage, ref lStepContent, ref lData, ref lDivisionTemplateContent, ref lDivisionConfig);

                    pContext.getUIManager().sendMessage(
                            new MbUIMessage(
                                    WFUIMessages.UI_MSG_SET_PAGE_CONTENT.Val(),
                                    UI_MSG_SET_PAGE_CONTENT.BuildData(lStepContent, lData, lDivisionTemplateContent, lDivisionConfig)));
                }

                if ((lMessage = pContext.getNetworkLink().popMessage(NET_MSG_SIMULATION_MESSAGE.ID)) != null)
                {
                    int lId = 0;
                    JSONNode lData = null;
                    // This is the reverse of the command path above: a simulator message becomes a
                    // UI command with the same Id and data.
                    NET_MSG_SIMULATION_MESSAGE.ExtractData(lMessage, ref lId, ref lData);

                    pContext.getUIManager().sendMessage(
                            new MbUIMessage(
                                    WFUIMessages.UI_MSG_SEND_COMMAND.Val(),
                                    UI_MSG_SEND_COMMAND.BuildData(lId, lData)));
                }

                if ((lMessage = pContext.getNetworkLink().popMessage(NET_MSG_SEND_RESULTS_STREAM.ID)) != null)
                {
                    // Each stream message replaces mResults. When it has a defined time array and
                    // streaming is not yet confirmed, the sampling-block upload is started. Until
                    // the start reply sets mStreamSamples, each further stream message with a
                    // defined time array calls beginSendLoggedUserSamplingBlocks again.
                    NET_MSG_SEND_RESULTS_STREAM.ExtractData(lMessage, ref this.mResults);

                    if (this.mResults.Sampling.TimeArray.isDefined())
                    {
                        if (!this.mStreamSamples)
                        {
                            // Enable streaming
                            pContext.getDBManager().beginSendLoggedUserSamplingBlocks(mResultsId, mResults);
                        }
                    }
                }
            }

            if (pContext.getDBManager().hasMessages())
            {
                if (pContext.getDBManager().hasMessage(MbAsyncVulcanOperation.VULCAN_USER_START_SEND_SAMPLING_BLOCKS_ID))
                {
                    // The reply's bool becomes mStreamSamples. When it is true, later stream
                    // messages in this visit start no new upload.
                    this.mStreamSamples = pContext.getDBManager().popMessage<bool>(MbAsyncVulcanOperation.VULCAN_USER_START_SEND_SAMPLING_BLOCKS_ID);
                }
            }

            // Division events are drained in a loop, unlike the single pop per type above. They
            // are synced into the cache even before input sending is enabled; for example, three
            // queued events give three syncDivisionEvent calls in this update.
            while (pContext.getUIManager().hasMessage(WFUIMessages.UI_MSG_DIVISION_EVENT.Val()))
            {
                MbUIMessage lMessage = pContext.getUIManager().popMessage(WFUIMessages.UI_MSG_DIVISION_EVENT.Val());

                string lUId = string.Empty;
                Int32 lLayer = 0;
                string lValue = string.Empty;
                UI_MSG_DIVISION_EVENT.ExtractData(lMessage.getContent(), ref lUId, ref lLayer, ref lValue);

                mInputCache.syncDivisionEvent(lUId, lLayer, lValue);
            }

            // Once enabled, every update syncs the right, left and pedal joysticks from the
            // calibration. It then sends the whole cache in one NET_MSG_SET_INPUT_CACHE message
            // and calls clearEvents after the send.
            if (mIsInputCacheEnabled)
            {
                mInputCache.syncJoystick(WFDeviceId.RIGHT_JOY.ToString(), pContext.getCalibration().getRightJoystick());
                mInputCache.syncJoystick(WFDeviceId.LEFT_JOY.ToString(), pContext.getCalibration().getLeftJoystick());
                mInputCache.syncJoystick(WFDeviceId.PEDAL_JOY.ToString(), pContext.getCalibration().getPedalJoystick());

                pContext.getNetworkLink().sendMessage(
                        MbNetworkMessage.BuildMessage(NET_MSG_SET_INPUT_CACHE.ID, NET_MSG_SET_INPUT_CACHE.BuildData(mInputCache)));

                mInputCache.clearEvents();
            }

            return WFInterfaceStatesList.SL_NONE;
        }

        protected override void onEnterImpl(Factory.Application.WFInterfaceContext pContext, WFInterfaceStateAdapter pOldState)
        {
            // A fresh cache is created on each entry, with sending disabled until the page reports
            // it has loaded.
            mInputCache = new MbInputCache();
            mIsInputCacheEnabled = false;

            pContext.loadSimulationResource("simulationPage");

            // Clearing mResults and mStreamSamples keeps a snapshot or streaming flag from an
            // earlier visit out of this one.
            this.mResults = null;
            this.mStreamSamples = false;
        }

        protected override void onLeaveImpl(Factory.Application.WFInterfaceContext pContext)
        {
            // updateImpl relies on onEnterImpl having run first, because the division event loop
            // uses mInputCache directly.
            mInputCache = null;
            mIsInputCacheEnabled = false;
        }
    }

    /// <summary>
    /// Builds the set-page-content payload. The two strings are wrapped as JSON values, while the
    /// data and division config nodes are added as they are.
    /// </summary>
    public static class UI_MSG_SET_PAGE_CONTENT
    {
        public static readonly string C_CONTENT_S_KEY = "CONTENT";
        public static readonly string C_DATA_S_KEY = "DATA";
        public static readonly string C_DIV_CONTENT_S_KEY = "DIV_CONTENT";
        public static readonly string C_DIV_CONFIG_S_KEY = "DIV_CONFIG";

        public static JSONNode BuildData(
                string pStepContent, JSONNode pData, string pDivisionTemplateContent, JSONNode pDivisionConfig)
        {
            JSONClass lRoot = new JSONClass();
            lRoot.Add(C_CONTENT_S_KEY, new JSONData(pStepContent));
            lRoot.Add(C_DATA_S_KEY, pData);
            lRoot.Add(C_DIV_CONTENT_S_KEY, new JSONData(pDivisionTemplateContent));
            lRoot.Add(C_DIV_CONFIG_S_KEY, pDivisionConfig);

            return lRoot;
        }
    }

    /// <summary>
    /// The read keys alias the send keys, so ExtractData reads back what BuildData writes. For
    /// example, BuildData(7, d) puts 7 under ID and d under DATA, and ExtractData returns 7 and d.
    /// </summary>
    public static class UI_MSG_SEND_COMMAND
    {
        public static readonly string C_ID_S_KEY = "ID";
        public static readonly string C_DATA_S_KEY = "DATA";
        public static readonly string C_ID_R_KEY = C_ID_S_KEY;
        public static readonly string C_DATA_R_KEY = C_DATA_S_KEY;

        public static void ExtractData(JSONNode pData, ref int pCommandId, ref JSONNode pCommandData)
        {
            pCommandId = pData[C_ID_R_KEY].AsInt;
            pCommandData = pData[C_DATA_R_KEY];
        }

        public static JSONNode BuildData(int pCommandId, JSONNode pCommandData)
        {
            JSONClass lRoot = new JSONClass();
            lRoot.Add(C_ID_S_KEY, new JSONData(pCommandId));
            lRoot.Add(C_DATA_S_KEY, pCommandData);

            return lRoot;
        }
    }

    public static class UI_MSG_DIVISION_EVENT
    {
        public static readonly string C_UID_R_KEY = "UID";
        public static readonly string C_LAYER_R_KEY = "LAYER";
        public static readonly string C_VALUE_R_KEY = "VALUE";

        /// <summary>
        /// Reads a division event's UID and VALUE as strings and its LAYER as an integer through
        /// AsInt.
        /// </summary>
        public static void ExtractData(JSONNode pData, ref string pUId, ref Int32 pLayer, ref string pValue)
        {
            pUId = pData[C_UID_R_KEY];
            pLayer = pData[C_LAYER_R_KEY].AsInt;
            pValue = pData[C_VALUE_R_KEY];
        }
    }
}
