/*
 * Holds a list of exercise variations as a JSON array.
 */
namespace Quarevo.Vulcan.Object
{
    public class MbExerciseVariationSet : MbJsonableArray<MbExerciseVariation>
    {
        public MbExerciseVariationSet()
        {
        }
    }
}
