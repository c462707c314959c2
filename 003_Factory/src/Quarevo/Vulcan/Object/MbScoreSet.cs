/*
 * Typed JSON array of MbScore records with no members of its own.
 */
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbScoreSet : MbJsonableArray<MbScore>
    {
    }
}
