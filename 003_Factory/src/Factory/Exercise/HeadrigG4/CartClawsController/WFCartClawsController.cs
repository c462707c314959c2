/*
 * Drives the cart's four claws from validated actions and watches for the claws gripping the
 * processed billon. onValidatedEventImpl plays up, pause, down or toggle animations, then installs
 * or removes a delegate component keyed by C_CLAWING_DETECT_COMPONENT_UID on the cart object.
 * While that component is installed, its fixed-update delegate polls for a claw-billon collision
 * and locks the billon through onClawing. Removing the component unlocks the billon through
 * onUnClawing. At most one such component exists, and its presence decides whether a removal
 * unlocks.
 */
using Factory.Application;
using Factory.Exercise;
using Quarevo.Animations;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.CartClawsController
{
    /// <summary>
    /// Controller bound to the HeadrigG4 tool; mTool supplies the cart, its borne set and claws,
    /// and the processed billon.
    /// </summary>
    public class WFCartClawsController : WFExerciseAController<WFHeadrigG4Tool>
    {
        public WFCartClawsController(WFHeadrigG4Tool pTool) : base(pTool)
        {
        }

        /// <summary>
        /// Each group tests the action against its ALL variant and the per-claw variant, so an ALL
        /// action moves every claw in turn. After each group, the detection change runs once if any
        /// claw in that group was handled.
        /// </summary>
        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            bool lUp = false;
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_UP ||
                pAction == WFAction.ACT_CART_CLAW_1_UP)
            {
                mTool.CartElement.BorneElementSet.ClawElement1.onClawUp(C_CLAWS_PLAY_SPEED);
                lUp = true;
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_UP ||
                pAction == WFAction.ACT_CART_CLAW_2_UP)
            {
                mTool.CartElement.BorneElementSet.ClawElement2.onClawUp(C_CLAWS_PLAY_SPEED);
                lUp = true;
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_UP ||
                pAction == WFAction.ACT_CART_CLAW_3_UP)
            {
                mTool.CartElement.BorneElementSet.ClawElement3.onClawUp(C_CLAWS_PLAY_SPEED);
                lUp = true;
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_UP ||
                pAction == WFAction.ACT_CART_CLAW_4_UP)
            {
                mTool.CartElement.BorneElementSet.ClawElement4.onClawUp(C_CLAWS_PLAY_SPEED);
                lUp = true;
            }
            if (lUp)
            {
                removeClawingDetection();
            }

            bool lPause = false;
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_PAUSE ||
                pAction == WFAction.ACT_CART_CLAW_1_PAUSE)
            {
                mTool.CartElement.BorneElementSet.ClawElement1.onClawPause();
                lPause = true;
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_PAUSE ||
                pAction == WFAction.ACT_CART_CLAW_2_PAUSE)
            {
                mTool.CartElement.BorneElementSet.ClawElement2.onClawPause();
                lPause = true;
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_PAUSE ||
                pAction == WFAction.ACT_CART_CLAW_3_PAUSE)
            {
                mTool.CartElement.BorneElementSet.ClawElement3.onClawPause();
                lPause = true;
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_PAUSE ||
                pAction == WFAction.ACT_CART_CLAW_4_PAUSE)
            {
                mTool.CartElement.BorneElementSet.ClawElement4.onClawPause();
                lPause = true;
            }
            if (lPause)
            {
                removeClawingDetection();
            }

            bool lDown = false;

            if (pAction == WFAction.ACT_CART_ALL_CLAWS_DOWN ||
                pAction == WFAction.ACT_CART_CLAW_1_DOWN)
            {
                mTool.CartElement.BorneElementSet.ClawElement1.onClawDown(C_CLAWS_PLAY_SPEED);
                lDown = true;
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_DOWN ||
                pAction == WFAction.ACT_CART_CLAW_2_DOWN)
            {
                // Lowering claws 2 to 4 needs their matching borne to be enabled, while claw 1
                // always lowers. ALL_CLAWS_DOWN with only borne 1 enabled therefore lowers claw 1
                // alone.
                if (mTool.CartElement.BorneElementSet.BorneElement2.isEnabled())
                {
                    mTool.CartElement.BorneElementSet.ClawElement2.onClawDown(C_CLAWS_PLAY_SPEED);
                    lDown = true;
                }
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_DOWN ||
                pAction == WFAction.ACT_CART_CLAW_3_DOWN)
            {
                if (mTool.CartElement.BorneElementSet.BorneElement3.isEnabled())
                {
                    mTool.CartElement.BorneElementSet.ClawElement3.onClawDown(C_CLAWS_PLAY_SPEED);
                    lDown = true;
                }
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_DOWN ||
                pAction == WFAction.ACT_CART_CLAW_4_DOWN)
            {
                if (mTool.CartElement.BorneElementSet.BorneElement4.isEnabled())
                {
                    mTool.CartElement.BorneElementSet.ClawElement4.onClawDown(C_CLAWS_PLAY_SPEED);
                    lDown = true;
                }
            }
            if (lDown)
            {
                installClawingDetection();
            }

            bool lToggle = false;
            // The FORWARD default is never read unless a toggle ran. For ALL_CLAWS_TOGGLE, lDir
            // ends up holding claw 4's direction, because each toggle overwrites it.
            MbAnimation.MbDirection lDir = MbAnimation.MbDirection.FORWARD;
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_TOGGLE ||
                pAction == WFAction.ACT_CART_CLAW_1_TOGGLE)
            {
                lDir = mTool.CartElement.BorneElementSet.ClawElement1.onClawToggle(C_CLAWS_PLAY_SPEED);
                lToggle = true;
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_TOGGLE ||
                pAction == WFAction.ACT_CART_CLAW_2_TOGGLE)
            {
                lDir = mTool.CartElement.BorneElementSet.ClawElement2.onClawToggle(C_CLAWS_PLAY_SPEED);
                lToggle = true;
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_TOGGLE ||
                pAction == WFAction.ACT_CART_CLAW_3_TOGGLE)
            {
                lDir = mTool.CartElement.BorneElementSet.ClawElement3.onClawToggle(C_CLAWS_PLAY_SPEED);
                lToggle = true;
            }
            if (pAction == WFAction.ACT_CART_ALL_CLAWS_TOGGLE ||
                pAction == WFAction.ACT_CART_CLAW_4_TOGGLE)
            {
                lDir = mTool.CartElement.BorneElementSet.ClawElement4.onClawToggle(C_CLAWS_PLAY_SPEED);
                lToggle = true;
            }
            if (lToggle)
            {
                // A forward toggle is handled like raising the claws and removes detection; any
                // other direction is handled like lowering and installs it.
                if (lDir == MbAnimation.MbDirection.FORWARD)
                {
                    removeClawingDetection();
                }
                else
                {
                    installClawingDetection();
                }
            }
        }

        protected void removeClawingDetection()
        {
            // Unlocking happens only when the component existed. Repeated up or pause actions
            // therefore unlock the billon at most once.
            MbDelegateComponent lCD = MbDelegateComponent.Get(mTool.CartElement.getGameObject(), C_CLAWING_DETECT_COMPONENT_UID);
            if (lCD != null)
            {
                MbGameObjectTools.DestroyImmediate(ref lCD);
                onUnClawing(mTool.getProcessedBillon());
            }
        }

        protected void installClawingDetection()
        {
            MbDelegateComponent lCD = MbDelegateComponent.Get(mTool.CartElement.getGameObject(), C_CLAWING_DETECT_COMPONENT_UID);
            // An existing component is left as is, even if its delegate was cleared. Polling
            // resumes only after an up, pause or forward toggle has removed the component.
            if (lCD == null)
            {
                lCD = MbDelegateComponent.Add(mTool.CartElement.getGameObject(), C_CLAWING_DETECT_COMPONENT_UID);
                lCD.setFixedUpdateDelegate(ClawingDetectionFixedUpdate);
            }
        }

        protected void ClawingDetectionFixedUpdate(MbDelegateComponent pThis)
        {
            // Only claw 1's animation is checked. Once it plays backward, polling stops, but the
            // component stays attached, so a later removal still unlocks.
            if (mTool.CartElement.BorneElementSet.ClawElement1.Claw.Animation.isPlayingBackward())
            {
                pThis.setFixedUpdateDelegate(null);
                return;
            }

            WFHeadrigG4Billon lBillon = mTool.getProcessedBillon();
            if (lBillon != null)
            {
                if (lBillon.areClawsCollided())
                {
                    // The bounds flag keeps an already-gripping set from being clawed again. After
                    // locking, polling stops.
                    if (!mTool.CartElement.BorneElementSet.isSomeClawsAnimationPosBoundsEnabled())
                    {
                        onClawing(lBillon);
                        pThis.setFixedUpdateDelegate(null);
                    }
                }
                else
                {
                    // Without a collision, the billon is unlocked while some bounds are still
                    // enabled, and polling carries on.
                    if (mTool.CartElement.BorneElementSet.isSomeClawsAnimationPosBoundsEnabled())
                    {
                        onUnClawing(lBillon);
                    }
                }
            }
            else
            {
                pThis.setFixedUpdateDelegate(null);
            }
        }

        protected void onUnClawing(WFHeadrigG4Billon pBillon)
        {
            mTool.CartElement.BorneElementSet.onUnClawing();
            pBillon.unlockBillon();
        }

        protected void onClawing(WFHeadrigG4Billon pBillon)
        {
            mTool.CartElement.BorneElementSet.onClawing();
            pBillon.lockBillon();
            // Runs after lockBillon, passing the billon's world position and length in millimetres
            // to the cart.
            mTool.CartElement.onBillonLocked(pBillon.getGameObject().transform.position, pBillon.getLengthMM());
        }

        /// <summary>
        /// Speed passed to every claw up, down and toggle animation.
        /// </summary>
        protected static readonly float C_CLAWS_PLAY_SPEED = 2.0f;
        protected static readonly float C_CART_EJECTOR_PLAY_SPEED = 4.0f;
        protected static readonly string C_CLAWING_DETECT_COMPONENT_UID = "clawingdetect";
    }
}
