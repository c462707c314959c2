/*
 * Copies a headrig billon's state into public fields every frame so that its cutting, locking,
 * rotation, collision and zone flags, cut count and mesh vertex count can be watched in the
 * inspector. The values are only read from the billon and are never written back to it. setBillon
 * attaches the billon and refreshes the fields at once.
 */
using UnityEngine;

namespace Factory.Exercise.Headrig
{
    public class WFHeadrigBillonDebugComponent : MonoBehaviour
    {
        public bool		IsCutting;
		public bool		IsLocked;
		public bool		IsRotating;
		public int		CutQuantity;
		public bool		CollideProvisionConveyor;
		public bool		CollideCart;
        public bool		CollideCartRotateMeca;
        public bool		CollideCartRotateClaws;
        public bool		CollideCartCaissons;
        public bool     CollideClaws;
        public bool		CollideEvacuationConveyor;
        public bool		CollideEvacuationConveyorG1;
        public bool		CollideEvacuationConveyorG2;
        public bool		ZoneProvisionConveyor;
        public bool		ZoneCart;
        public bool		ZoneEvacuationConveyor;
        public int		VertexQuantity;
        private WFHeadrigBillon mBillon;

        public void setBillon(WFHeadrigBillon pBillon)
        {
            mBillon = pBillon;
            // Update is called right away so the fields are filled without waiting for the next
            // frame.
            Update();
        }
        
        void Update()
        {
            // Until a billon is set, the fields keep their last values, or their defaults if none
            // were ever set.
            if(mBillon != null)
            {
                IsCutting = mBillon.getState().IsCutting;
                IsLocked = mBillon.getState().IsLocked;
                IsRotating = mBillon.getState().IsRotating;
                CutQuantity = mBillon.getCutQuantity();
                CollideProvisionConveyor = mBillon.getState().CollideProvisionConveyor;
                CollideCart = mBillon.getState().CollideCart;
                CollideCartRotateMeca = mBillon.getState().CollideCartRotateMeca;
                CollideCartRotateClaws = mBillon.getState().CollideCartRotateClaws;
                CollideCartCaissons = mBillon.getState().CollideCartCaissons;
                CollideClaws = mBillon.getState().CollideClaws;
                CollideEvacuationConveyor = mBillon.getState().CollideEvacuationConveyor;
                CollideEvacuationConveyorG1 = mBillon.getState().CollideEvacuationConveyorG1;
                CollideEvacuationConveyorG2 = mBillon.getState().CollideEvacuationConveyorG2;
                ZoneProvisionConveyor = mBillon.getState().ZoneProvisionConveyor;
                ZoneCart = mBillon.getState().ZoneCart;
                ZoneEvacuationConveyor = mBillon.getState().ZoneEvacuationConveyor;
                // The billon's object must have a MeshFilter, otherwise GetComponent returns null
                // and this line throws. Unity's mesh accessor works on an instance mesh rather
                // than the shared asset.
                VertexQuantity = mBillon.getGameObject().GetComponent<MeshFilter>().mesh.vertices.Length;
            }
        }
    }
}
