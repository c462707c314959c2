/*
 * Result of an exercise update: EXERCISE_ENDED is 0 and EXERCISE_RUNNING is 1.
 */
namespace Quarevo.Exercise
{
  public enum MbExerciseUpdateResult
  {
    EXERCISE_ENDED,
    EXERCISE_RUNNING
  }
}
