/*
 * Wraps one billon as a Unity GameObject plus the WFCuttableObject that holds its cuttable mesh,
 * and keeps the WFData it was generated from. A billon is either wrapped from existing objects or
 * loaded from a prefab, textured and given a cuttable mesh. Cutting runs either in one call
 * through cut, or in two steps: beginCut cuts a clone of the cuttable object and returns a
 * WFThreadedCutResult, and endCut then applies that result to the GameObjects. After each cut the
 * billon keeps the front piece as its own object and hands the back piece to the caller as a new
 * GameObject.
 */
using System;
using Quarevo.Logger;
using Quarevo.Rendering;
using UnityEngine;

namespace Factory.Application
{
    /// <summary>
    /// A billon can be displayed multiple times but they are not cloned, therefore 
    /// given its manager, never cut and instantiate multiple times. This class makes 
    /// no real difference between mesh and game objet.
    /// </summary>
    public class WFBillon
    {
        // MEMBERS

        public bool Trap { get; protected set; }
        public bool Conic { get; protected set; }

        // The GameObject is supposed to be a child of another GameObject, which represents the belt
        // It is the responsibility of the outside to call the destroy method, or to instantiate the billon
        // in such away that belt destruction destroy GameObject billon sub game object.
        protected GameObject mGameObject;
        /// <summary>
        /// Cuttable geometry behind mGameObject. Each successful cut replaces it with the front
        /// piece, or with a clone of itself when the cut leaves no front.
        /// </summary>
        protected WFCuttableObject mCuttableObject;

        /// <summary>
        /// Generation parameters: the getters read from it, and GetBillonType checks its
        /// Deformation.
        /// </summary>
        protected WFBillonParameters.WFData mData;

        // Not full equal to deformation !
        public WFBillonParameters.BillonType Type { get { return GetBillonType(); } }

        // CONSTRUCTORS

        public WFBillon(GameObject gameObject, WFBillonParameters.WFData data, WFCuttableObject cuttableObject)
        {
            // Wraps objects built elsewhere. Trap and Conic keep their default false here, so such
            // a billon only ever reports HB or STD.
            mData = data;
            mGameObject = gameObject;
            mCuttableObject = cuttableObject;
        }

        public WFBillon(string pPrefabName, string pName, string pDiffuseName, Texture3D pTexture3D, WFBillonParameters.WFData pData, bool trap, bool isConic)
        {
            mData = pData;
            // A failed load leaves mGameObject null. That skips all setup below and makes isValid
            // return false without touching the still-null mCuttableObject.
            mGameObject = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(pPrefabName, pName);

            Trap = trap;
            Conic = isConic;

            var conicPaintTexturePath = WFConstants.C_RESOURCES_BILLON_FOLDER + pData.getConicPaintTexturePath();

            if (mGameObject != null)
            {
                var diffuseTexture = Resources.Load<Texture2D>(pDiffuseName);
                var conicPaintTexture = Resources.Load<Texture2D>(conicPaintTexturePath);

                // Missing textures are only logged; the cuttable object is still built with
                // whatever Resources.Load returned.
                if (diffuseTexture == null)
                {
                    MbLogger.LogError("Billon: Cannot load diffuse texture " + pDiffuseName);
                }

                if (conicPaintTexture == null)
                {
                    MbLogger.LogError("Billon: Cannot load conic paint texture " + conicPaintTexturePath);
                }

                // The prefab is placed at the origin with no rotation before the cuttable object
                // is built from it.
                mGameObject.transform.rotation = Quaternion.identity;
                mGameObject.transform.position = Vector3.zero;
                // Trap billons get a fixed tinted color instead of white. The last argument is 0
                // for non-conic billons, 0.15 for a conic billon of length 5000, and 0.2 for any
                // other conic length; for example, a conic 3000 billon gets 0.2.
                mCuttableObject = WFCuttableObject.Build(mGameObject, diffuseTexture, conicPaintTexture, pTexture3D, 
                    Trap ? (new Color(0.68f, 0.58f, 0.54f)) : Color.white, 
                        Conic ? (pData.Length == WFBillonParameters.WFLength._5000 ? 0.15f : 0.2f) : 0f);
                // Rebuilds the mesh of mGameObject from the cuttable object just created.
                mCuttableObject.ReBuildMesh(mGameObject);

            }
            else
                MbLogger.LogError("Cannot load 3D model of prefab " + pPrefabName);
        }

