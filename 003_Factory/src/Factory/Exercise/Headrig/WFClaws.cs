/*
 * Tracks, for two claw objects, whether each is touching the lame, by hooking Unity trigger and
 * fixed-update callbacks. Each claw has its own collide state, and its trigger callbacks feed that
 * state the name of the other collider. On each physics step, the claw's flag is overwritten with
 * what popStateIn reports for the C_LAME entry. The isClaw…IntersectLame accessors therefore
 * reflect the most recent fixed update, not an individual trigger event.
 */
using Factory.Tools;
using Quarevo.Rendering;
using UnityEngine;


namespace Factory.Exercise.Headrig
{    
    public class WFClawCollideState : WFACollideState<WFClawCollideState.WFEntry>
    {
        public WFClawCollideState(string[] pCollideNames)
            : base(pCollideNames)
        {
        }

        /// <summary>
        /// Maps the single entry to its integer id for the base class; C_LAME is the first enum
        /// member, so it maps to 0.
        /// </summary>
        protected override int EntryToId(WFEntry pEntry)
        {
            return (int)pEntry;
        }

        public enum WFEntry
        {
            C_LAME
        }
    }

    public class WFClaws
    {                
        protected WFClawCollideState mClaw1CollideState;
        protected WFClawCollideState mClaw2CollideState;

        protected bool mClaw1IntersectLame;
        protected bool mClaw2IntersectLame;

        /// <summary>
        /// Both collide states receive the same name list, so the two claws react to the same set
        /// of colliders.
        /// </summary>
        public WFClaws(GameObject pClaw1, GameObject pClaw2, string[] pCollideNames)
        {
            mClaw1CollideState = new WFClawCollideState(pCollideNames);
            mClaw2CollideState = new WFClawCollideState(pCollideNames);

            mClaw1IntersectLame = false;
            mClaw2IntersectLame = false;

            // Physics is set up on each claw before its delegate component is attached.
            enablePhysic(pClaw1);
            enablePhysic(pClaw2);

            // The same component id is used on both claws, but claw 1 is wired only to the Claw1
            // delegates and claw 2 only to the Claw2 ones, so their states stay separate.
            MbDelegateComponent lClaw1Delegate = MbDelegateComponent.Set(pClaw1, C_COLLIDER_DETECT_COMPONENT_UID);
            lClaw1Delegate.setOnTriggerDelegate(Claw1LameOnTriggerDelegate);
            lClaw1Delegate.setFixedUpdateDelegate(Claw1FixedUpdateDelegate);

            MbDelegateComponent lClaw2Delegate = MbDelegateComponent.Set(pClaw2, C_COLLIDER_DETECT_COMPONENT_UID);
            lClaw2Delegate.setOnTriggerDelegate(Claw2LameOnTriggerDelegate);
            lClaw2Delegate.setFixedUpdateDelegate(Claw2FixedUpdateDelegate);
        }

        //-------------------------------------------------------------------------
        // Observer
        //-------------------------------------------------------------------------
        public bool isClaw1IntersectLame()
        {
            return mClaw1IntersectLame;
        }

        public bool isClaw2IntersectLame()
        {
            return mClaw2IntersectLame;
        }

        //-------------------------------------------------------------------------
        // INTERSECTION HOOKS
        //-------------------------------------------------------------------------
        protected void Claw1FixedUpdateDelegate(MbDelegateComponent pThis)
        {
            // The flag is reassigned on every fixed step, so it holds only the value popStateIn
            // returned for the latest step.
            mClaw1IntersectLame = mClaw1CollideState.popStateIn(WFClawCollideState.WFEntry.C_LAME);
        }

        protected void Claw1LameOnTriggerDelegate(MbDelegateComponent pThis, Collider pCollider, MbDelegateComponent.MbCollideContext pContext)
        {
            // Passes the hit collider's GameObject name and the trigger context through unchanged;
            // the collide state decides whether that name counts.
            mClaw1CollideState.updateState(pCollider.gameObject.name, WFClawCollideState.WFEntry.C_LAME, pContext);
        }

        protected void Claw2FixedUpdateDelegate(MbDelegateComponent pThis)
        {
            mClaw2IntersectLame = mClaw2CollideState.popStateIn(WFClawCollideState.WFEntry.C_LAME);
        }

        protected void Claw2LameOnTriggerDelegate(MbDelegateComponent pThis, Collider pCollider, MbDelegateComponent.MbCollideContext pContext)
        {
            mClaw2CollideState.updateState(pCollider.gameObject.name, WFClawCollideState.WFEntry.C_LAME, pContext);
        }        
       
        
        private void enablePhysic(GameObject pObject)
        {
            Quarevo.Rendering.MbGameObjectTools.SetKinematicRigidbody(pObject);
        }
        
        //-------------------------------------------------------------------------
        // CONSTANTS
        //-------------------------------------------------------------------------
        protected static readonly string C_COLLIDER_DETECT_COMPONENT_UID = "clawcoldetect";
    }
}
