/*
 * Builds sphere and cube primitives with a transparent material, and later updates their
 * visibility, transform and color. Every builder creates a Unity primitive and passes it to
 * SetPrimitiveParameters, which names it, optionally parents it, applies position and scale as
 * local values, switches the material to the transparent shader, sets the texture and writes a
 * color whose alpha is replaced by the transparency argument. The cube overloads all narrow down
 * to BuildTransparentCube, and the Update methods work on any object that carries a Renderer.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Quarevo.Rendering
{
    public class MbPrimitives
    {
        /// <summary>
        /// Create a Transparent Sphere GameObject.
        /// </summary>
        /// <param name="pName">Name of the Sphere Quarevo Object </param>
        /// <param name="pPosition"> the Target Position</param>
        /// <param name="pSize">the Size Of the Sphere along XYZ Axis</param>
        /// <param name="pColor">Target Color (AlphaColor used for Transparency also availble via pTransparency</param>
        /// <param name="pTransparency">Target Transparency (can be Higher than pcolor assignment</param>
        /// <param name="pParent">parent of Curent Object</param>
        /// <param name="pTexture">Texture of Curent Object</param>
        /// <returns></returns>
        public static GameObject BuildTransparentSphere(string pName, Vector3 pPosition, float pSize, Color pColor, float pTransparency, GameObject pParent, Texture2D pTexture)
        {
            GameObject lSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            // One size is spread over all three axes, so 2 gives a scale of (2, 2, 2).
            SetPrimitiveParameters(lSphere, pName, pPosition, new Vector3(pSize, pSize, pSize), pColor, pTransparency, pParent, pTexture);
            return lSphere;
        }

        /// <summary>
        /// Create a Transparent Sphere GameObject.
        /// </summary>
        /// <param name="pName">Name of the Sphere Quarevo Object </param>
        /// <param name="pPosition"> the Target Position</param>
        /// <param name="pSize">the Size Of the Sphere along XYZ Axis</param>
        /// <param name="pColor">Target Color (AlphaColor used for Transparency also availble via pTransparency</param>
        /// <param name="pTransparency">Target Transparency (can be Higher than pcolor assignment</param>
        /// <param name="pParent">parent of Curent Object</param>
        /// <param name="pTexture">Texture of Curent Object</param>
        /// <returns></returns>
        public static GameObject BuildTransparentSphere(string pName, Vector3 pPosition, Vector3 pSize, Color pColor, float pTransparency, GameObject pParent, Texture2D pTexture)
        {
            GameObject lSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            SetPrimitiveParameters(lSphere, pName, pPosition, pSize, pColor, pTransparency, pParent, pTexture);
            return lSphere;
        }

        /// <summary>
        /// Create a Transparent Cube GameObject from Physics Cube Bounds.
        /// </summary>
        /// <param name="pName">Name of the Cube Quarevo Object </param>
        /// <param name="pBounds"> the Source Bounds </param>
        /// <param name="pColor">Target Color (AlphaColor used for Transparency also availble via pTransparency</param>
        /// <param name="pTransparency">Target Transparency (can be Higher than pcolor assignment</param>
        /// <param name="pParent">parent of Curent Object</param>
        /// <param name="pTexture">Texture of Curent Object</param>
        /// <returns></returns>
        public static GameObject BuildTransparentCubeFromBounds(string pName, Bounds pBounds, Color pColor, float pTransparency, GameObject pParent, Texture2D pTexture)
        {
            // Bounds center and size become position and scale directly; because these are applied
            // as local values, they match world space only when there is no parent or the parent
            // has an identity transform.
            return BuildTransparentCube(pName, pBounds.center, pBounds.size, pColor, pTransparency, pParent, pTexture);
        }

        /// <summary>
        /// Create a Transparent Cube GameObject from one given color.
        /// use pColor.a as transparency.
        /// </summary>
        /// <param name="pName">Name of the Cube Quarevo Object </param>
        /// <param name="pPosition"> the Target Position</param>
        /// <param name="pSize">the Size Of the Cube along XYZ Axis</param>
        /// <param name="pColor">Target Color (AlphaColor used for Transparency)</param>
        /// <returns></returns>
        public static GameObject BuildTransparentCubeFromColorAlpha(string pName, Vector3 pPosition, Vector3 pSize, Color pColor)
        {
            // The color's own alpha is reused as the transparency, with no parent and no texture,
            // so the cube sits at the scene root.
            return BuildTransparentCube(pName, pPosition, pSize, pColor, pColor.a, null, null);
        }

        /// <summary>
        /// Create a Transparent Cube GameObject.
        /// </summary>
        /// <param name="pName">Name of the Cube Quarevo Object </param>
        /// <param name="pPosition"> the Target Position</param>
        /// <param name="pSize">the Size Of the Cube along XYZ Axis</param>
        /// <param name="pColor">Target Color (AlphaColor used for Transparency also availble via pTransparency</param>
        /// <param name="pTransparency">Target Transparency (can be Higher than pcolor assignment</param>
        /// <param name="pParent">parent of Curent Object</param>
        /// <param name="pTexture">Texture of Curent Object</param>
        /// <returns></returns>
        public static GameObject BuildTransparentCube(string pName, Vector3 pPosition, Vector3 pSize, Color pColor, float pTransparency, GameObject pParent, Texture2D pTexture)
        {
            GameObject lCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            SetPrimitiveParameters(lCube, pName, pPosition, pSize, pColor, pTransparency, pParent, pTexture);
            return lCube;
        }

        /// <summary>
        /// Update The Object Visibility.
        /// </summary>
        /// <param name="pObject">Target Object </param>
        /// <param name="pState"> the CurrentState</param>
        public static void UpdatePrimitiveVisibility(GameObject pObject, bool pState)
        {
            // Deactivating an object also makes its children inactive in the hierarchy, so the
            // whole subtree stops rendering.
            pObject.SetActive(pState);
        }

        /// <summary>
        /// Update The Object Position and Rotation.
        /// </summary>
        /// <param name="pObject">Target Object </param>
        /// <param name="pPosition"> the Target Position</param>
        /// <param name="pRotation">the Target Rotation (Quaternion Method)</param>
        public static void UpdatePrimitiveTransform(GameObject pObject, Vector3 pPosition, Quaternion pRotation)
        {
            // Position and rotation are written in world space, unlike the local position applied
            // at creation, so for a parented object the two can differ.
            pObject.transform.position = pPosition;
            pObject.transform.rotation = pRotation;
        }

        /// <summary>
        /// Update The Object State, Color, and Transparency.
        /// </summary>
        /// <param name="pObject">Target Object </param>
        /// <param name="pColor">Target Color</param>
        /// <param name="pTransparency">Target Transparency </param>
        /// <param name="pState">Input State</param>
        public static void UpdatePrimitiveParameters(GameObject pObject, Color pColor, float pTransparency, bool pState)
        {
            // Color is applied before visibility, so a hidden object still receives the new color,
            // ready for when it is shown again.
            UpdatePrimitiveParameters(pObject, pColor, pTransparency);
            UpdatePrimitiveVisibility(pObject, pState);
        }

        /// <summary>
        /// Update The Object Color, and Transparency.
        /// </summary>
        /// <param name="pObject">Target Object </param>
        /// <param name="pColor">Target Color</param>
        /// <param name="pTransparency">Target Transparency </param>
        public static void UpdatePrimitiveParameters(GameObject pObject, Color pColor, float pTransparency)
        {
            // pColor is a struct copy, so changing its alpha leaves the caller's value alone; the
            // transparency always wins over the color's own alpha, so (1, 0, 0, 0.8) with 0.3 ends
            // with alpha 0.3.
            pColor.a = pTransparency;
            // Renderer.material gives this renderer its own material instance, so other objects
            // sharing the original material are not recolored.
            pObject.GetComponent<Renderer>().material.color = pColor;
        }

        /// <summary>
        /// Set The default Object Shader, Parent, Texture, Position, Scale and Colors
        /// </summary>
        /// <param name="pObject">Target Object</param>
        /// <param name="pName">Target Object Name </param>
        /// <param name="pPosition">Target object position along XYZ Axis</param>
        /// <param name="pSize">Target object Size along XYZ Axis </param>
        /// <param name="pColor">Target Object Color</param>
        /// <param name="pTransparency">Target Object Transparency</param>
        /// <param name="pParent">Target Object Parent</param>
        /// <param name="pTexture">Target Object Texture</param>
        protected static void SetPrimitiveParameters(GameObject pObject, string pName, Vector3 pPosition, Vector3 pSize, Color pColor, float pTransparency, GameObject pParent, Texture2D pTexture)
        {
            // A null object is ignored, and nothing is set.
            if (pObject != null)
            {
                pObject.name = pName;
                if (pParent != null)
                {
                    // Parenting happens before position and scale are written, so both are taken
                    // relative to the parent.
                    pObject.transform.parent = pParent.transform;
                }

                pObject.transform.localPosition = pPosition;
                pObject.transform.localScale = pSize;
                // The shader is swapped before the texture and color are set, so both are applied
                // to the transparent shader's material properties.
                pObject.GetComponent<Renderer>().material.shader = Shader.Find(MbConstants.C_SHADER_TRANSPARENT_DIFFUSE);
                // A null texture clears any main texture the primitive's material had.
                pObject.GetComponent<Renderer>().material.mainTexture = pTexture;
                // Same alpha override as UpdatePrimitiveParameters: the transparency argument
                // replaces the color's alpha.
                pColor.a = pTransparency;
                pObject.GetComponent<Renderer>().material.color = pColor;
            }
        }
    }
}
