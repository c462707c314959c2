/*
 * Base class for icon HUD guides. It loads the prefab and, if that worked, registers it and gives
 * the named icon child the unlit transparent shader. It then runs the onInit hook for subclasses
 * and applies the HUD layer last.
 */
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public class WFSimpleIcon : WFHUDGuide
    {
        protected WFSimpleIcon(string pPrefabName, string pObjectName, string pIconName, bool pFreePlacement)
        {
            mObject = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(pPrefabName, pObjectName);

            // Uses the base check because the overrides test fields that onInit has not filled
            // yet.
            if (base.isCorrect())
            {
                register(pFreePlacement);
                MbGameObjectTools.SetShader(MbGameObjectTools.FindByName(pIconName, mObject), Quarevo.MbConstants.C_SHADER_UNLIT_TRANSPARENT);
                // Runs before derived constructor bodies, so subclasses must set their fields
                // here, not in their constructors.
                onInit(pPrefabName, pObjectName, pIconName, pFreePlacement);
                setLayer();
            }
        }

        protected virtual void onInit(string pPrefabName, string pObjectName, string pIconName, bool pFreePlacement)
        {
        }
    }
}
