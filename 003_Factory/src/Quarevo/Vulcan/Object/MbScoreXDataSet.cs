/*
 * Typed JSON array of MbScoreXData records with no members of its own.
 */
using Quarevo.Tools;

namespace Quarevo.Vulcan.Object
{
    public class MbScoreXDataSet : MbJsonableArray<MbScoreXData>
    {
    }
}
