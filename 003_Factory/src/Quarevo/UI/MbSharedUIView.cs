/*
 * Builds a view whose page is meant to appear on the parent's child meshes as well as on the
 * parent. At construction the parent takes the first child's material. Once the view is created,
 * the material on the parent's own renderer is given to every child mesh.
 */
using UnityEngine;

namespace Quarevo.UI
{
    public class MbSharedUIView : MbUIView
    {
        public MbSharedUIView(GameObject pParent, int pViewId, UICallback pCallback, bool pTransparent)
            : base(pParent, pViewId, pCallback, pTransparent)
        {
            // isValid means the base constructor attached the view and made sure pParent has a
            // MeshRenderer, which the assignment below relies on.
            if (isValid())
            {
                // search for foreground material
                Material lForegroundMaterial = null;
                // GetComponentsInChildren includes the parent itself, so renderers are told apart
                // by name: the first one whose name differs from the parent's counts as
                // foreground. If none is found, the parent's material is set to null.
                foreach (MeshRenderer lMeshRenderer in pParent.GetComponentsInChildren<MeshRenderer>())
                {
                    if (lMeshRenderer.name != pParent.name)
                    {
                        lForegroundMaterial = lMeshRenderer.material;
                        break;
                    }
                }
                // assign foreground material to background
                pParent.GetComponent<MeshRenderer>().material = lForegroundMaterial;

                // Runs each time the view is created. The renderer named like the parent supplies
                // the material. Every other mesh receives that material and a MeshCollider, so
                // raycasts on it can report texture coordinates.
                addCreationDelegate(() =>
                {
                    // search for background material
                    Material lBackgroundMaterial = null;
                    foreach (MeshRenderer lMeshRenderer in pParent.GetComponentsInChildren<MeshRenderer>())
                    {
                        if (lMeshRenderer.name == pParent.name)
                        {
                            lBackgroundMaterial = lMeshRenderer.material;
                            break;
                        }
                    }

                    // assign background material to all foreground items
                    foreach (MeshRenderer lMeshRenderer in pParent.GetComponentsInChildren<MeshRenderer>())
                    {
                        if (lMeshRenderer.name != pParent.name)
                        {
                            lMeshRenderer.material = lBackgroundMaterial;
                            lMeshRenderer.gameObject.AddComponent<MeshCollider>();
                        }
                    }
                });
            }
        }
    }
}
