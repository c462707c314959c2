/*
 * JSON array of MbGroup records; getById returns the first group whose Id matches, or null if none
 * does.
 */
using Quarevo.Tools;
using System;
using UnityEngine;

namespace Quarevo.Vulcan.Object
{
    public class MbGroupSet : MbJsonableArray<MbGroup>
    {
        public MbGroup getById(string pId)
        {
            return this.Values.Find(x => x.Id == pId);
        }
    }
}
