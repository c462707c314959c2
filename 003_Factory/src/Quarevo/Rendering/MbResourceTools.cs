/*
 * Looks up fonts, materials and textures that Unity already has loaded, matching them by name.
 * Fonts come from the built-in resources, with a fallback built-in font. Materials and textures
 * are searched among all loaded objects of their type; the single-material lookup has a fallback,
 * while the multi-result searches return plain arrays that may be empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quarevo.Logger;
using Quarevo.Tools;

namespace Quarevo.Rendering
{
    public class MbResourceTools
    {
        //==============================================================================
        // INTERNAL
        //==============================================================================
        protected static readonly string C_DEFAULT_BUILT_IN_FONT = "Arial.ttf";
        //==============================================================================
        // PUBLIC
        //==============================================================================
        /// <summary>
        /// Search and return the font include in Unity library with the given name.
        /// Returns the Arial built-in font when the font is not found.
        /// </summary>
        public static Font GetFont(string pFileName)
        {
            Font lFont = Resources.GetBuiltinResource<Font>(pFileName);
            if (lFont != null) return lFont;
            Font defaultFont = Resources.GetBuiltinResource<Font>(C_DEFAULT_BUILT_IN_FONT);
            // The fallback font may itself be null, in which case the log shows "null" and null is
            // returned.
            MbLogger.LogError("Font '" + pFileName + "' not found - using default font '" + ((defaultFont != null) ? defaultFont.name : "null") + "'");
            return defaultFont;
        }

        public static Material[] GetMaterials(string pName)
        {
            List<Material> cResult = new List<Material>();
            // FindObjectsOfTypeAll also returns inactive objects and loaded assets, not only scene
            // objects; names are compared ignoring case, so "Glass" matches "glass".
            Material[] lMaterials = Resources.FindObjectsOfTypeAll<Material>();
            foreach (Material tMat in lMaterials)
            {
                if (tMat.name.ToLower() == pName.ToLower())
                {
                    cResult.Add(tMat);
                }
            }
            return cResult.ToArray();
        }

        public static Material GetMaterial(string pName)
        {
            Material defaultMaterial = null;
            Material[] lMaterials = Resources.FindObjectsOfTypeAll<Material>();
            foreach (Material tMat in lMaterials)
            {
                // The first material listed becomes the fallback, so an unmatched name returns
                // whichever material Unity lists first, or null when none is loaded.
                if (defaultMaterial == null) defaultMaterial = tMat;
                if (tMat.name.ToLower() == pName.ToLower())
                {
                    return tMat;
                }
            }
            MbLogger.LogError("Material '" + pName + "' not found - using default material '" + ((defaultMaterial != null) ? defaultMaterial.name : "null") + "'");
            return defaultMaterial;
        }

        public static Texture2D[] GetTexturesBySuffix(string pSuffix)
        {
            List<Texture2D> cResult = new List<Texture2D>();
            Texture2D[] lTextures = Resources.FindObjectsOfTypeAll<Texture2D>();
            foreach (Texture2D tTex in lTextures)
            {
                // The suffix match is case-sensitive, so "_N" does not match "tex_n".
                if (tTex.name.EndsWith(pSuffix))
                {
                    cResult.Add(tTex);
                }
            }
            return cResult.ToArray();
        }
    }
}
