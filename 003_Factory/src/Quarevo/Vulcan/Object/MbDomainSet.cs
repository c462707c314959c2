using Quarevo.Tools;
using Quarevo.Logger;

namespace Quarevo.Vulcan.Object
{
    /// <summary>
    /// Class that defines an exercise block set for empty sampling
    /// </summary>
    public class MbDomainSet : MbJsonableArray<MbDomain>
    {
        public MbDomainSet()
        {
        }

        public MbDomain getByUId(string pUId)
        {
            // Returns the first domain with this UId, or null when none matches.
            return Values.Find(x => x.UId == pUId);
        }
    }
}
