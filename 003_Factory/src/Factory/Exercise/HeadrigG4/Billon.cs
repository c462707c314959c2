/*
 * Holds three helpers for a billon: a component that switches its Rigidbody between constraint
 * modes, a debug component that copies the billon's state flags into inspector-visible fields
 * every frame, and a collision-state type whose enum entries map to numeric ids. The constraint
 * and debug components work independently. The debug one shows nothing until setBillon is called.
 * The constraint one needs its Rigidbody field assigned before Constraints is set to DEFAULT,
 * ROTATION or LOCKED.
 */
using Factory;
using Factory.Tools;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4
{
    /// <summary>
    /// Setting Constraints is the only way to reconfigure the Rigidbody here; the current mode is
    /// cached, so assigning the same value again does nothing.
    /// </summary>
    public class WFHeadrigG4BillonConstraintsComponent : MonoBehaviour
    {
        public enum WFConstraints
        {
            UNDEFINED,
            DEFAULT,
            ROTATION,
            LOCKED
        }
        public Rigidbody Rigidbody;
        /// <summary>
        /// Starts as UNDEFINED, the enum's first and default value, so a first assignment of
        /// UNDEFINED is ignored.
        /// </summary>
        protected WFConstraints mConstraints;
        public WFConstraints Constraints
        {
            get
            {
                return mConstraints;
            }
            set
            {
                updateConstraints(value);
            }
        }
        protected void updateConstraints(WFConstraints pConstraints)
        {
            // Skipping equal values also keeps LOCKED from running the joint teardown again on a
            // repeated assignment.
            if (mConstraints != pConstraints)
            {
                // UNDEFINED has no case, so switching to it leaves the Rigidbody constraints as
                // they were while still recording the new mode.
                switch (pConstraints)
                {
                    // DEFAULT and ROTATION both freeze only the X position, leaving Y, Z and every
                    // rotation axis free.
                    case WFConstraints.DEFAULT:
                        Rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
                        break;
                    case WFConstraints.ROTATION:
                        Rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
                        break;
                    case WFConstraints.LOCKED:
                        // Any joint created by getJoint is removed before all position and
                        // rotation axes are frozen.
                        destroyJoint();
                        Rigidbody.constraints = RigidbodyConstraints.FreezePosition
                                              | RigidbodyConstraints.FreezeRotation;
                        break;
                }
                mConstraints = pConstraints;
            }
        }
        private ConfigurableJoint mJoint;

        /// <summary>
        /// Creates the ConfigurableJoint lazily on the first call, configured in world space with
        /// its anchor at the local origin, and returns the cached joint afterwards; because Unity
        /// compares destroyed components equal to null, a call after destroyJoint adds a new joint.
        /// </summary>
        private ConfigurableJoint getJoint()
        {
            if (mJoint == null)
            {
                mJoint = gameObject.AddComponent<ConfigurableJoint>();
                mJoint.configuredInWorldSpace = true;
                mJoint.anchor = Vector3.zero;

            }
            return mJoint;
        }

        private void destroyJoint()
        {
            Quarevo.Rendering.MbGameObjectTools.DestroyImmediate(ref mJoint);
        }
    }

    public class WFHeadrigG4BillonDebugComponent : MonoBehaviour
    {
        public bool IsCutting;
        public bool IsLocked;
        public bool IsRotating;
        public int CutQuantity;
        public bool CollideProvisionConveyor;
        public bool CollideProvisionConveyorButee;
        public bool CollideCart;
        public bool CollideCartRotateMeca;
        public bool CollideCartRotateClaws;
        public bool CollideCartCaissons;
        public bool CollideClaws;
        public bool CollideEvacuationConveyor;
        public bool CollideEvacuationConveyorG1;
        public bool CollideEvacuationConveyorG2;
        public bool ZoneProvisionConveyor;
        public bool ZoneProvisionConveyorButee;
        public bool ZoneCart;
        public bool ZoneEvacuationConveyor;
        public int VertexQuantity;
        private WFHeadrigG4Billon mBillon;
        /// <summary>
        /// Refreshes at once so the fields hold the new billon's values without waiting for the
        /// next frame.
        /// </summary>
        public void setBillon(WFHeadrigG4Billon pBillon)
        {
            mBillon = pBillon;
            Update();
        }
        /// <summary>
        /// Unity calls this each frame while the component is enabled; with no billon assigned, the
        /// fields keep their last values.
        /// </summary>
        private void Update()
        {
            if (mBillon != null)
            {
                IsCutting = mBillon.getState().IsCutting;
                IsLocked = mBillon.getState().IsLocked;
                IsRotating = mBillon.getState().IsRotating;
                CutQuantity = mBillon.getCutQuantity();
                CollideProvisionConveyor = mBillon.getState().CollideProvisionConveyor;
                CollideProvisionConveyorButee = mBillon.getState().CollideProvisionConveyorButee;
                CollideCart = mBillon.getState().CollideCart;
                CollideCartRotateMeca = mBillon.getState().CollideCartRotateMeca;
                CollideCartRotateClaws = mBillon.getState().CollideCartRotateClaws;
                CollideCartCaissons = mBillon.getState().CollideCartCaissons;
                CollideClaws = mBillon.getState().CollideClaws;
                CollideEvacuationConveyor = mBillon.getState().CollideEvacuationConveyor;
                CollideEvacuationConveyorG1 = mBillon.getState().CollideEvacuationConveyorG1;
                CollideEvacuationConveyorG2 = mBillon.getState().CollideEvacuationConveyorG2;
                ZoneProvisionConveyor = mBillon.getState().ZoneProvisionConveyor;
                ZoneProvisionConveyorButee = mBillon.getState().ZoneProvisionConveyorButee;
                ZoneCart = mBillon.getState().ZoneCart;
                ZoneEvacuationConveyor = mBillon.getState().ZoneEvacuationConveyor;
                // Counts the vertices of the mesh on the billon's own game object, and throws if
                // that object has no MeshFilter.
                VertexQuantity = mBillon.getGameObject().GetComponent<MeshFilter>().mesh.vertices.Length;
            }
        }
    }

    public class WFHeadrigG4BillonCollideState : WFACollideState<WFHeadrigG4BillonCollideState.WFEntry>
    {
        public enum WFEntry
        {
            C_PROVISION_CONVEYOR,
            C_PROVISION_CONVEYOR_BUTEE,
            C_CART,
            C_CART_ROTATE_MECA_1,
            C_CART_ROTATE_MECA_2,
            C_CART_ROTATE_CLAW_1,
            C_CART_ROTATE_CLAW_2,
            C_CART_CAISSON_1,
            C_CART_CAISSON_2,
            C_CART_CAISSON_3,
            C_CART_CAISSON_4,
            C_CART_CLAW_1,
            C_CART_CLAW_2,
            C_CART_CLAW_3,
            C_CART_CLAW_4,
            C_BLADE,
            C_EVACUATION_CONVEYOR,
            C_EVACUATION_CONVEYOR_G1,
            C_EVACUATION_CONVEYOR_G2,
            C_RETAKE_CIRCUIT
        }
        public WFHeadrigG4BillonCollideState(string[] pCollideNames)
        : base(pCollideNames)
        {
        }
        /// <summary>
        /// Ids are the enum ordinals, so C_PROVISION_CONVEYOR is 0 and C_RETAKE_CIRCUIT is 19;
        /// inserting or reordering entries shifts every later id.
        /// </summary>
        protected override int EntryToId(WFEntry pEntry)
        {
            return (int)pEntry;
        }
    }
}
