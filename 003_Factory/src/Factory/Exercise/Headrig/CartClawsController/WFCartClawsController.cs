/*
 * Drives the cart's two claws from validated actions. While the claws descend, a per-fixed-update
 * detector on the cart object locks the billon when they collide with it and unlocks it when they
 * lift. The detector lives in a delegate component found by a fixed key, which makes install and
 * remove idempotent. Claw1's position bounds mark whether the billon is currently clawed.
 */
using Factory.Application;
using Quarevo.Animations;
using Quarevo.Logger;
using Quarevo.Rendering;
using System;
using UnityEngine;

namespace Factory.Exercise.Headrig.CartClawsController
{
    public class WFCartClawsController : WFExerciseAController<WFHeadrigTool>
    {
        protected static readonly float C_CLAWS_PLAY_SPEED = 2.0f;
        protected static readonly float C_CART_EJECTOR_PLAY_SPEED = 4.0f;


        /// <summary>
        /// Key for the detection component on the cart object; both install and remove look the
        /// component up by it.
        /// </summary>
        protected static readonly string C_CLAWING_DETECT_COMPONENT_UID = "clawingdetect";

        public WFCartClawsController(WFHeadrigTool pTool)
            : base(pTool)
        {

        }


        /// <summary>
        /// Each claw has its own block, so an ALL action runs both blocks and calls install or
        /// remove twice; the existence checks make the second call do nothing.
        /// </summary>
        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            //UP
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_UP || pAction == WFAction.ACT_CART_CLAW_1_UP)
            {
                mTool.Claw1.Animation.playReverse(C_CLAWS_PLAY_SPEED);
                removeClawingDetection();
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_UP || pAction == WFAction.ACT_CART_CLAW_2_UP)
            {
                mTool.Claw2.Animation.playReverse(C_CLAWS_PLAY_SPEED);
                removeClawingDetection();
            }
            //PAUSE
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_PAUSE || pAction == WFAction.ACT_CART_CLAW_1_PAUSE)
            {
                mTool.Claw1.Animation.pause();
                removeClawingDetection();

            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_PAUSE || pAction == WFAction.ACT_CART_CLAW_2_PAUSE)
            {
                mTool.Claw2.Animation.pause();
                removeClawingDetection();
            }
            //DOWN
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_DOWN || pAction == WFAction.ACT_CART_CLAW_1_DOWN)
            {
                mTool.Claw1.Animation.play(C_CLAWS_PLAY_SPEED);
                installClawingDetection();

            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_DOWN || pAction == WFAction.ACT_CART_CLAW_2_DOWN)
            {
                mTool.Claw2.Animation.play(C_CLAWS_PLAY_SPEED);
                installClawingDetection();
            }
            //TOGGLE
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_TOGGLE || pAction == WFAction.ACT_CART_CLAW_1_TOGGLE)
            {
                // The last direction is read before invertPlay. A claw last played FORWARD now
                // goes back up, so detection is removed; otherwise the claw now descends and
                // detection is installed.
                MbAnimation.MbDirection c1d = mTool.Claw1.Animation.getLastDirection();
                mTool.Claw1.Animation.invertPlay(C_CLAWS_PLAY_SPEED);
                if (c1d == MbAnimation.MbDirection.FORWARD)
                {
                    removeClawingDetection();
                }
                else
                {
                    installClawingDetection();
                }
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_TOGGLE || pAction == WFAction.ACT_CART_CLAW_2_TOGGLE)
            {
                MbAnimation.MbDirection c2d = mTool.Claw2.Animation.getLastDirection();
                mTool.Claw2.Animation.invertPlay(C_CLAWS_PLAY_SPEED);
                if (c2d == MbAnimation.MbDirection.FORWARD)
                {
                    removeClawingDetection();
                }
                else
                {
                    installClawingDetection();
                }
            }

        }

        /// <summary>
        /// The component is destroyed and the billon released only when the component exists, so
        /// repeated UP or PAUSE actions unlock at most once.
        /// </summary>
        protected void removeClawingDetection()
        {
            MbDelegateComponent lComp = MbDelegateComponent.Get(mTool.Cart.Object, C_CLAWING_DETECT_COMPONENT_UID);
            if (lComp != null)
            {
                MbGameObjectTools.DestroyImmediate(ref lComp);
                onUnClawing(mTool.getProcessedBillon());
            }
        }

        protected void installClawingDetection()
        {
            // Adding only when absent keeps a single detector even after several DOWN actions.
            if (MbDelegateComponent.Get(mTool.Cart.Object, C_CLAWING_DETECT_COMPONENT_UID) == null)
            {
                MbDelegateComponent lComp = MbDelegateComponent.Add(mTool.Cart.Object, C_CLAWING_DETECT_COMPONENT_UID);
                lComp.setFixedUpdateDelegate(ClawingDetectionFixedUpdate);
            }
        }

        /// <summary>
        /// Runs on each fixed update while its delegate is set; Claw1's bounds state tells whether
        /// a grip is already in place.
        /// </summary>
        protected void ClawingDetectionFixedUpdate(MbDelegateComponent pThis)
        {
            // Once either claw reaches position 1.0, polling stops but the component stays, so a
            // later remove still finds it and releases the billon.
            if (mTool.Claw1.Animation.getPosition() >= 1.0f || mTool.Claw2.Animation.getPosition() >= 1.0f)
            {
                pThis.setFixedUpdateDelegate(null);
                return;
            }
            WFHeadrigBillon lBillon = mTool.getProcessedBillon();
            if (lBillon != null)
            {
                // Clawing on collision happens only while Claw1 has no bounds, and polling stops
                // afterwards.
                if (lBillon.areClawsCollided())
                {
                    if (!mTool.Claw1.Animation.isPosBoundsEnabled())
                    {
                        onClawing(lBillon);
                        pThis.setFixedUpdateDelegate(null);
                    }
                }
                else
                {
                    // Without a collision, bounds left from a grip are cleared and the billon is
                    // unlocked, and polling continues.
                    if (mTool.Claw1.Animation.isPosBoundsEnabled())
                    {
                        onUnClawing(lBillon);
                    }
                }
            }
            else
            {
                // With no processed billon there is nothing to grip, so polling stops.
                pThis.setFixedUpdateDelegate(null);
            }
        }

        protected void onUnClawing(WFHeadrigBillon pBillon)
        {
            mTool.Claw1.Animation.unsetPosBounds();
            mTool.Claw2.Animation.unsetPosBounds();
            pBillon.unlockBillon();
        }
        /// <summary>
        /// Pauses both claws where they touched and caps each claw's range at its current position;
        /// for example, Claw1 at 0.62 gets bounds 0 to 0.62, so it cannot go further. It then locks
        /// the billon.
        /// </summary>
        protected void onClawing(WFHeadrigBillon pBillon)
        {
            mTool.Claw1.Animation.pause();
            mTool.Claw2.Animation.pause();
            mTool.Claw1.Animation.setPosBounds(0.0f, mTool.Claw1.Animation.getPosition(), MbAnimation.MbPosBoundsMode.FORCE_NEAREST, 1.0f);
            mTool.Claw2.Animation.setPosBounds(0.0f, mTool.Claw2.Animation.getPosition(), MbAnimation.MbPosBoundsMode.FORCE_NEAREST, 1.0f);
            pBillon.lockBillon();
        }
    }

}
