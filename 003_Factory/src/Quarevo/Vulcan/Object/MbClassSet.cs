/*
 * JSON array of MbClass records; getById returns the first one with a matching Id, or null.
 */
using Quarevo.Tools;
using System;

namespace Quarevo.Vulcan.Object
{
    public class MbClassSet : MbJsonableArray<MbClass>
    {
        public MbClass getById(string pId)
        {
            return this.Values.Find(x => x.Id == pId);
        }
    }
}
