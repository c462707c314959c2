/*
 * Base exercise that ties configuration, sound, the failure overlay and network reporting to the
 * exercise lifecycle. The constructor reads how many score samples to skip. Initialization starts
 * the ambient sound, and a fatal-error message shows the overlay and clears all sounds.
 * launchResultsStreaming runs a background thread that sends the current results about every 5 s
 * while the application runs. onExerciseEnded hides the overlay, sends the final results with a
 * leave-simulation message, then aborts that thread, so streaming must have been launched before
 * the exercise ends.
 */
using Factory.Analyzer;
using Factory.Application;
using Quarevo.Exercise;
using Quarevo.Tools;
using Quarevo.Vulcan;
using System.Threading;
using UnityEngine;
using Quarevo.NetworkLink;
using System;
using System.Collections.Concurrent;
using Quarevo.Vulcan.Object;
using Quarevo.Logger;
using Factory.StateMachine;
using Quarevo.Application;

namespace Factory.Exercise
{
    /// <summary>
    /// Base exercise class.
    /// </summary>
    public abstract class WFExercise : MbExercise<WFExerciseContext, WFExerciseStep, WFExerciseTool>
    {
        protected static readonly String C_AMBIENT_SOUND = "ambient";
        /// <summary>
        /// A scene object with this name and a GUITexture component must exist whenever
        /// setOverlayEnabled runs.
        /// </summary>
        protected static readonly String C_GAMEOBJECT_FAILED_NAME = "exerciseFailed";
        /// <summary>
        /// Assigned only by launchResultsStreaming and aborted by onExerciseEnded.
        /// </summary>
        protected Thread mSendResultsThread;

        /// <summary>
        /// Constructor.
        /// </summary>
        public WFExercise(WFExerciseContext pContext)
            : base(pContext)
        {
            // The value is written to a static field of MbScoreSampling, so it applies to every
            // score sampling, not just this exercise.
            int lWindowSize = pContext.getConfManager().getKeyValueAsInt(WFConstants.C_ANALYZERS_CONF, "scoreSamplingSkippedValuesQuantity");

            // Values outside 0..10 are ignored and the static keeps whatever it held before.
            if (lWindowSize >= 0 && lWindowSize <= 10)
            {
                MbScoreSampling.C_VALUES_QUANTITY_TO_SKIP = lWindowSize;
            }
        }

        public override void initializeAfterCreation()
        {
            base.initializeAfterCreation();

            if (getContext().getSoundManager().existsSound(C_AMBIENT_SOUND))
            {
                getContext().getSoundManager().getSound(C_AMBIENT_SOUND).play();
            }
        }

        protected override bool onMessageToSend(int pMessageId, JSONNode pMessageData, WFExerciseContext pContext)
        {
            // On a fatal error, the overlay is shown and all sounds are cleared before the base
            // class sends the message.
            if (pMessageId == EX_MSG_FATAL_ERROR.ID)
            {
                setOverlayEnabled(true);
                getContext().getSoundManager().clear();
            }
            return base.onMessageToSend(pMessageId, pMessageData, pContext);
        }

        protected override void onExerciseEnded(MbScoreStatus pStatus)
        {
            setOverlayEnabled(false);
            base.onExerciseEnded(pStatus);
            // The final results are sent before the streaming thread is aborted.
            mContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(Network.NET_MSG_LEAVE_SIMULATION.ID, Network.NET_MSG_LEAVE_SIMULATION.BuildData(getResults())));
            mSendResultsThread.Abort();
        }

        protected void setOverlayEnabled(bool pIsEnabled)
        {
            GUITexture lock_tex = GameObject.Find(C_GAMEOBJECT_FAILED_NAME).GetComponent<GUITexture>();
            lock_tex.enabled = pIsEnabled;
        }

        public void launchResultsStreaming()
        {
            // Prevents starting a second thread while the current one reports the Running state.
            if (!isThreadBusy())
            {
                mSendResultsThread = new System.Threading.Thread(() =>
                {
                    // The loop exits once 20000 ms have passed since the previous send finished.
                    // With the 5000 ms sleep, a normal loop sees about 5000 ms, so the exit only
                    // happens when a send or sleep stalls past 20 s.
                    int lMaxTime = 20000;
                    System.Diagnostics.Stopwatch lChrono = new System.Diagnostics.Stopwatch();
                    while (Quarevo.Application.MbApplication<WFSimulatorContext, WFSimulatorStatesList>.IsRunning)
                    {
                        // On the first pass the stopwatch has not started yet, so the time check
                        // is skipped and a send always happens.
                        if (lChrono.IsRunning)
                        {
                            if (lChrono.Elapsed.TotalMilliseconds >= lMaxTime)
                            {
                                break;
                            }
                        }
                        mContext.getNetworkLink().sendMessage(MbNetworkMessage.BuildMessage(Network.NET_MSG_SEND_RESULTS_STREAM.ID, Network.NET_MSG_SEND_RESULTS_STREAM.BuildData(getResults())));
                        MbLogger.LogDebug("Sending current results to interface");
                        if (lChrono.IsRunning)
                        {
                            // Reset stops the stopwatch and zeroes it, so the following Start
                            // measures from the end of this send.
                            lChrono.Reset();
                        }
                        lChrono.Start();
                        System.Threading.Thread.Sleep(5000);
                    }
                });
                mSendResultsThread.Start();
            }
            else
            {
                MbLogger.LogError("Exercise: Can't send results. Thread is already running.");
            }
        }

        public bool isThreadBusy()
        {
            // Only ThreadState.Running counts as busy. Unstarted, Stopped, Aborted and
            // WaitSleepJoin (which covers the 5 s sleep) all return false.
            if (mSendResultsThread != null && mSendResultsThread.ThreadState == System.Threading.ThreadState.Running)
            {
                // Started
                return true;
            }
            else
            {
                // Not started
                return false;
            }
        }
    }
}
