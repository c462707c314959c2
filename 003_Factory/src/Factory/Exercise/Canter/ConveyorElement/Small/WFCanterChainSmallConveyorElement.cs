/*
 * Conveyor element that differs from the base chain element only in its scene object, loaded and
 * instantiated from the cSmall prefab in the canter element folder.
 */
using Factory.Application;
using Factory.Exercise.Canter.Element;
using UnityEngine;

namespace Factory.Exercise.Canter.ConveyorElement.Small
{
    public class WFCanterChainSmallConveyorElement : WFCanterChainElement
    {
        public WFCanterChainSmallConveyorElement(WFCanterTool pTool, WFSimulatorStationCanterElement pData) :
                base(MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(WFConstants.C_CANTER_ELT_FOLDER + "cSmall", "cSmall"),
                pTool, pData)
        {
        }
    }
}
