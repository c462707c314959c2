/*
 * Defines the collision entries the headrig billon tracks and turns each one into the integer id
 * that the generic collide-state base uses.
 */
using Factory.Exercise;
using Factory.Tools;

namespace Factory.Exercise.Headrig
{
    public class WFHeadrigBillonCollideState : WFACollideState<WFHeadrigBillonCollideState.WFEntry>
    {
        public WFHeadrigBillonCollideState (string[] pCollideNames) : base(pCollideNames) {}

        /// <summary>
        /// The id is the enum's ordinal, counted from C_PROVISION_CONVEYOR = 0 up to
        /// C_EVACUATION_CONVEYOR_G2 = 12, so inserting or reordering a member shifts every later
        /// id.
        /// </summary>
        protected override int EntryToId (WFHeadrigBillonCollideState.WFEntry pEntry)
        {
            return (int)pEntry;
        }

        public enum WFEntry
        {
            C_PROVISION_CONVEYOR,
            C_CART,
            C_CART_ROTATE_MECA,
            C_CART_ROTATE_CLAW_1,
            	C_CART_ROTATE_CLAW_2,
            C_CART_CAISSON_1,
            	C_CART_CAISSON_2,
            C_CART_CLAW_1,
            	C_CART_CLAW_2,
            C_LAME,
            C_EVACUATION_CONVEYOR,
            C_EVACUATION_CONVEYOR_G1,
            C_EVACUATION_CONVEYOR_G2
        }
    }
}
