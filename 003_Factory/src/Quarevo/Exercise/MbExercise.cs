using System.Collections.Generic;
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;

namespace Quarevo.Exercise
{
    /// <summary>
    /// An exercise: steps run one after the other in a context (C) that holds the tool (T).
    /// The first update initializes the exercise and enters the first step. Each update runs the
    /// current step, then sends the messages it added, in order: each one goes through
    /// onMessageToSend, out through the context when that returns true, and then
    /// EX_MSG_STEP_ENDED leaves the step for the next one (the run succeeds after the last one).
    /// After EX_MSG_FATAL_ERROR the steps stop; the run ends as failed (FAILURE_FATAL, its cause
    /// as the failure code) when the GUI sends the message back, once it is acknowledged. At its
    /// end the run destroys its context, scores its results and calls onExerciseEnded; update
    /// then returns EXERCISE_ENDED.
    /// </summary>
    public abstract class MbExercise<C, S, T> : MbIExercise
        where C : MbExerciseContext<T>
        where S : MbExerciseStep<C, T>
        where T : MbExerciseTool
    {
        protected C mContext;
        protected List<S> mSteps;
        protected int mCurrentStepIndex;
        protected bool mIsStarted;
        protected bool mIsInStep;
        protected bool mIsEnded;
        protected string mFatalCause;

        protected abstract List<S> buildSteps(C pContext);

        protected MbExercise(C pContext)
        {
            mContext = pContext;
            mSteps = buildSteps(pContext);
            mCurrentStepIndex = 0;
            mContext.setRunningExercise(this);
        }

        /// <summary>
        /// Runs once, at the first update, after every constructor of the exercise has run and
        /// before the first step is entered.
        /// </summary>
        public virtual void initializeAfterCreation()
        {
        }

        public MbExerciseUpdateResult update()
        {
            if (!mIsStarted)
            {
                mIsStarted = true;
                initializeAfterCreation();
                if (mSteps.Count == 0)
                {
                    endExercise(MbScoreStatus.SUCCEED, string.Empty);
                }
                else
                {
                    enterStep();
                }
            }
            if (!mIsEnded && mFatalCause == null)
            {
                S lStep = mSteps[mCurrentStepIndex];
                lStep.onUpdate(mContext);
                // Messages added after EX_MSG_STEP_ENDED in the same update still go out.
                while (!mIsEnded && mFatalCause == null && lStep.hasMessageToSend())
                {
                    KeyValuePair<int, JSONNode> lMessage = lStep.popMessageToSend();
                    sendMessage(lMessage.Key, lMessage.Value);
                }
            }
            return mIsEnded ? MbExerciseUpdateResult.EXERCISE_ENDED : MbExerciseUpdateResult.EXERCISE_RUNNING;
        }

        /// <summary>
        /// A message for the exercise, kept in the current step's queue until the step reads it.
        /// EX_MSG_LEAVE_BEFORE_END, the trainee leaving, ends the run as aborted; EX_MSG_FATAL_ERROR
        /// sent back after a fatal error ends it as failed.
        /// </summary>
        public void receiveMessage(int pMessageId, JSONNode pMessageData)
        {
            if (mIsEnded)
            {
                return;
            }
            if (pMessageId == EX_MSG_LEAVE_BEFORE_END.ID)
            {
                endExercise(MbScoreStatus.FAILURE_ABORTED, string.Empty);
            }
            else if (pMessageId == EX_MSG_FATAL_ERROR.ID && mFatalCause != null)
            {
                endExercise(MbScoreStatus.FAILURE_FATAL, mFatalCause);
            }
            else if (mCurrentStepIndex < mSteps.Count)
            {
                mSteps[mCurrentStepIndex].receiveMessage(pMessageId, pMessageData);
            }
        }

        public bool hasStepsToPerform()
        {
            return !mIsEnded && mCurrentStepIndex < mSteps.Count;
        }

        public int getStepsCount()
        {
            return mSteps.Count;
        }

        /// <summary>
        /// From 1; the last step's number once the run is over.
        /// </summary>
        public int getCurrentStepNumber()
        {
            return mSteps.Count == 0 ? 0 : mCurrentStepIndex + 1;
        }

        public MbScore getResults()
        {
            return mContext.getResults();
        }

        public C getContext()
        {
            return mContext;
        }

        /// <summary>
        /// Called with each message a step sends, before it goes out. Returns whether it goes out
        /// through the context: here always.
        /// </summary>
        protected virtual bool onMessageToSend(int pMessageId, JSONNode pMessageData, C pContext)
        {
            return true;
        }

        /// <summary>
        /// Called once at the end of the run, the results scored with pStatus, before the context
        /// is destroyed.
        /// </summary>
        protected virtual void onExerciseEnded(MbScoreStatus pStatus)
        {
            MbLogger.LogInfo("Exercise ended: " + getResults().Status + ", score " + getResults().Score);
        }

        protected void sendMessage(int pMessageId, JSONNode pMessageData)
        {
            if (onMessageToSend(pMessageId, pMessageData, mContext))
            {
                mContext.sendMessage(pMessageId, pMessageData);
            }

            if (pMessageId == EX_MSG_STEP_ENDED.ID)
            {
                if (mCurrentStepIndex + 1 < mSteps.Count)
                {
                    leaveStep();
                    mCurrentStepIndex++;
                    enterStep();
                }
                else
                {
                    endExercise(MbScoreStatus.SUCCEED, string.Empty);
                }
            }
            else if (pMessageId == EX_MSG_FATAL_ERROR.ID)
            {
                mFatalCause = pMessageData != null ? MbValidator.String(pMessageData["VALUE"]) : string.Empty;
            }
        }

        protected void enterStep()
        {
            mSteps[mCurrentStepIndex].onEnter(mContext);
            mIsInStep = true;
        }

        protected void leaveStep()
        {
            mIsInStep = false;
            mSteps[mCurrentStepIndex].onLeave(mContext);
        }

        /// <summary>
        /// The step entered is left and the context is destroyed (its analyzers score their learning
        /// variables as they are cleared), then the results take the failure code and their score (a
        /// success under the variation's threshold becomes FAILED) and onExerciseEnded runs with the
        /// results' status.
        /// </summary>
        protected void endExercise(MbScoreStatus pStatus, string pFailureCode)
        {
            mIsEnded = true;
            if (mIsInStep)
            {
                leaveStep();
            }
            mContext.destroy();
            getResults().FailureCode = pFailureCode;
            getResults().finished(pStatus, mContext.getExercise().SuccessThreshold);
            onExerciseEnded(getResults().Status);
        }
    }
}
