/*
 * JSON array of simulation variables with lookups by UId and typed getters that return a default
 * when the UId is absent.
 */
using Quarevo.Tools;
using System;

namespace Quarevo.Vulcan.Object
{
    public class MbSimulationVarSet : MbJsonableArray<MbSimulationVar>
    {
        /// <summary>
        /// Returns the first variable with the given UId, or null if none matches.
        /// </summary>
        public MbSimulationVar getByUId(string pUId)
        {
            return this.Values.Find(x => x.UId == pUId);
        }

        //// Typed getters

        public bool getBoolValueByUId(string pUId, bool pDefault = false)
        {
            // The default is used only when the UId is missing; a variable of another type still
            // returns its ValueB.
            var lVar = this.getByUId(pUId);
            if (lVar != null)
            {
                return lVar.ValueB;
            }
            else
            {
                return pDefault;
            }
        }

        public string getStringValueByUId(string pUId, string pDefault = "")
        {
            var lVar = this.getByUId(pUId);
            if (lVar != null)
            {
                return lVar.ValueS;
            }
            else
            {
                return pDefault;
            }
        }

        public int getIntValueByUId(string pUId, int pDefault = 0)
        {
            var lVar = this.getByUId(pUId);
            if (lVar != null)
            {
                // Convert.ToInt32 rounds the float to the nearest integer with ties to even, so
                // 3.7 gives 4 and 2.5 gives 2; values outside the int range throw
                // OverflowException.
                return Convert.ToInt32(lVar.ValueF);
            }
            else
            {
                return pDefault;
            }
        }
    }
}
