/*
 * Decides at random, rate-limited moments whether a product should be taken away. A call returns
 * true only after the minimum gap since the last true result has passed and a random draw hits
 * zero. The level sets the size of that draw range.
 */
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using System;

namespace Factory.Exercise.Canter
{
    public class WFCanterProductEater
    {
        protected long                  mLastEatTime;
        protected long                  mMinTimeBetweenEats;
        protected int                   mEatRandomRange;

        public WFCanterProductEater ()
        {
            // Calling init through setLevel also starts the timer, so nothing is eaten during the
            // first gap.
            setLevel (MbExerciseLevel.BEGINNER);
        }

        public void setLevel (MbExerciseLevel pLevel)
        {
            // All levels use the same gap; a wider draw range lowers the chance per call. For
            // example, once the gap has passed, an EXPERT call succeeds only when the draw lands
            // on 0 out of the 700-value range. Any other level leaves the earlier settings in
            // place.
            switch(pLevel)
            {
                case MbExerciseLevel.BEGINNER:
                    init (3000, 200); break; 
                case MbExerciseLevel.ADVANCED:
                    init (3000, 500); break; 
                case MbExerciseLevel.EXPERT:
                    init (3000, 700); break; 
                default:
                    break;
            }
        }

        protected void init (long pMinTimeBetweenEats, int pEatRandomRange)
        {
            // A level change also restarts the gap.
            mLastEatTime        =   MbUtilities.GetExecutionTime ();
            mMinTimeBetweenEats =   pMinTimeBetweenEats;
            mEatRandomRange     =   pEatRandomRange;
        }

        public bool shouldEat ()
        {
            if(MbUtilities.GetExecutionTimeSince (mLastEatTime) > mMinTimeBetweenEats &&
                MbRandom.Range (0, mEatRandomRange) == 0)
            {
                // The timer restarts only on success, so failed draws keep retrying on each call
                // after the gap.
                mLastEatTime = MbUtilities.GetExecutionTime ();
                return true;
            }

            return false;
        }
    }
}
