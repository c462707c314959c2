using Quarevo.Animations;
using Quarevo.Logger;
using Quarevo.Rendering;
using Quarevo.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Factory.Exercise.Canter.Element
{
    /// <summary>
    /// A processed billon is a billon that was on a conveyor and so features an animation.
    /// </summary>
    public class WFCanterProcessedBillon
    {
        /// <summary>
        /// The animation names inside the loaded asset are matched against these prefixes to
        /// separate success clips from error clips.
        /// </summary>
        protected static string C_ANIM_SUCCESS_NAME = "successAnim_";
        protected static string C_ANIM_ERR_NAME = "errorAnim_";
        protected static string C_ANIM_FILE_PATTERN = "_anim";
        /// <summary>
        /// The counter is shared by every instance, so ids stay unique for the whole run and also
        /// give unique names to the instantiated animation containers.
        /// </summary>
        protected static long cIdCounter = 0;

        protected WFCanterBillon mBillon;
        protected MbAnimation mAnimation;

        // True when the animation is one of an error
        protected bool mIsErrorAnimation;

        // Keeps in memory the index of the animation chosen
        protected int mRandomAnimIndex;

        protected long mId;

        protected Vector3 mRotation;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pBillon">Concerned billon.</param>
        /// <param name="pAnimationPattern">The pattern of the animation file for a particular element.</param>
        /// <param name="pIncident">True if incident.</param>
        /// <param name="pParentElement">Parent element of the element.</param>
        public WFCanterProcessedBillon(WFCanterBillon pBillon, string pAnimationPattern, bool pIncident, GameObject pParentElement)
        {
            mId = cIdCounter++;
            mBillon = pBillon;
            // -1 means no clip has been chosen yet. The index is kept across later updates, so
            // switching between success and error reuses the same variant whenever it exists.
            mRandomAnimIndex = -1;
            mRotation = new Vector3();

            update(pAnimationPattern, pIncident, pParentElement);
        }

        /// <summary>
        /// Update the animation according to the incident status.
        /// </summary>
        /// <param name="pAnimationPattern">The pattern of the animation file for a particular element.</param>
        /// <param name="pIncident">True if incident in the animation.</param>
        /// <param name="pParentElement">Parent element of the element.</param>
        public void update(string pAnimationPattern, bool pIncident, GameObject pParentElement)
        {
            mIsErrorAnimation = pIncident;

            // The current playback position is carried into the new animation, so swapping clips
            // does not make the billon jump back to the start.
            float lLastPosition = 0;
            if (mAnimation != null)
            {
                lLastPosition = mAnimation.getPosition();
            }

            parentBillon(pIncident, pParentElement, pAnimationPattern, lLastPosition);
        }

        /// <summary>
        /// Returns the handled billon.
        /// </summary>
        /// <returns></returns>
        public WFCanterBillon getBillon()
        {
            return mBillon;
        }

        /// <summary>
        /// Returns the current animation.
        /// </summary>
        /// <returns></returns>
        public MbAnimation getAnimation()
        {
            return mAnimation;
        }

        /// <summary>
        /// True if the element isn't yet fully processed
        /// and need to be animated.
        /// </summary>
        /// <returns></returns>
        public bool isStillProcessed()
        {
            // This needs an animation. mAnimation stays null when no matching clip was ever found.
            return mAnimation != null && !mAnimation.isAtEnd();
        }

        /// <summary>
        /// Returns true if the current animation is a bad one. 
        /// </summary>
        /// <returns></returns>
        public bool isErrorAnimation()
        {
            return mIsErrorAnimation;
        }

        /// <summary>
        /// Returns true if there is more to cut in the handled billon.
        /// </summary>
        /// <returns></returns>
        public bool hasMoreCut()
        {
            return mBillon.hasMoreCut();
        }

        /// <summary>
        /// Returns the position of the billon.
        /// </summary>
        /// <returns></returns>
        public Vector3 getPosition()
        {
            return mBillon.getPosition();
        }

        /// <summary>
        /// Returns the id of the billon.
        /// </summary>
        /// <returns></returns>
        public long getId()
        {
            return mId;
        }

        /// <summary>
        /// Cut the billon of the type given.
        /// </summary>
        /// <param name="pCutType">The type of the desired cut.</param>
        /// <returns></returns>
        public WFCanterBillon cut(WFCanterBillonType pCutType)
        {
            return getBillon().cut(pCutType);
        }

        /// <summary>
        /// Returns true if the billon could be cut from the given type.
        /// </summary>
        /// <param name="pCutType">The type of the cut.</param>
        /// <returns></returns>
        public bool isCutPossible(WFCanterBillonType pCutType)
        {
            return getBillon().isCutPossible(pCutType);
        }

        /// <summary>
        /// Destroys the billon.
        /// </summary>
        public void destroy()
        {
            unparentBillon();
            getBillon().destroy();
        }

        /// <summary>
        /// Gets the orientation of the object in degrees. Can be negative.
        /// </summary>
        /// <returns></returns>
        public float getRotation()
        {
            return getBillon().getRotation();
        }

        /// <summary>
        /// True if the billon should be oriented.
        /// </summary>
        /// <returns></returns>
        public bool shouldBeOriented()
        {
            return getBillon().shouldBeOriented();
        }

        /// <summary>
        /// Search for a matching animation and returns its sub parent.
        /// </summary>
        /// <param name="pAnimationRoot">Root item.</param>
        /// <param name="pAnimPattern">The pattern of the animation file for a particular element.</param>
        /// <returns></returns>
        protected GameObject getRandomAnimation(GameObject pAnimationRoot, string pAnimPattern)
        {
            if (pAnimationRoot != null)
            {
                if (pAnimationRoot.GetComponent<Animation>() != null)
                {
                    List<string> lListAnim = new List<string>();
                    foreach (AnimationState lAnimation in pAnimationRoot.GetComponent<Animation>())
                    {
                        if (lAnimation.name.Contains(pAnimPattern))
                        {
                            lListAnim.Add(lAnimation.name);
                        }
                    }
                    if (lListAnim.Count != 0)
                    {
                        // A new random pick is only made the first time, or when the stored index
                        // does not exist in this clip list.
                        if (mRandomAnimIndex == -1)
                        {
                            mRandomAnimIndex = MbRandom.Range(0, lListAnim.Count - 1);
                        }
                        else if (lListAnim.Count - 1 < mRandomAnimIndex)
                        {
                            MbLogger.LogWarning("Missing matching animation " + pAnimPattern + " with index " + mRandomAnimIndex + ". Taking random animation instead");
                            mRandomAnimIndex = MbRandom.Range(0, lListAnim.Count - 1);
                        }

                        mAnimation = new MbAnimation(lListAnim[mRandomAnimIndex], pAnimationRoot.GetComponent<Animation>());

                        // The node named after the clip is returned so the billon can be attached
                        // to the part of the hierarchy that the clip moves.
                        return MbGameObjectTools.FindByName(lListAnim[mRandomAnimIndex], pAnimationRoot);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Unparents the billon given and destroys the animation game object.
        /// </summary>
        protected void unparentBillon()
        {
            if (mBillon.getGameObject().transform.parent == null)
            {
                return;
            }

            // The billon sits under the clip node, and the clip node sits under the instantiated
            // container. Going up two levels reaches the container that is destroyed here.
            GameObject lAnim = mBillon.getGameObject().transform.parent.parent.gameObject;

            // The billon is detached first, so destroying the container does not destroy the
            // billon with it.
            mBillon.getGameObject().transform.parent = null;

            MbGameObjectTools.Destroy(ref lAnim);
        }

        /// <summary>
        /// Parents the billon to the deduced current animation. If the root given has no animation, an error is logged and the billon stays without hierarchy.
        /// </summary>
        /// <param name="pIncident"></param>
        /// <param name="pRoot"></param>
        /// <param name="pAnimationPattern">The pattern of the animation file for a particular element.</param>
        /// <param name="pLastAnimationPosition"></param>
        protected void parentBillon(bool pIncident, GameObject pRoot, string pAnimationPattern, float pLastAnimationPosition)
        {
            // remove old parent
            if (mBillon.getGameObject().transform.parent != null)
            {
                // The previous container is removed before a new one is loaded, so each billon
                // owns at most one animation container.
                unparentBillon();
            }

            // search animation
            GameObject lNewAnimationContainer = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(WFConstants.C_CANTER_ELT_FOLDER + pAnimationPattern + C_ANIM_FILE_PATTERN, "billon_" + getId());
            GameObject lAnimNodeTmp = getRandomAnimation(lNewAnimationContainer, pIncident ? C_ANIM_ERR_NAME : C_ANIM_SUCCESS_NAME);

            if (lNewAnimationContainer && lAnimNodeTmp != null)
            {
                // set passed position
                mAnimation.setPositionImmediately(pLastAnimationPosition);

                // relink roaming animation to the element
                lNewAnimationContainer.transform.parent = pRoot.transform;
                // The container is reset to the element origin, so the clip plays in the element's
                // local space.
                lNewAnimationContainer.transform.localPosition = Vector3.zero;
                lNewAnimationContainer.transform.localRotation = Quaternion.identity;

                // relink the billon
                mBillon.getGameObject().transform.parent = lAnimNodeTmp.transform; // this order
                mBillon.getGameObject().transform.localPosition = mBillon.getLocalOffset();
                mBillon.getGameObject().transform.localRotation = Quaternion.identity;

                // The billon takes the element's layer so that the element's own camera and
                // lights, which cull by layer, can see it.
                mBillon.getGameObject().layer = pRoot.layer;
            }
            else
            {
                // On failure the billon stays detached and mAnimation keeps its previous value.
                MbLogger.LogError("No animation with incident status " + pIncident + " could be found for the element of name " + pRoot.name);
            }
        }
    }
}
