/*
 * Maps each wood type to the settings used to generate its 3D texture, and builds new billons from
 * catalog data. Generate derives the prefab and diffuse texture paths from the data under the
 * billon resources folder. It generates a 3D texture for the wood type and passes everything to
 * the loading constructor of WFBillon.
 */
using System.Collections.Generic;
using Quarevo.Logger;
using UnityEngine;


namespace Factory.Application
{
    /// <summary>
    /// Manage the set of billons in the simulator.
    /// </summary>
    public class WFBillonManager
    {
        // CONSTANTS

        public static readonly WFTexture3DManager.WFContext TEX3D_PINUS_PINASTER = new WFTexture3DManager.WFContext(
                    new Color(0.7f, 0.7f, 0.7f), 0.1f, new Color(0.8f, 0.8f, 0.8f));
        /// <summary>
        /// All six contexts hold the same three values, so a wood type gets its own look only by
        /// changing its entry here.
        /// </summary>
        public static readonly WFTexture3DManager.WFContext TEX3D_HARDWOOD = new WFTexture3DManager.WFContext(
            new Color(0.7f, 0.7f, 0.7f), 0.1f, new Color(0.8f, 0.8f, 0.8f));
        public static readonly WFTexture3DManager.WFContext TEX3D_SOFTWOOD = new WFTexture3DManager.WFContext(
            new Color(0.7f, 0.7f, 0.7f), 0.1f, new Color(0.8f, 0.8f, 0.8f));
        public static readonly WFTexture3DManager.WFContext TEX3D_AYOUS = new WFTexture3DManager.WFContext(
            new Color(0.7f, 0.7f, 0.7f), 0.1f, new Color(0.8f, 0.8f, 0.8f));
        public static readonly WFTexture3DManager.WFContext TEX3D_AZOBE = new WFTexture3DManager.WFContext(
            new Color(0.7f, 0.7f, 0.7f), 0.1f, new Color(0.8f, 0.8f, 0.8f));
        public static readonly WFTexture3DManager.WFContext TEX3D_SAPELE = new WFTexture3DManager.WFContext(
            new Color(0.7f, 0.7f, 0.7f), 0.1f, new Color(0.8f, 0.8f, 0.8f));

        /// <summary>
        /// Each of the six wood types the library registers has an entry here; any type missing
        /// from this table falls back to the pinus pinaster context.
        /// </summary>
        public static readonly Dictionary<WFBillonParameters.WFWoodType, WFTexture3DManager.WFContext> TEX3D_GENERATION_CONTEXT_PER_WOOD_TYPE = new Dictionary<WFBillonParameters.WFWoodType, WFTexture3DManager.WFContext>()
        {
            { WFBillonParameters.WFWoodType.PINUS_PINASTER, TEX3D_PINUS_PINASTER },
            { WFBillonParameters.WFWoodType.HARDWOOD, TEX3D_HARDWOOD },
            { WFBillonParameters.WFWoodType.SOFTWOOD, TEX3D_SOFTWOOD },
            { WFBillonParameters.WFWoodType.AYOUS, TEX3D_AYOUS },
            { WFBillonParameters.WFWoodType.AZOBE, TEX3D_AZOBE },
            { WFBillonParameters.WFWoodType.SAPELE, TEX3D_SAPELE },
        };

        // STATIC

        public static WFTexture3DManager.WFContext GetTex3DGenerationContextForWoodType(WFBillonParameters.WFWoodType pWoodType)
        {
            WFTexture3DManager.WFContext vResult;
            if (!TEX3D_GENERATION_CONTEXT_PER_WOOD_TYPE.TryGetValue(pWoodType, out vResult))
            {
                // An unknown type is logged and then given the pinus pinaster context, so
                // generation continues.
                MbLogger.LogError("Unknown wood type " + pWoodType + " consider adding it to the TEX3D_GENERATION_CONTEXT_PER_WOOD_TYPE dictionnary!");
                vResult = TEX3D_PINUS_PINASTER;
            }
            return vResult;
        }

        /// <summary>
        /// Build a billon given its data.
        /// The billon is automatically managed by the manager.
        /// </summary>
        public static WFBillon Generate(WFBillonParameters.WFData pData, bool trap = false, bool isConic=false)
        {
            var prefabName = WFConstants.C_RESOURCES_BILLON_FOLDER + pData.getMeshPrefabPath();
            var diffuseTextureName = WFConstants.C_RESOURCES_BILLON_FOLDER + pData.getDiffuseTexturePath();

            // The data ID becomes the GameObject name, and WFTexture3DManager.Generate is called
            // once for each billon built.
            return new WFBillon(prefabName, pData.getID(), 
                diffuseTextureName, 
                WFTexture3DManager.Generate(GetTex3DGenerationContextForWoodType(pData.WoodType), pData.WoodType), 
                pData, trap, isConic);
        }
    }
}
