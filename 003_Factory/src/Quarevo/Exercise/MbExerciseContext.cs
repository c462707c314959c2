using Quarevo.Tools;
using Quarevo.Vulcan.Object;

namespace Quarevo.Exercise
{
    /// <summary>
    /// What the steps of one run share: the exercise variation, the tool, the results and the
    /// clock. The results and the clock start when the context is built.
    /// </summary>
    public abstract class MbExerciseContext<T> where T : MbExerciseTool
    {
        protected MbExerciseVariation mExercise;
        protected T mTool;
        protected MbScore mResults;
        protected long mStartTime;
        protected MbIExercise mRunningExercise;

        /// <summary>
        /// pEnableSampling turns on the sampling of the results (a time and a value per learning
        /// variable at each step update).
        /// </summary>
        protected MbExerciseContext(MbExerciseVariation pExercise, T pTool, bool pEnableSampling)
        {
            mExercise = pExercise;
            mTool = pTool;
            mResults = new MbScore(pEnableSampling);
            // One sampling slot per learning variable of the variation, for the analyzers to fill.
            mResults.begin(pExercise);
            mStartTime = MbUtilities.GetExecutionTime();
        }

        public T getTool()
        {
            return mTool;
        }

        public MbExerciseVariation getExercise()
        {
            return mExercise;
        }

        public MbScore getResults()
        {
            return mResults;
        }

        /// <summary>
        /// Milliseconds since the context was built.
        /// </summary>
        public long getExecutionTime()
        {
            return MbUtilities.GetExecutionTimeSince(mStartTime);
        }

        /// <summary>
        /// Steps of the exercise that runs in this context; 0 before an exercise takes it.
        /// </summary>
        public int getStepsCount()
        {
            return mRunningExercise != null ? mRunningExercise.getStepsCount() : 0;
        }

        /// <summary>
        /// Number of the current step, from 1; 0 before an exercise takes the context.
        /// </summary>
        public int getCurrentStepNumber()
        {
            return mRunningExercise != null ? mRunningExercise.getCurrentStepNumber() : 0;
        }

        /// <summary>
        /// Sends a message of the exercise out, to whoever follows the run.
        /// </summary>
        public abstract void sendMessage(int pMessageId, JSONNode pMessageData);

        /// <summary>
        /// Destroys the tool. The results stay readable.
        /// </summary>
        public virtual void destroy()
        {
            mTool.destroy();
        }

        internal void setRunningExercise(MbIExercise pExercise)
        {
            mRunningExercise = pExercise;
        }
    }
}
