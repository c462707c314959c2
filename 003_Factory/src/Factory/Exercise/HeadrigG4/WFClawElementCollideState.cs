using Factory.Tools;

namespace Factory.Exercise.HeadrigG4
{
    /// <summary>
    /// This class allows to detect the collision of an object and save it in a table
    /// </summary>
    public class WFClawElementCollideState : WFACollideState<WFClawElementCollideState.WFEntry>
    {
        
        /// <summary>
        /// Possible values of the collider
        /// </summary>
        public enum WFEntry
        {
            /// <summary>
            /// The entry value is used directly as the table id, so new entries must keep
            /// contiguous values from zero.
            /// </summary>
            C_BLADE
        }

        /// <summary>
        /// Constructor of the collide state
        /// </summary>
        /// <param name="pCollideNames">Name(s) of the collider(s)</param>
        public WFClawElementCollideState(string[] pCollideNames) : base(pCollideNames)
        {
        }

        /// <summary>
        /// Return the id of the collide state with the given enum value
        /// </summary>
        /// <param name="pEntry">Enum value of the collider state</param>
        /// <returns>Return the id of the collider state corresponding to the collider state table</returns>
        protected override int EntryToId(WFEntry pEntry)
        {
            // This cast maps C_BLADE to id 0.
            return (int) pEntry;
        }
    }
}
