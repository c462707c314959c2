/*
 * Conveyor element built from the cCut prefab that adds a cutting sound. While the element moves,
 * the sound plays when a processing billon that can be cut for the configured output product type
 * is between 0.7 and 0.8 of its animation.
 */
using Factory.Application;
using Factory.Exercise.Canter.Element;
using Quarevo.Sound;
using UnityEngine;

namespace Factory.Exercise.Canter.ConveyorElement.Cut
{
    public class WFCanterChainCutConveyorElement : WFCanterChainElement
    {
        protected MbISound mCutSound;
        protected static readonly float C_ANIM_CUT_START = 0.7f;
        protected static readonly float C_ANIM_CUT_END = 0.8f;

        public WFCanterChainCutConveyorElement(WFCanterTool pTool, WFSimulatorStationCanterElement pData) :
                base(MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(WFConstants.C_CANTER_ELT_FOLDER + "cCut", "cCut"),
                pTool, pData)
        {
            mCutSound = pTool.getSoundManager().getDuplicatedSound(WFCanterTool.C_CUT_SOUND);
        }

        public override void update()
        {
            base.update();

            if (isMoving() && hasProcessingBillons())
            {
                foreach (WFCanterProcessedBillon billon in mProcessingBillons)
                {
                    if (billon.isCutPossible(getConfiguration().getOutElementProductType()))
                    {
                        float animTime = billon.getAnimation().getPosition();
                        if ((animTime > C_ANIM_CUT_START) && (animTime < C_ANIM_CUT_END))
                        {
                            mCutSound.play();
                            // Returns at the first billon inside the window, so play is called
                            // once per frame; the sound is stopped only when the element halts or
                            // has no processing billons.
                            return;
                        }
                    }
                }
            }
            else
            {
                mCutSound.stop();
            }
        }
    }
}