        public WFBillonParameters.BillonType GetBillonType()
        {
            // The order sets precedence. A trap billon with HB deformation reports TRAP, and a
            // conic one reports CON. Only a billon that is neither falls back to its deformation,
            // where anything other than HB gives STD.
            if (Trap)
                return WFBillonParameters.BillonType.TRAP;
            if (Conic)
                return WFBillonParameters.BillonType.CON;
            if (mData.Deformation == WFBillonParameters.WFDeformation.HB)
                return WFBillonParameters.BillonType.HB;
            return WFBillonParameters.BillonType.STD;
        }
        // GETTERS

        public WFBillonParameters.WFDeformation getDeformation()
        {
            return mData.Deformation;
        }

        public float getDiameterMM()
        {
            return mData.DiameterMM;
        }

        public float getLengthMM()
        {
            return mData.LengthMM;
        }

        public WFBillonParameters.WFAutopilotDosseCutSize getAutopilotDosseCutSize()
        {
            return mData.AutopilotDosseCutSize;
        }

        public WFBillonParameters.WFData GetData()
        {
            return mData;
        }

        // Return null to indicate that no object could be cut.
        public GameObject cut(MbPlane pPlane, out WFCuttableObject front, out WFCuttableObject back)
        {
            // World pose and parent are captured only when the billon hangs under a parent;
            // without one, t stays null.
            MbTransform t = null;
            GameObject vParent = null;
            // Check parent of current GameObject for billons cut after (and not just after) first cut
            if (mGameObject.transform.parent != null)
            {
                vParent = mGameObject.transform.parent.gameObject;
                t = MbTransform.World(mGameObject);
            }

            // Local pose of the current object, reused so the rebuilt front piece takes the same
            // place.
            MbTransform l = MbTransform.Local(mGameObject);

            // The plane is brought into the billon's local space, so callers pass it in world
            // coordinates.
            pPlane = pPlane.transform(mGameObject.transform.worldToLocalMatrix);

            // Save game object name before destruction
            var name = mGameObject.name;

            // Cut mCuttableObject
            if (!mCuttableObject.cut(pPlane, out front, out back))
                return null;

            // The old object is destroyed only after a successful cut. A failed cut has already
            // returned null, leaving the billon untouched.
            MbGameObjectTools.Destroy(ref mGameObject);

            // Without a front piece, the billon keeps a clone of its former cuttable object. The
            // clone is renamed with the name saved above, since the old GameObject is gone.
            if (front != null)
            {
                mCuttableObject = front;
                mGameObject = front.Build(l, false);
            }
            else
            {
                mCuttableObject = mCuttableObject.clone(false);
                mCuttableObject.setName(name);
                mGameObject = mCuttableObject.Build(l, false);
            }

            // The rebuilt object is reattached to the saved parent and put back at the saved world
            // pose.
            if (vParent != null)
            {
                MbGameObjectTools.Attach(vParent, mGameObject, MbAttachOptions.AO_NONE);
                t.setWorld(mGameObject);
            }

            // The back piece becomes a separate GameObject for the caller. With a parent, its
            // scale is reset to one before building. Null is returned when the cut left no back
            // piece.
            if (back != null)
            {
                if (vParent != null)
                    t.S = Vector3.one;
                return back.Build(t, true);
            }

            return null;
        }

        /// <summary>
        /// Carries the output of beginCut to endCut: the two pieces and whether a cut happened.
        /// </summary>
        public class WFThreadedCutResult
        {
            protected WFCuttableObject mFront;
            protected WFCuttableObject mBack;
            protected bool mHasCut;

            public WFThreadedCutResult(WFCuttableObject pFront, WFCuttableObject pBack, bool pHasCut)
            {
                mFront = pFront;
                mBack = pBack;
                mHasCut = pHasCut;
            }

