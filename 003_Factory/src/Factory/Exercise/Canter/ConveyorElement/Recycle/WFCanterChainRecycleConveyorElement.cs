/*
 * Conveyor element built from the cRecycle prefab whose belt animation is driven by a delegate
 * component on the root. installConveyorAnimation wraps the child Animation's "conveyor" clip and
 * plays it at twice mConveyorSpeed, so a speed of 0.5 plays the clip at 1.0.
 */
using Factory.Application;
using Factory.Exercise.Canter.Element;
using Quarevo.Animations;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Exercise.Canter.ConveyorElement.Recycle
{
    public class WFCanterChainRecycleConveyorElement : WFCanterChainElement
    {
        protected MbAnimation mConveyorAnimation;
        protected static readonly string C_CONVEYOR_ANIMATION = "conveyor";
        protected static readonly float C_ANIM_SPEED_CORRECTION = 2.0f;

        public WFCanterChainRecycleConveyorElement(WFCanterTool pTool, WFSimulatorStationCanterElement pData) :
                base(MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(WFConstants.C_CANTER_ELT_FOLDER + "cRecycle", "cRecycle"),
                pTool, pData)
        {
        }

        protected override void installConveyorAnimation()
        {
            mConveyorAnimation = new MbAnimation(C_CONVEYOR_ANIMATION, mRoot.GetComponentInChildren<Animation>());
            if (mConveyorAnimation != null)
            {
                MbDelegateComponent.Add(mRoot, "RecycleConveyorAutoAnim").setUpdateDelegate(r =>
                {
                    // The lambda reads mConveyorSpeed each time it runs, so later speed changes
                    // reach the belt without reinstalling the delegate.
                    mConveyorAnimation.play(mConveyorSpeed * C_ANIM_SPEED_CORRECTION);
                });
            }
        }
    }
}
