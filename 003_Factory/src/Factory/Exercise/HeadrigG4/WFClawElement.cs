using Quarevo;
using Quarevo.Animations;
using Quarevo.Logger;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4
{
    /// <summary>
    /// WFClawElement class gather the element bound to each claw actuator. Each claw element has a unique index.
    /// Each actuator contains three entities which are a claw, a claw support and a component that helps in detecting collisions with other objects.
    /// This class also contains some useful function for each entity in order to make the simulation.
    /// </summary>
    public class WFClawElement
    {     
        /// <summary>
        /// This component stores the collisions state of the claw.
        /// </summary>
        protected WFClawElementCollideState mCollideState;

        /// <summary>
        /// Mark the element as blade detected or not.
        /// </summary>
        protected bool mIntersectBlade;
        /// <summary>
        /// Initial local position of the collider object
        /// </summary>
        private Vector3 m_InitialPosition;
        /// <summary>
        /// Name of the collider that will trigger the claws collisions
        /// </summary>
        protected static readonly string C_COL_CLAW_NAME_ = MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "griffe0";
        /// <summary>
        /// Name of the Collider added to the collider that will trigger the collisions
        /// </summary>
        protected static readonly string C_COLLIDER_DETECT_COMPONENT_UID = "clawcoldetect";
        /// <summary>
        /// Index of the claw actuator
        /// </summary>
        protected int Index { get; private set; }

        /// <summary>
        /// Claw of the actuator
        /// </summary>
        public MbAnimatedObject Claw { get; protected set; }
        /// <summary>
        /// Claw support for the claw
        /// </summary>
        public MbAnimatedObject ClawSupport { get; protected set; }
        /// <summary>
        /// Get the name of the collider to add to the invisible collider that will trigger the collision
        /// </summary>
        public string ColliderName
        {
            // The collider name is the pattern prefix followed by the index, so index 3 gives the
            // prefix plus "griffe03"; indices above 9 give "griffe010", which would need matching
            // scene names.
            get { return C_COL_CLAW_NAME_ + Index; }
        }



        /// <summary>
        /// This is the constructor that initialize every component required for the actuator. 
        /// </summary>
        /// <param name="pIndex">Index of the actuator</param>
        /// <param name="pCollideNames">Collider that will detect the blade</param>
        /// <param name="pAnimations">Animation set that will be bound to each component of the actuator</param>
        public WFClawElement(int pIndex, string[] pCollideNames, MbAnimations pAnimations)
        {
            Index = pIndex;

            // The collider is looked up before anything else because the physics setup, the
            // initial position and the trigger delegates below all dereference it; a missing
            // collider fails here rather than at a later step.
            GameObject vColliderObject = MbGameObjectTools.FindByName(ColliderName, pAnimations.getRootObject());

            // Animation object names follow the same "griffe0" plus index pattern as the collider,
            // so the scene naming must stay consistent for all three.
            Claw = new MbAnimatedObject("Griffe " + pIndex, "griffe0" + pIndex);
            ClawSupport = new MbAnimatedObject("Support griffe " + pIndex, "supportGriffe0" + pIndex);

            Claw.initialize(pAnimations, WFConstants.C_UNITY_TO_CM, WFConstants.C_ANIM_EPSILON);
            ClawSupport.initialize(pAnimations, WFConstants.C_UNITY_TO_CM, WFConstants.C_ANIM_EPSILON);
            
            mCollideState = new WFClawElementCollideState(pCollideNames);           
            mIntersectBlade = false;

            // The collider must carry a kinematic rigidbody before the trigger delegate is
            // attached so that trigger events reach it without physics moving the object.
            enablePhysic(vColliderObject);

            // The local position is saved after the physics setup and is restored every fixed
            // step, which keeps the detector fixed relative to its parent.
            m_InitialPosition = vColliderObject.transform.localPosition;

            MbDelegateComponent vDelegate = MbDelegateComponent.Set(vColliderObject, C_COLLIDER_DETECT_COMPONENT_UID);
            vDelegate.setOnTriggerDelegate(bladeOnTriggerDelegate);
            vDelegate.setFixedUpdateDelegate(fixedUpdateDelegate);
        }



        /// <summary>
        /// Allows to know the state of the claw animation
        /// </summary>
        /// <returns>Return true if the end of the animation is complete, false if not</returns>
        public bool isClawAnimationEnded()
        {
            // The claw is counted as fully down only at the end of its animation range, position
            // 1.
            if (Claw.Animation.getPosition() >= 1f)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Allows to check if the animation of position bound is enabled or not
        /// </summary>
        /// <returns>Return true if the position animation of the claw is bounded, false if not</returns>
        public bool isClawAnimationPosBoundsEnabled()
        {
            return Claw.Animation.isPosBoundsEnabled();
        }
        /// <summary>
        /// Unbound the claw animation position
        /// </summary>
        public void onUnClawing()
        {
            Claw.Animation.unsetPosBounds();
        }
        public void onClawing()
        {
            Claw.Animation.pause();
            // Clawing freezes the claw where it stopped and limits its range to between 0 and that
            // position, so it can rise but cannot go further down into the log until the bounds
            // are removed.
            Claw.Animation.setPosBounds(0f, Claw.Animation.getPosition(),
                MbAnimation.MbPosBoundsMode.FORCE_NEAREST, 1f);
        }
        /// <summary>
        /// Play the animation to reverse in the claw animation with given speed
        /// </summary>
        /// <param name="pPlaySpeed">Speed of the animation</param>
        public void onClawUp(float pPlaySpeed)
        {
            Claw.Animation.playReverse(pPlaySpeed);
        }
        /// <summary>
        /// Pause the animation in the claw animation
        /// </summary>
        public void onClawPause()
        {
            Claw.Animation.pause();
        }
        /// <summary>
        /// Play the animation in the claw animation with given speed
        /// </summary>
        /// <param name="pPlaySpeed">Speed of the animation</param>
        public void onClawDown(float pPlaySpeed)
        {
            Claw.Animation.play(pPlaySpeed);
        }
        /// <summary>
        /// Invert the direction of the claw animation and continue to play with given speed
        /// </summary>
        /// <param name="pPlaySpeed">Speed of the animation</param>
        /// <returns>Return the direction before invert the animation</returns>
        public MbAnimation.MbDirection onClawToggle(float pPlaySpeed)
        {
            // The direction is read before inverting so the caller learns which way the claw was
            // going.
            MbAnimation.MbDirection vLastDirection = Claw.Animation.getLastDirection();
            Claw.Animation.invertPlay(pPlaySpeed);
            return vLastDirection;
        }



        /// <summary>
        /// Initialize the animation for the claw support
        /// </summary>
        /// <param name="pWeakPos">Lower bound position</param>
        /// <param name="pStrongPos">Upper bound position</param>
        /// <param name="pStrongByDefault">Select the high or low position animation as default</param>
        public void initializeClawSupportAnimation(float pWeakPos, float pStrongPos, bool pStrongByDefault)
        {
            // Stop animation and bound animation between two position
            ClawSupport.Animation.pause();
            // The support bounds must be set before the immediate position so the default lies
            // inside the allowed range.
            ClawSupport.Animation.setPosBounds(pWeakPos, pStrongPos,
                MbAnimation.MbPosBoundsMode.FORCE_NEAREST, 1f);

            // Set the default position for the claw support
            ClawSupport.Animation.setPositionImmediately(pStrongByDefault ? pStrongPos : pWeakPos);
        }
        /// <summary>
        /// Play the claw support animation
        /// </summary>
        /// <param name="pStrongPos">True to move the claw support animation to high position,
        /// false to move it to low position</param>
        /// <param name="pSpeed">Speed of the animation</param>
        public void onClawSupportPosChanged(bool pStrongPos, float pSpeed)
        {
            if (pStrongPos)
            {
                ClawSupport.Animation.play(pSpeed);
            }
            else
            {
                ClawSupport.Animation.playReverse(pSpeed);
            }
        }
        /// <summary>
        /// Return if the claw support is on high position
        /// </summary>
        /// <param name="pStrongPos">High position of the claw support animation</param>
        /// <returns>Return true if the claw support animation is on high position, false if not</returns>
        public bool isClawSupportStrongPos(float pStrongPos)
        {
            // The strong position is the upper bound, so reaching or exceeding it means the
            // support is fully up.
            if (ClawSupport.Animation.getPosition() >= pStrongPos)
            {
                return true;
            }
            return false;
        }

        
        /// <summary>
        /// Return if the blade has been detected by the collider of the claw
        /// </summary>
        /// <returns>Return true if the blade has been detected, false if not</returns>
        public bool isIntersectBlade()
        {
            return mIntersectBlade;
        }

        /// <summary>
        /// This functions are callback that are run along side the automatic update function of every script
        /// </summary>
        /// <param name="pThis">Script containing the update function</param>
        protected void fixedUpdateDelegate(MbDelegateComponent pThis)
        {
            // Resetting the position first undoes any drift of the detector before the blade state
            // for this step is read.
            pThis.transform.localPosition = m_InitialPosition;
            // The blade state is popped once per fixed step, so the flag reflects only the
            // triggers gathered since the previous step.
            mIntersectBlade = mCollideState.popStateIn(WFClawElementCollideState.WFEntry.C_BLADE);
        }
        /// <summary>
        /// This function is a callback that allows the game to detect collision with objects
        /// </summary>
        /// <param name="pThis">Script calling the detection</param>
        /// <param name="pCollider">The collider of the collider that can interact with other</param>
        /// <param name="pContext">Context of the collision</param>
        protected void bladeOnTriggerDelegate(MbDelegateComponent pThis, Collider pCollider,
            MbDelegateComponent.MbCollideContext pContext)
        {
            // Only colliders whose names were given to the collide state are expected to count,
            // and every trigger is recorded under the blade entry.
            mCollideState.updateState(pCollider.gameObject.name, WFClawElementCollideState.WFEntry.C_BLADE, pContext);
        }
        /// <summary>
        /// Give rigidbody properties to an object
        /// </summary>
        /// <param name="pObject">Object that will hold the collider</param>
        private void enablePhysic(GameObject pObject)
        {
            MbGameObjectTools.SetKinematicRigidbody(pObject);
        }
    }
}
