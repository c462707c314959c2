/*
 * Holds an exercise's steps as a JSON array of step objects.
 */
namespace Quarevo.Vulcan.Object
{
    public class MbExerciseStepSet : MbJsonableArray<MbExerciseStep>
    {
        public MbExerciseStepSet()
        {
        }
    }
}