            public WFCuttableObject getFront()
            {
                return mFront;
            }

            public WFCuttableObject getBack()
            {
                return mBack;
            }

            public bool hasCut()
            {
                return mHasCut;
            }
        }

        /// <summary>
        /// Cuts a clone made with clone(true), so this billon's cuttable object and GameObject stay
        /// as they are until endCut is called with the returned result. Unlike cut, the plane is
        /// passed on without any change of space.
        /// </summary>
        public WFThreadedCutResult beginCut(MbPlane pPlane)
        {
            WFCuttableObject front, back;
            var cloned = mCuttableObject.clone(true);
            var hasCut = cloned.cut(pPlane, out front, out back);
            return new WFThreadedCutResult(front, back, hasCut);
        }

        public GameObject endCut(WFThreadedCutResult pCutResult)
        {
            // A result without a cut changes nothing and returns null.
            if (!pCutResult.hasCut())
                return null;

            MbTransform t = null;
            GameObject vParent = null;
            // Check parent of current GameObject for billons cut after (and not just after) first cut
            if (mGameObject.transform.parent != null)
            {
                vParent = mGameObject.transform.parent.gameObject;
                t = MbTransform.World(mGameObject);
            }

            MbTransform l = MbTransform.Local(mGameObject);

            // Save game object name before destruction
            var name = mGameObject.name;

            var front = pCutResult.getFront();
            var back = pCutResult.getBack();

            // Unlike cut, the existing GameObject is kept and updated in place from the front
            // piece. It is destroyed and rebuilt from a renamed clone only when there is no front.
            if (front != null)
            {
                mCuttableObject = front;
                front.UpdateObject(mGameObject, l, true);
            }
            else
            {
                mCuttableObject = mCuttableObject.clone(false);
                mCuttableObject.setName(name);
                MbGameObjectTools.Destroy(ref mGameObject);
                mGameObject = mCuttableObject.Build(l, false);
            }

            // Reattaches the object to the parent it had before the cut.
            if (vParent != null)
            {
                MbGameObjectTools.Attach(vParent, mGameObject, MbAttachOptions.AO_NONE);
            }

            // As in cut, the back piece is returned as a new GameObject, with unit scale when
            // there is a parent.
            if (back != null)
            {
                if (vParent != null)
                    t.S = Vector3.one;
                return back.Build(t, true);
            }
            return null;
        }

        public Bounds getLocalBounds()
        {
            // Mesh-space bounds of the current piece, or an empty box at the origin once the
            // cuttable object is no longer valid.
            if (mCuttableObject.isValid())
                return mGameObject.GetComponent<MeshFilter>().mesh.bounds;

            return new Bounds(Vector3.zero, Vector3.zero);
        }

        public Bounds GetDynamicBounds()
        {
            // Same fallback as getLocalBounds; otherwise the bounds come from the MeshFilter's
            // GetDynamicBounds.
            if (mCuttableObject.isValid())
                return mGameObject.GetComponent<MeshFilter>().GetDynamicBounds();

            return new Bounds(Vector3.zero, Vector3.zero);
        }

        public Bounds getWorldBounds()
        {
            // World-space box of the renderer, read without the validity check that the other
            // bounds methods make.
            return mGameObject.GetComponent<Renderer>().bounds;
        }

        // VALIDITY

        /// <summary>
        /// Determine if the billon is valid.
        /// </summary>
        public bool isValid()
        {
            // Unity's overloaded null test also treats a destroyed GameObject as null. The short
            // circuit keeps a null cuttable object from being read when loading failed.
            if (mGameObject != null && mCuttableObject.isValid())
                return true;

            return false;
        }

        // DIVERS

        public void destroy()
        {
            // Only the GameObject is destroyed; the cuttable object and data stay referenced.
            MbGameObjectTools.Destroy(ref mGameObject);
        }

        // GETTERS / SETTERS

        public GameObject getGameObject()
        {
            return mGameObject;
        }

        public WFCuttableObject getCuttableObject()
        {
            return mCuttableObject;
        }
    }
}
