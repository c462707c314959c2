/*
 * Typed JSON array of MbLearningVar records with no members of its own.
 */
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbLearningVarSet : MbJsonableArray<MbLearningVar>
    {
    }
}
