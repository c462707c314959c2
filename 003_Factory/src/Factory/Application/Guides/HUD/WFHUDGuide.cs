/*
 * Base class of the HUD guides: holds the instantiated prefab in mObject and gives subclasses
 * placement, labels, layering and teardown. register either stacks the guide under the HUD guide
 * root and re-centers all siblings along Z, or drops it at the origin of the free-placement root.
 * Subclasses call register and create3DText before setLayer.
 */
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Application.Guides.HUD
{
    public abstract class WFHUDGuide
    {
        protected static readonly Vector3 C_DEFAULT_POS = new Vector3(0f, 0f, 0f);
        protected static readonly Vector3 C_DEFAULT_SCALE = new Vector3(0.8f, 0.8f, 0.8f);
        /// <summary>
        /// Z spacing between stacked guides.
        /// </summary>
        protected static readonly float C_GUIDE_DELTA = 0.4f;
        protected static readonly Vector3 C_DEFAULT_TEXT_POS = new Vector3(0f, 0, -0.15f);
        protected static readonly float C_DEFAULT_TEXT_SIZE = 0.03f;
        protected static readonly int C_DEFAULT_FONT_SIZE = 20;

        protected GameObject mObject;

        public virtual bool isCorrect()
        {
            return mObject != null;
        }

        protected void register(bool pFreePlacement)
        {
            if (!pFreePlacement)
            {
                GameObject lRoot = GetRootHUDGuide();
                // The count is read before attaching, so it excludes the new guide. With no
                // existing guide, the new one stays at the origin and keeps its prefab scale.
                // Otherwise every child, the new one included, is laid out in steps of
                // C_GUIDE_DELTA downward around zero. Two guides sit at 0.2 and -0.2; three sit at
                // 0.4, 0 and -0.4.
                int lGuideCount = GetHUDGuideCount();
                MbGameObjectTools.Attach(lRoot, mObject, MbAttachOptions.AO_NONE);
                mObject.transform.localPosition = C_DEFAULT_POS;
                if (lGuideCount > 0)
                {
                    lGuideCount += 1; // guide in construction
                    bool lDirection = false;
                    // An even total starts half a step from zero, an odd total a whole number of
                    // steps; lNormalizedCount uses integer division.
                    if (lGuideCount % 2 == 0)
                        lDirection = true;
                    int lNormalizedCount = lGuideCount / 2;
                    Vector3 lAdditionalPos = C_DEFAULT_POS;
                    if (lDirection)
                        lAdditionalPos.z = lAdditionalPos.z + (C_GUIDE_DELTA / 2 + (lNormalizedCount - 1) * C_GUIDE_DELTA);
                    else
                        lAdditionalPos.z = lAdditionalPos.z + (lNormalizedCount * C_GUIDE_DELTA);
                    // Children are placed in the root's own child order, and each one gets
                    // C_DEFAULT_SCALE.
                    foreach (Transform lTransform in lRoot.transform)
                    {
                        lTransform.localPosition = lAdditionalPos;
                        lTransform.localScale = C_DEFAULT_SCALE;
                        lAdditionalPos.z -= C_GUIDE_DELTA;
                    }
                }
            }
            else
            {
                MbGameObjectTools.Attach(GetRootHUDGuideFreePlacement(), mObject, MbAttachOptions.AO_NONE);
                mObject.transform.localPosition = C_DEFAULT_POS;
            }
        }

        /// <summary>
        /// Builds an empty bold label, anchored upper-center, under mObject at C_DEFAULT_TEXT_POS
        /// and turned by (0, 90, 90); mObject must already be set.
        /// </summary>
        protected GameObject create3DText(string pName)
        {
            GameObject lGameObject = Mb3DTextTools.Create3DText(pName, "", MbResourceTools.GetFont(WFConstants.C_DEFAULT_TEXT_FONT));
            TextMesh lTextMesh = lGameObject.GetComponent<TextMesh>();
            lTextMesh.characterSize = C_DEFAULT_TEXT_SIZE;
            lTextMesh.fontSize = C_DEFAULT_FONT_SIZE;
            lTextMesh.fontStyle = FontStyle.Bold;
            lTextMesh.anchor = TextAnchor.UpperCenter;
            MbGameObjectTools.Attach(mObject, lGameObject, MbAttachOptions.AO_NONE);
            lGameObject.transform.localPosition = C_DEFAULT_TEXT_POS;
            lGameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 90));
            return (lGameObject);
        }

        protected void setLayer()
        {
            SetLayer(mObject);
        }

        protected static void SetLayer(GameObject pRoot)
        {
            MbGameObjectTools.SetLayer(WFConstants.C_LAYER_HUD, pRoot);
        }
        
        public void destroy()
        {
            MbGameObjectTools.DestroyImmediate(ref mObject);
        }

        protected static int GetHUDGuideCount()
        {
            return (GetRootHUDGuide().transform.childCount);
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so these roots must be active in the scene.
        /// GetHUDGuideCount uses the result directly.
        /// </summary>
        protected static GameObject GetRootHUDGuide()
        {
            return (GameObject.Find(WFConstants.C_ROOT_HUD_GUIDE_NAME));
        }

        protected static GameObject GetRootHUDGuideFreePlacement()
        {
            return (GameObject.Find(WFConstants.C_ROOT_HUD_GUIDE_FREE_PLACEMENT_NAME));
        }

        protected static GameObject GetRootHUD()
        {
            return (GameObject.Find(WFConstants.C_ROOT_HUD_NAME));
        }
    }
}
