/*
 * Creates a new GameObject that draws a string in 3D by pairing a MeshRenderer with a TextMesh
 * that share the given font.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    public class Mb3DTextTools
    {
        public static GameObject Create3DText( string pName, string pText, Font pFont )
        {
            GameObject lLabel = new GameObject( pName );

            MeshRenderer lRenderer = lLabel.AddComponent< MeshRenderer >();

            // The renderer uses the font's own material so the glyph texture matches the TextMesh
            // font, so pFont must not be null.
            lRenderer.material = pFont.material;

            TextMesh lText = lLabel.AddComponent< TextMesh >();

            lText.font = pFont;
            lText.text = pText;

            return lLabel;
        }
    }
}
