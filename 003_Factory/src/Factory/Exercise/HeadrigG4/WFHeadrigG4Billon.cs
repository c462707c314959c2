/*
 * Wraps a generated log mesh so the headrig simulation can move, lock, rotate and cut it, and
 * turns each piece cut off into a new wrapped object. Create builds the log, parents it, and
 * constructs the wrapper; the constructor adds physics and scrap components and registers
 * collision, trigger and fixed-step delegates. Each fixed step turns the accumulated collision
 * state into WFState flags, and the caller polls update. Update starts a background mesh cut when
 * IsCutting turns on and finishes it when IsCutting turns off, running the cut synchronously if
 * the worker has not finished. Locking, unlocking and rotating change the parenting and pick the
 * constraint mode.
 */
using MbGameObjectTools = Quarevo.Rendering.MbGameObjectTools;
using MbAttachOptions = Quarevo.Rendering.MbAttachOptions;
using WFBillon = Factory.Application.WFBillon;
using WFDeformation = Factory.Application.WFBillonParameters.WFDeformation;
using WFData = Factory.Application.WFBillonParameters.WFData;
using WFWoodType = Factory.Application.WFBillonParameters.WFWoodType;
using WFDiameter = Factory.Application.WFBillonParameters.WFDiameter;
using WFLength = Factory.Application.WFBillonParameters.WFLength;
using WFBillonLibrary = Factory.Application.WFBillonLibrary;
using WFBillonManager = Factory.Application.WFBillonManager;
using WFConstants = Factory.WFConstants;
using WFCuttableObject = Factory.Application.WFCuttableObject;
using WFBillonScrapComponent = Factory.Application.WFBillonScrapComponent;
using MbMathTools = Quarevo.Rendering.MbMathTools;
using WFAutopilotDosseCutSize = Factory.Application.WFBillonParameters.WFAutopilotDosseCutSize;
using MbPlane = Quarevo.Rendering.MbPlane;
using MbDelegateComponent = Quarevo.Rendering.MbDelegateComponent;

using UnityEngine;
using System;

using System.Threading;
using MbLogger = Quarevo.Logger.MbLogger;
using WFHeadrigG4BillonConstraintsComponent = Factory.Exercise.HeadrigG4.WFHeadrigG4BillonConstraintsComponent;
using WFHeadrigG4BillonConstraintsComponent_Constraints = Factory.Exercise.HeadrigG4.WFHeadrigG4BillonConstraintsComponent.WFConstraints;
using WFHeadrigG4BillonCollideState_WFEntry = Factory.Exercise.HeadrigG4.WFHeadrigG4BillonCollideState.WFEntry;

namespace Factory.Exercise.HeadrigG4
{
    /// <summary>
    /// Holds one log, or one offcut wrapped the same way, plus its zone, cut and collision state;
    /// every cut that yields an offcut builds another instance and registers it with the tool.
    /// </summary>
    public class WFHeadrigG4Billon
    {
        /// <summary>
        /// Key passed to MbDelegateComponent.Set each time installZoneComponents runs on the log's
        /// object, so every install addresses the same delegate component key.
        /// </summary>
        protected static readonly String C_COLLIDER_DETECT_COMPONENT_UID = "coldetect";
        /// <summary>
        /// Blade and offcut settings handed to every cut; new offcut wrappers receive the same
        /// instance.
        /// </summary>
        public class WFCutterInfo
        {
            /// <summary>
            /// With MONO_CUT, update starts a cut only when the log reached the blade from the
            /// before-blade side.
            /// </summary>
            public WFCutterType mCutterType;

            /// <summary>
            /// Added to the cut plane's z in getCutPositionError, so the expected cut face is
            /// measured from the blade's far side.
            /// </summary>
            public float mHalfSawThickness;

            /// <summary>
            /// World-space plane given to the cut; the threaded path converts it to the log's local
            /// space first.
            /// </summary>
            public MbPlane mCutPlane;
            public MbPlane mCutStartDetectorPlane;
            public MbPlane mCutEndDetectorPlane;

            /// <summary>
            /// Parent that every new offcut object is attached to.
            /// </summary>
            public GameObject mRootScraps;

            /// <summary>
            /// Set as the offcut rigidbody's velocity right after the cut.
            /// </summary>
            public Vector3 mScrapInitialVelocity;
            /// <summary>
            /// Passed to each WFBillonScrapComponent.initialize call.
            /// </summary>
            public float mEvacuationConveyorSpeed;
            public float mScrapLifeTimeS;
            public Bounds mScrapBoundsStation;

            /// <summary>
            /// Collider names given to every scrap component this class initialises.
            /// </summary>
            public String[] mScrapColliderNames;

            /// <summary>
            /// Its world bounds on x are compared with the log's bounds in GetCutZone.
            /// </summary>
            public BoxCollider cutterCollider;
        }

        /// <summary>
        /// Flags that FixedUpdateDelegate recomputes every physics step, apart from the Zone flags,
        /// which keep their values through steps in which no zone collision is seen.
        /// </summary>
        public class WFState
        {
            /// <summary>
            /// All flags start false, so every isOn* query returns false until the first zone
            /// contact.
            /// </summary>
            public WFState()
            {
                IsCutting = false;
                IsLocked = false;
                IsRotating = false;
                TriggerBlade = false;
                CollideProvisionConveyor = false;
                CollideProvisionConveyorButee = false;
                CollideCart = false;
                CollideCartRotateMeca = false;
                CollideCartRotateClaws = false;
                CollideCartCaissons = false;
                CollideClaws = false;
                CollideEvacuationConveyor = false;
                CollideEvacuationConveyorG1 = false;
                CollideEvacuationConveyorG2 = false;

                ZoneProvisionConveyor = false;
                ZoneProvisionConveyorButee = false;
                ZoneCart = false;
                ZoneEvacuationConveyor = false;
            }

            /// <summary>
            /// Written only by FixedUpdateDelegate and read by update, which acts when it switches
            /// on or off.
            /// </summary>
            public bool IsCutting;
            /// <summary>
            /// Set by lockBillon, cleared by unlockBillon; it also makes isOnCart true and selects
            /// LOCKED constraints.
            /// </summary>
            public bool IsLocked;
            public bool IsRotating;
            /// <summary>
            /// True for the step in which a blade entry is read from the collide state.
            /// </summary>
            public bool TriggerBlade;

            /// <summary>
            /// Per-step contact flags; CollideCart and CollideEvacuationConveyor also fold in their
            /// sub-part flags.
            /// </summary>
            public bool CollideProvisionConveyor;
            public bool CollideProvisionConveyorButee;
            public bool CollideCart;
            public bool CollideCartRotateMeca;
            public bool CollideCartRotateClaws;
            public bool CollideCartCaissons;
            public bool CollideClaws;
            public bool CollideEvacuationConveyor;
            public bool CollideEvacuationConveyorG1;
            public bool CollideEvacuationConveyorG2;

            /// <summary>
            /// At most one of these is true, because FixedUpdateDelegate sets them as a group in
            /// each branch.
            /// </summary>
            public bool ZoneProvisionConveyor;
            public bool ZoneProvisionConveyorButee;
            public bool ZoneCart;
            public bool ZoneEvacuationConveyor;
        }

        /// <summary>
        /// Internal distance cache.
        /// </summary>
        public class WFDistCache
        {
#region ClassPart

            /// <summary>
            /// float.MinValue marks the cache as empty, so the first query scans the mesh unless
            /// the caller passes that exact pitch.
            /// </summary>
            public WFDistCache()
            {
                mPitch = float.MinValue;
            }

            /// <summary>
            /// Returns the local-space vertex that had the largest world z at the cached pitch.
            /// </summary>
            public Vector3 getClosestToBlade(float pPitch, GameObject pGO)
            {
                update(pPitch, pGO);

                return mBladeSide;
            }


            /// <summary>
            /// Returns the local-space vertex that had the largest world y at the cached pitch.
            /// </summary>
            public Vector3 getClosestToGuide(float pPitch, GameObject pGO)
            {
                update(pPitch, pGO);

                return mGuideSide;
            }

            /// <summary>
            /// Rescans only when the pitch differs from the cached one. Positions are stored in
            /// local space, so a log that only moves keeps valid results, and callers transform
            /// them with the current transform. The mesh must have at least one vertex; otherwise
            /// both indices stay at -1 when the array is read.
            /// </summary>
            protected void update(float pPitch, GameObject pGO)
            {
                if (pPitch != mPitch)
                {
                    Mesh lMesh = pGO.GetComponent<MeshFilter>().mesh;
                    Vector3 lMostFrontBladePosition = new Vector3(0.0f, 0.0f, -1000000.0f);
                    Vector3 lMostGuidePosition = new Vector3(0.0f, -1000000.0f, 0.0f);

                    int lMostFrontBladePositionIndex = -1;
                    int lMostGuidePositionIndex      = -1;

                    Transform lTransform = pGO.transform;
                    Vector3 lVertex;
                    // Reads every second vertex (indices 0, 2, 4, …). Example: world z values 0.1,
                    // 0.5, 0.3 at indices 0, 2, 4 leave index 2 as the blade-side point.
                    for (int lVertexIndex = 0; lVertexIndex < lMesh.vertexCount; lVertexIndex += 2)
                    {
                        lVertex = lTransform.TransformPoint(lMesh.vertices[lVertexIndex]);
                        if (lVertex.z > lMostFrontBladePosition.z)
                        {
                            lMostFrontBladePosition = lVertex;
                            lMostFrontBladePositionIndex = lVertexIndex;
                        }
                        if (lVertex.y > lMostGuidePosition.y)
                        {
                            lMostGuidePosition = lVertex;
                            lMostGuidePositionIndex = lVertexIndex;
                        }
                    }
                    // Keeps the untransformed vertex, not its world position, for the reason given
                    // above.
                    mBladeSide     = lMesh.vertices[lMostFrontBladePositionIndex];
                    mGuideSide     = lMesh.vertices[lMostGuidePositionIndex];
                    mPitch         = pPitch;
                }

            }

            /// <summary>
            /// Called after a cut has changed the mesh, so the next query rescans even if the pitch
            /// is unchanged.
            /// </summary>
            public void reset()
            {
                mPitch = float.MinValue;
            }
#endregion

#region DataPart
            /// <summary>
            /// Pitch, in degrees, of the last scan.
            /// </summary>
            private float mPitch;
            private Vector3 mBladeSide;
            private Vector3 mGuideSide;
#endregion
        }

#region ClassPart
        /// <summary>
        /// A fresh GUID for each wrapper, including each offcut wrapper.
        /// </summary>
        public String UID { get; protected set; }
        /// <summary>
        /// Fields are assigned before InstallComponents and installZoneComponents run.
        /// InstallComponents binds m_Tool.OnScrapDestroy, and installZoneComponents reads mState
        /// through isLocked. mParent captures the log's current parent, which is the target for
        /// later reparenting.
        /// </summary>
        protected WFHeadrigG4Billon(WFBillon pBillon, WFCutterInfo pCutterInfo, WFHeadrigG4Tool pTool, String[] pCollidesNames)
        {
            UID = MbUtilities.NewGuid();

            mParent          = pBillon.getGameObject().transform.parent;
            mBillon          = pBillon;
            mCutZone         = WFCutZone.CZ_BEFORE_BLADE;
            mLastZoneBeforeCut = WFCutZone.CZ_BEFORE_BLADE;
            mCutState        = WFCutState.CS_NOT_CUTTING;
            mCutterInfo      = pCutterInfo;
            mCollideState    = new WFHeadrigG4BillonCollideState(pCollidesNames);
            mState           = new WFState();
            mBorneElementSet = pTool.CartElement.BorneElementSet;
            mCutHistory      = new WFCutHistory();
            mDistCache       = new WFDistCache();

            m_Tool           = pTool;
            InstallComponents(pBillon, pCutterInfo);
            installZoneComponents();
       }

            public float GetMeshVolume()
            {
                // Volume of the mesh as it is now, so it shrinks with each cut.
                return getGameObject().GetComponent<MeshFilter>().GetMeshVolume(true);
            }

            /// <summary>
            /// Volume of an uncut cylinder: π·r²·L in mm³, divided by 1e9 for m³. Example: diameter
            /// 400 and length 4000 give r² = 40000 and π·4000·40000 ≈ 5.03e8 mm³, which is about
            /// 0.503 m³.
            /// </summary>
            public float GetDefaultMeshVolume()
            {
                float radius = mBillon.getDiameterMM() / 2;
                radius *= radius;
                // Return volume in m3
                return 3.1415927f * mBillon.getLengthMM() * radius / 1000000000;
            }

            /// <summary>
            /// Scrap component added by the most recent cut of this wrapper that produced an
            /// offcut; update compares it with its previous value to detect a new one.
            /// </summary>
            public WFBillonScrapComponent lastScrap { get { return m_LastScrap; } }

            public WFBillon billon { get { return mBillon; } }

            /// <summary>
            /// Picks random log data for the HEADRIG_G4 domain with the given wood type,
            /// deformation and diameter.
            /// </summary>
            public static WFData GetRandomBillon(WFWoodType pWoodType, WFDeformation pDeformation, WFDiameter pDiameter)
            {
                return WFBillonLibrary.Random(WFComConstants.DomainHEADRIG_G4, pWoodType, pDeformation, pDiameter);
            }

            public static WFData GetBillon(WFWoodType pWoodType, WFDeformation pDeformation, WFDiameter pDiameter, WFLength length)
            {
                return WFBillonLibrary.GetBillonData(WFComConstants.DomainHEADRIG_G4, pWoodType, pDeformation, pDiameter, length);
            }

            /// <summary>
            /// CON is turned into the conic flag for WFBillonManager.Generate. The log is attached
            /// under pParent before the wrapper is built, so the constructor records pParent's
            /// transform as mParent. The constraint update then adds the constraints component and
            /// applies the DEFAULT mode.
            /// </summary>
            public static WFHeadrigG4Billon Create(WFData data, WFDeformation pDeformation, WFCutterInfo pCutterInfo, GameObject pParent, WFHeadrigG4Tool pTool, String[] pCollidesNames, bool trap)
            {
                bool conic = false;
                if (pDeformation == WFDeformation.CON)
                {
                    conic = true;
                    pDeformation = WFDeformation.STD;
                }

                WFBillon lBillon = WFBillonManager.Generate(data, trap, conic);
                    MbGameObjectTools.AttachLocally(pParent, lBillon.getGameObject(), MbAttachOptions.AO_NONE);
                WFHeadrigG4Billon ret = new WFHeadrigG4Billon(lBillon, pCutterInfo, pTool, pCollidesNames);

                // required update of locks, rotations and colliders
                ret.updateRigidBodyContraints();
                return ret;
            }

            /// <summary>
            /// Prepares the log's object for physics and laser detection. It runs again after every
            /// cut, because the cut may change the mesh or replace the object.
            /// </summary>
            protected void InstallComponents(WFBillon billon, WFCutterInfo pCutterInfo)
            {
                GameObject lGOBillon = billon.getGameObject();

                // Puts the log on the laser layer.
                MbGameObjectTools.SetLayer(WFConstants.C_LAYER_LASER, lGOBillon);

                MeshCollider lMeshCollider = lGOBillon.GetComponent<MeshCollider>();

                // A new collider is made convex, which Unity requires for meshes on a
                // non-kinematic rigidbody. An existing collider gets the MeshFilter's shared mesh,
                // so collisions follow the cut shape.
                if (lMeshCollider == null)
                {
                    lMeshCollider = lGOBillon.AddComponent<MeshCollider>();
                    lMeshCollider.convex = true;
                }
                else
                    lMeshCollider.sharedMesh = lGOBillon.GetComponent<MeshFilter>().sharedMesh;

                Rigidbody lrigidBody = lGOBillon.GetComponent<Rigidbody>();

                // Mass and angular drag are set only when the rigidbody is created, so values on
                // an existing body are kept.
                if (lrigidBody == null)
                {
                    lrigidBody = lGOBillon.AddComponent<Rigidbody>();
                    lrigidBody.angularDrag = 0.0f;
                    lrigidBody.mass = 10000.0f;
                }

                WFBillonScrapComponent lBillonScrapComponent = lGOBillon.GetComponent<WFBillonScrapComponent>();

                // Initialised only when absent. Offcuts get their scrap component, already
                // initialised, before their wrapper is built, so for them this block is skipped.
                if (lBillonScrapComponent == null)
                {
                    lBillonScrapComponent = lGOBillon.AddComponent<WFBillonScrapComponent>();
                    lBillonScrapComponent.initialize(pCutterInfo.mScrapColliderNames,
                                                     pCutterInfo.mEvacuationConveyorSpeed,
                                                     pCutterInfo.mScrapBoundsStation,
                                                     pCutterInfo.mScrapLifeTimeS,
                                                     new Action<WFBillonScrapComponent>(m_Tool.OnScrapDestroy),
                                                     billon,
                                                     WFBillonScrapComponent.WFLifeOptions.LOPT_BOUNDS | WFBillonScrapComponent.WFLifeOptions.LOPT_TIME_AT_START_MOVING,
                                                     false);
                }

                // Refreshed on every install, so the recorded length follows the current log.
                lBillonScrapComponent.length = billon.getLengthMM();

                lGOBillon.GetComponent<Renderer>().lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.BlendProbes;
}

            public void destroy()
            {
                mBillon.destroy();
            }

            /// <summary>
            /// A log stays valid while the underlying log is valid, unless it has reached the
            /// evacuation conveyor without its scrap component asking for a retake.
            /// </summary>
            public bool isValid()
            {
                return mBillon.isValid() && (!isOnEvacuationConveyor() || getGameObject().                                                    GetComponent<WFBillonScrapComponent>().needRetake);
            }

            public bool IsConic()
            {
                return mBillon.Conic;
            }

            /// <summary>
            /// Obsolete when the object has been destroyed (Unity's null comparison) or the mesh
            /// has no vertices left.
            /// </summary>
            public bool isObsolete()
            {
                if (( mBillon.getGameObject() == null ) || ( mBillon.getGameObject().GetComponent<MeshFilter>().mesh.vertices.Length == 0 ))
                    return true;

                return false;
            }

            public UnityEngine.GameObject getGameObject()
            {
                return mBillon.getGameObject();
            }

            public WFState getState()
            {
                return mState;
            }

            /// <summary>
            /// Number of entries in the cut history, that is, completed cuts that produced an
            /// offcut or replaced the object.
            /// </summary>
            public int getCutQuantity()
            {
                return mCutHistory.getQuantity();
            }

            /// <summary>
            /// The reference counts only when it is strictly positive, so 0 from resetCutReference
            /// or from a log with no cuts gives false.
            /// </summary>
            public bool hasCutReference()
            {
                if (getCutReference() > 0.0f)
                    return true;

                return false;
            }

            /// <summary>
            /// Clears the reference on the latest history entry; does nothing when no cut has been
            /// recorded.
            /// </summary>
            public void resetCutReference()
            {
                WFCutInfo lCut = mCutHistory.getLast();
                if (lCut != null)
                    lCut.RefDistance = 0.0f;
            }

            /// <summary>
            /// Reference distance stored with the latest cut, or 0 when no cut exists.
            /// </summary>
            public float getCutReference()
            {
                float result = 0.0f;
                WFCutInfo lCut = mCutHistory.getLast();

                if (lCut != null)
                    result = lCut.RefDistance;

                return result;
            }

            public bool isCutting()
            {
                return mState.IsCutting;
            }

            /// <summary>
            /// Direction is taken from the last zone seen outside the blade overlap: coming from
            /// before the blade means forward.
            /// </summary>
            public bool isCuttingForward()
            {
                return isCutting() && (mLastZoneBeforeCut == WFCutZone.CZ_BEFORE_BLADE);
            }

            public bool isCuttingBackward()
            {
                return isCutting() && (mLastZoneBeforeCut == WFCutZone.CZ_AFTER_BLADE);
            }

            public bool isBeforeBlade()
            {
                return mCutZone == WFCutZone.CZ_BEFORE_BLADE;
            }

            public bool isOverOrFrontOfBlade()
            {
                return mCutZone == WFCutZone.CZ_OVER_OR_FRONT_OF_BLADE;
            }

            public bool isAfterBlade()
            {
                return mCutZone == WFCutZone.CZ_AFTER_BLADE;
            }

            /// <summary>
            /// Puts a plane facing -z at the cut plane's z plus half the saw thickness plus the
            /// expected cut size converted to Unity units. It returns the plane distance of the
            /// log's point nearest the blade, using only that point's world z.
            /// </summary>
            public float getCutPositionError(float pExpectedCutSize, float pRefDistance)
            {
                    float lExpectedCutSizeInUnity = pExpectedCutSize * WFConstants.C_MM_TO_UNITY;
                    float lPitch = getAxisOrientation();
                    Vector3 lCutPlanePoint = mCutterInfo.mCutPlane.getPoint();

                    lCutPlanePoint.z += mCutterInfo.mHalfSawThickness;
                    MbPlane lPlane = new MbPlane(new Vector3(0.0f, 0.0f, -1.0f), lCutPlanePoint + new Vector3(0.0f, 0.0f,                 lExpectedCutSizeInUnity));

                    return lPlane.getPointDistance(new Vector3(0.0f, 0.0f, getGameObject().transform.TransformPoint (mDistCache.getClosestToBlade(lPitch,  getGameObject())).z));          
            }

            /// <summary>
            /// Vertical gap, in cm, between the guide and the log's highest world point, found at
            /// the current pitch through the distance cache.
            /// </summary>
            public float getDistGuideCM(Vector3 pWorldGuidePos)
            {
                Vector3 lDistCachePosition = mDistCache.getClosestToGuide(getAxisOrientation(), getGameObject());
                Vector3 lWorldDistancePosition = getGameObject().transform.TransformPoint(lDistCachePosition);

                    return (pWorldGuidePos.y - lWorldDistancePosition.y) * WFConstants.C_UNITY_TO_CM;
            }

            /// <summary>
            /// World height, in cm, of the log's highest point plus the reference distance.
            /// </summary>
            public float getExpectedGuidePosCM(float pRefDistanceCM)
            {
                Vector3 lDistCachePosition = mDistCache.getClosestToGuide(getAxisOrientation(), getGameObject());
                Vector3 lWorldDistancePosition = getGameObject().transform.TransformPoint(lDistCachePosition);

                return lWorldDistancePosition.y * WFConstants.C_UNITY_TO_CM + pRefDistanceCM;
            }
#endregion

#region ThreadedCutPart
            /// <summary>
            /// Runs WFBillon.beginCut on a worker thread. The main thread polls isEnded and then
            /// calls stop, which applies the result through endCut. Vertex and face counts are
            /// taken before the cut for logging.
            /// </summary>
            protected class WFThreadedCut
            {
                /// <summary>
                /// Shared counter; each instance takes the next value as the id used in its log
                /// lines.
                /// </summary>
                protected static int msCurrentId = 0;

                protected int mId;
                protected Thread mThread;
                protected bool mIsEnded;
                protected WFBillon.WFThreadedCutResult mResult;
                protected System.DateTime mStartCutTime;
                protected System.DateTime mEndCutTime;
                protected int mOldVertexQuantity;
                protected int mOldFaceQuantity;
                protected GameObject mOldGameObject;

                protected static int GetNextId()
                {
                    return ++msCurrentId;
                }

                public WFThreadedCut()
                {
                    mId = GetNextId();
                    mThread = null;
                    mIsEnded = false;
                    mResult = null;
                }

                /// <summary>
                /// Reads the worker's result, so it is only meaningful after the worker has
                /// finished.
                /// </summary>
                public WFCuttableObject getBackResult()
                {
                    return mResult.getBack();
                }

                public int getId()
                {
                    return mId;
                }

                public System.DateTime getStartCutTime()
                {
                    return mStartCutTime;
                }

                public System.DateTime getEndCutTime()
                {
                    return mEndCutTime;
                }

                public int getOldVertexQuantity()
                {
                    return mOldVertexQuantity;
                }
                public int getOldFaceQuantity()
                {
                    return mOldFaceQuantity;
                }

                public GameObject getOldGameObject()
                {
                    return mOldGameObject;
                }

                /// <summary>
                /// Mesh statistics and the world-to-local plane conversion run on the calling
                /// thread; the worker receives only the log and the local plane. If creating or
                /// starting the thread throws, the error is logged and isEnded stays false, so
                /// update later aborts and cuts synchronously.
                /// </summary>
                public void start(WFBillon pBillon, MbPlane pPlane)
                {
                    Mesh lMesh;
                    lMesh = pBillon.getGameObject().GetComponent<MeshFilter>().mesh;
                    mOldGameObject = pBillon.getGameObject();
                    mOldVertexQuantity = lMesh.vertexCount;
                    mOldFaceQuantity = lMesh.triangles.Length / 3;
                    mStartCutTime = System.DateTime.UtcNow;
                    MbLogger.LogInfo("Thread @" + mId + " Billon trying cut : from (v=" + mOldVertexQuantity + " ; t=" + mOldFaceQuantity + ")");
                    // The cut runs in the mesh's local coordinates, so the world plane is
                    // converted with the log's current worldToLocalMatrix.
                    MbPlane lPlane = pPlane.transform(pBillon.getGameObject().transform.worldToLocalMatrix);
                    try
                    {
                        mThread = new Thread(delegate () { run(pBillon, lPlane); });
                        mThread.Start();
                    }
                    catch (Exception e)
                    {
                        MbLogger.LogError("Thread @" + mId + " Creation exception : " + e);
                    } 
                }

                /// <summary>
                /// Body of the worker thread. mIsEnded is set last, after the result and end time
                /// are stored.
                /// </summary>
                protected void run(WFBillon pBillon, MbPlane pPlane)
                {
                    mResult = pBillon.beginCut(pPlane);
                    mEndCutTime = System.DateTime.UtcNow;
                    mIsEnded = true;                
                }

                /// <summary>
                /// Applies the worker's result to the log on the main thread and returns the offcut
                /// object, or null when there is none.
                /// </summary>
                public GameObject stop(WFBillon pBillon)
                {
                    return pBillon.endCut(mResult);
                }

                /// <summary>
                /// Stops the worker only if it was started and has not finished, then logs the
                /// abort in every case.
                /// </summary>
                public void abort()
                {
                    if ((mThread != null) && (!isEnded()))
                    {
                        mThread.Abort();
                        mIsEnded = true;
                    }

                    MbLogger.LogError("Thread @" + mId + " cut aborted!");
                }

                public bool isEnded()
                {
                    return mIsEnded;
                }
            }
#endregion

#region CutPart
            /// <summary>
            /// Starts a background cut of pBillon with the cutter's world plane and returns its
            /// handle.
            /// </summary>
            protected WFThreadedCut BeginCut(WFBillon pBillon, WFCutterInfo pCutter)
            {
                WFThreadedCut lResult = new WFThreadedCut();

                lResult.start(pBillon, pCutter.mCutPlane);

                return lResult;
            }

            /// <summary>
            /// Completes a finished background cut. Everything needed from the handle is read
            /// before the caller's reference is set to null through ref. Returns true when an
            /// offcut was made or the log's object was replaced, and false when the cut changed
            /// neither.
            /// </summary>
            protected bool EndCut(ref WFThreadedCut pThreadedCut, WFBillon pBillon, WFCutterInfo pCutter, int pCutQuantity)
            {
                bool lEnded = false;

                GameObject lGOScrap = pThreadedCut.stop(pBillon);

                GameObject lOldGO = pThreadedCut.getOldGameObject();
                System.DateTime lStartCutTime = pThreadedCut.getStartCutTime();
                System.DateTime lEndCutTime = pThreadedCut.getEndCutTime();
                int lOldVertexQuantity = pThreadedCut.getOldVertexQuantity();
                int lOldFaceQuantity = pThreadedCut.getOldFaceQuantity();
                int lId = pThreadedCut.getId();
                WFCuttableObject lBackResult = pThreadedCut.getBackResult();

                pThreadedCut = null;

                // The log may now have a new mesh or object, so colliders and components are
                // installed again.
                InstallComponents(pBillon, pCutter);

                Mesh lMesh;
                int lVertexQuantity;
                int lFaceQuantity;

                lMesh = pBillon.getGameObject().GetComponent<MeshFilter>().mesh;
                lVertexQuantity = lMesh.vertexCount;
                lFaceQuantity = lMesh.triangles.Length / 3;

                if (lGOScrap != null)
                {
                    // Offcut: parent it under the offcut root, give it a scrap component, wrap it,
                    // and send it off with the configured velocity.
                    MbGameObjectTools.Attach(pCutter.mRootScraps, lGOScrap, MbAttachOptions.AO_NONE);

                    m_LastScrap = lGOScrap.AddComponent<WFBillonScrapComponent>();

                    // When the cut log is itself an offcut, its scrap component names the original
                    // log, so every later offcut points back to that log; otherwise the cut log is
                    // used.
                    WFBillon parentBillon = pBillon?.getGameObject()?.GetComponent<WFBillonScrapComponent>()?.parentBillon;
                    if (parentBillon == null)
                        parentBillon = pBillon;

                    m_LastScrap.initialize(pCutter.mScrapColliderNames,
                                           pCutter.mEvacuationConveyorSpeed,
                                           pCutter.mScrapBoundsStation,
                                           pCutter.mScrapLifeTimeS,
                                           new Action<WFBillonScrapComponent>(m_Tool.OnScrapDestroy),
                                          parentBillon);

                    // The offcut wrapper shares this log's data, cutter settings and collide
                    // names. Its constructor finds the scrap component added above and only
                    // updates its length.
                    WFHeadrigG4Billon lScrap = new WFHeadrigG4Billon(new WFBillon(lGOScrap, mBillon.GetData(), lBackResult),                                  mCutterInfo, m_Tool, mCollideState.mNames);
                    lScrap.updateRigidBodyContraints();
                    m_Tool.AddBillon(lScrap);

                    lGOScrap.GetComponent<Rigidbody>().velocity = pCutter.mScrapInitialVelocity;
                  lGOScrap.GetComponent<Renderer>().lightProbeUsage =                                UnityEngine.Rendering.LightProbeUsage.BlendProbes;

                    Mesh lScrapMesh;
                    int lScrapVertexQuantity;
                    int lScrapFaceQuantity;

                    lScrapMesh = lGOScrap.GetComponent<MeshFilter>().mesh;
                    lScrapVertexQuantity = lScrapMesh.vertexCount;
                    lScrapFaceQuantity = lScrapMesh.triangles.Length / 3;

                    // The first time is measured from the worker's end and the second from the
                    // start of the cut.
                    MbLogger.LogInfo("Thread @" + lId + " Billon threaded cut[" + (pCutQuantity + 1) + "] in " + (DateTime.UtcNow - lEndCutTime).TotalMilliseconds + " ms and " + (DateTime.UtcNow - lStartCutTime).TotalMilliseconds + " ms : from (v=" + lOldVertexQuantity + " ; t=" + lOldFaceQuantity + ") to (v=" + lVertexQuantity + " ; t=" + lFaceQuantity + ") giving scrap (v=" + lScrapVertexQuantity + " ; t=" + lScrapFaceQuantity + ")");

                    lEnded = true;
                }
                else if (lOldGO != pBillon.getGameObject())
                {
                    MbLogger.LogInfo("Thread @" + lId + " Billon threaded cut[" + (pCutQuantity + 1) + "] in " + (DateTime.UtcNow - lEndCutTime).TotalMilliseconds + " ms and " + (DateTime.UtcNow - lStartCutTime).TotalMilliseconds + " ms : from (v=" + lOldVertexQuantity + " ; t=" + lOldFaceQuantity + ") to (v=" + lVertexQuantity + " ; t=" + lFaceQuantity + ") giving no scrap");
                    lEnded = true;
                }

                return lEnded;
            }

            /// <summary>
            /// Called by the tool with the current reference distance. Turning IsCutting on while
            /// no cut is running starts a background cut; turning it off while one is running
            /// finishes it, or aborts it and cuts synchronously. Returns true when a cut completed,
            /// including a cut that only replaced the object.
            /// </summary>
            public bool update(float pRefDistance)
            {
                bool lScrapCreated = false;
                WFCutState lLastCutState = mCutState;
                WFBillonScrapComponent lPreviousScrap = m_LastScrap;

                if (mState.IsCutting)
                {
                    if (lLastCutState == WFCutState.CS_NOT_CUTTING)
                    {
                        bool bCut = true;

                        // A MONO_CUT blade cuts only from the before-blade side; otherwise
                        // mCutState stays CS_NOT_CUTTING, and switching IsCutting off later has no
                        // effect.
                        if ((mCutterInfo.mCutterType == WFCutterType.MONO_CUT) && (mLastZoneBeforeCut != WFCutZone.CZ_BEFORE_BLADE))
                        {                             
                            bCut = false;                        
                        }

                        if (bCut)
                        {
                            // Releases any handle left from an earlier cut before a new one is
                            // started.
                            if (mCurrentCut != null)
                            {               
                         MbLogger.LogError("Should never happen : aborting thread...");
                                mCurrentCut.abort();
                                mCurrentCut = null;
                            }

                            mCurrentCut = BeginCut(mBillon, mCutterInfo);
                            mCutState = WFCutState.CS_CUTTING;
                        }
                    }
                }
                else
                {
                    if (lLastCutState == WFCutState.CS_CUTTING)
                    {
                        // A missing handle or an unfinished worker leads to the synchronous
                        // fallback below. Delegates are reinstalled after either path, because the
                        // object may have changed.
                        if ((mCurrentCut != null) && (mCurrentCut.isEnded()))
                        {
                            lScrapCreated = EndCut(ref mCurrentCut, mBillon, mCutterInfo, mCutHistory.getQuantity());
                            installZoneComponents();
                        }
                        else
                        {
                            int l_id = -1;
                            if (mCurrentCut != null)
                            {
                                l_id = mCurrentCut.getId();
                            }
                            MbLogger.LogError("Threaded @"+l_id+" cut failed!");
                            if (mCurrentCut != null)
                                mCurrentCut.abort();

                            mCurrentCut = null;
                            lScrapCreated = Cut(mBillon, mCutterInfo, mCutHistory.getQuantity());
                            installZoneComponents();
                        }

                        mCutState = WFCutState.CS_NOT_CUTTING;
                    }
                }

                if (lScrapCreated)
                {
                    // Must be read before this cut is added at the end of the block, so it holds
                    // the previous cut's reference. Example: previous reference 150 and
                    // pRefDistance 100 give a thickness of 50; with no earlier reference (0) the
                    // thickness is 0.
                    float expectedCutSize = mCutHistory.getLast()?.RefDistance ?? 0.0f;
                    float conventionalCutSize = expectedCutSize > 0.0f ? expectedCutSize - pRefDistance : 0.0f;

                    // Only an offcut produced by this cut is described; a cut that only replaced
                    // the log's object leaves any earlier offcut untouched.
                    if ((lastScrap != null) && (lastScrap != lPreviousScrap))
                    {
                        // Rounded to a whole number in the same units as the reference distances.
                        lastScrap.thickness = Mathf.Round(conventionalCutSize);
                        lastScrap.length = mBillon.getLengthMM();
                        lastScrap.CutType = m_Tool.getConsignManager().getActiveStep().getCutType();
                    }
                    // The remaining log is not an offcut of this cut, so its cut type is cleared.
                    getGameObject().GetComponent<WFBillonScrapComponent>().CutType = WFCutContext.CC_NONE;

                    // Records the pitch and reference of this cut; later orientation checks
                    // compare against it. The distance cache is reset because the mesh changed.
                    mCutHistory.add(getAxisOrientation(), pRefDistance);
                    mDistCache.reset();
                }

                return lScrapCreated;
            }

            /// <summary>
            /// Compares world extents on x only. Example: blade x in [1.0, 1.1] and log x in [0.2,
            /// 0.9] gives before-blade; log x in [0.5, 1.05] overlaps and gives over-or-front.
            /// </summary>
            protected static WFCutZone GetCutZone(WFBillon pBillon, WFCutterInfo pCutter)
            {
                Bounds lBillonBounds = pBillon.getWorldBounds();
                Bounds lBladeBounds = pCutter.cutterCollider.bounds;

                if ((lBillonBounds.min.x < lBladeBounds.min.x) && (lBillonBounds.max.x < lBladeBounds.min.x))
                    return WFCutZone.CZ_BEFORE_BLADE;
                else if ((lBillonBounds.min.x > lBladeBounds.max.x) && (lBillonBounds.max.x > lBladeBounds.max.x))
                    return WFCutZone.CZ_AFTER_BLADE;

                return WFCutZone.CZ_OVER_OR_FRONT_OF_BLADE;
            }

            /// <summary>
            /// Synchronous version of BeginCut and EndCut: passes the world plane straight to
            /// WFBillon.cut and handles the offcut and the return value the same way.
            /// </summary>
            protected bool Cut(WFBillon pBillon, WFCutterInfo pCutter, int pCutQuantity)
            {
                bool lEnded = false;

                GameObject lOldGO = pBillon.getGameObject();
                Mesh lMesh;
                int lVertexQuantity;
                int lFaceQuantity;

                lMesh = lOldGO.GetComponent<MeshFilter>().mesh;
                lVertexQuantity = lMesh.vertexCount;
                lFaceQuantity = lMesh.triangles.Length / 3;
                DateTime lStartCutTime = DateTime.UtcNow;
                MbLogger.LogInfo("Billon trying cut : from (v=" + lVertexQuantity + " ; t=" + lFaceQuantity + ")");

                WFCuttableObject result;
                WFCuttableObject lBackResult;
                GameObject lGOScrap = pBillon.cut(pCutter.mCutPlane, out result, out lBackResult);

                // Reinstalled before the new mesh is read, because the object may have been
                // replaced.
                InstallComponents(pBillon, pCutter);

                lMesh = pBillon.getGameObject().GetComponent<MeshFilter>().mesh;

                int lModifiedVertexQuantity = lMesh.vertexCount;
                int lModifiedFaceQuantity = lMesh.triangles.Length / 3;

                if (lGOScrap != null)
                {
                    MbGameObjectTools.Attach(pCutter.mRootScraps, lGOScrap, MbAttachOptions.AO_NONE);

                    m_LastScrap = lGOScrap.AddComponent<WFBillonScrapComponent>();

                    WFBillon parentBillon = pBillon?.getGameObject()?.GetComponent<WFBillonScrapComponent>()?.parentBillon;
                    if (parentBillon == null)
                        parentBillon = pBillon;

                    m_LastScrap.initialize(pCutter.mScrapColliderNames,
                                           pCutter.mEvacuationConveyorSpeed,
                                           pCutter.mScrapBoundsStation,
                                           pCutter.mScrapLifeTimeS,
                                           new Action<WFBillonScrapComponent>(m_Tool.OnScrapDestroy),
                                           parentBillon);

                    // Wrapped, registered and launched exactly as in EndCut.
                    WFHeadrigG4Billon lScrap = new WFHeadrigG4Billon(new WFBillon(lGOScrap, mBillon.GetData(), lBackResult),                                  mCutterInfo, m_Tool, mCollideState.mNames);
                    lScrap.updateRigidBodyContraints();
                    m_Tool.AddBillon(lScrap);
                    lGOScrap.GetComponent<Rigidbody>().velocity = pCutter.mScrapInitialVelocity;
                    lGOScrap.GetComponent<Renderer>().lightProbeUsage =                                UnityEngine.Rendering.LightProbeUsage.BlendProbes;
                    Mesh lScrapMesh;
                    int lScrapVertexQuantity;
                    int lScrapFaceQuantity;

                    lScrapMesh = lGOScrap.GetComponent<MeshFilter>().mesh;
                    lScrapVertexQuantity = lScrapMesh.vertexCount;
                    lScrapFaceQuantity = lScrapMesh.triangles.Length / 3;

                    MbLogger.LogInfo("Billon cut[" + (pCutQuantity + 1) + "] in " + (DateTime.UtcNow - lStartCutTime).TotalMilliseconds + " ms : from (v=" + lVertexQuantity + " ; t=" + lFaceQuantity + ") to (v=" + lModifiedVertexQuantity + " ; t=" + lModifiedFaceQuantity + ") giving scrap (v=" + lScrapVertexQuantity + " ; t=" + lScrapFaceQuantity + ")");

                    lEnded = true;
                }
                else if (lOldGO != pBillon.getGameObject())
                {
                    MbLogger.LogInfo("Billon cut[" + (pCutQuantity + 1) + "] in " + (DateTime.UtcNow - lStartCutTime).TotalMilliseconds + " ms : from (v=" + lVertexQuantity + " ; t=" + lFaceQuantity + ") to (v=" + lModifiedVertexQuantity + " ; t=" + lModifiedFaceQuantity + ") giving no scrap");
                    lEnded = true;
                }

                return lEnded;
            }

            /// <summary>
            /// Runs after construction and after each cut. A locked log is unlocked and locked
            /// again, so the possibly new object is snapped and parented to the caisson again. The
            /// delegate component is then set up with this instance's handlers.
            /// </summary>
            protected void installZoneComponents()
            {
                if (isLocked())
                {
                    unlockBillon();
                    lockBillon();
                }
                
                MbDelegateComponent cCollideDelegateComponent = MbDelegateComponent.Set(mBillon.getGameObject(), C_COLLIDER_DETECT_COMPONENT_UID);

                cCollideDelegateComponent.setOnCollisionDelegate(OnColliderDelegate);
                cCollideDelegateComponent.setOnTriggerDelegate(OnTriggerDelegate);
                cCollideDelegateComponent.setFixedUpdateDelegate(FixedUpdateDelegate);
}

            /// <summary>
            /// Called when collider is collided.
            /// </summary>
            /// <param name="pThis">A reference of this object.</param>
            /// <param name="pCollision">The object informations.</param>
            /// <param name="pContext">The object informations.</param>
            protected void OnColliderDelegate(MbDelegateComponent pThis, Collision pCollision, MbDelegateComponent.MbCollideContext pContext)
            {
                // Hands the contact to each conveyor, cart and caisson entry in turn and stops at
                // the first one whose updateState returns true; the evacuation conveyor is tried
                // last.
                if (!mCollideState.updateState(pCollision.gameObject.name,                       WFHeadrigG4BillonCollideState.WFEntry.C_PROVISION_CONVEYOR, pContext))                if (!mCollideState.updateState(pCollision.gameObject.name,                       WFHeadrigG4BillonCollideState.WFEntry.C_PROVISION_CONVEYOR_BUTEE, pContext))                if (!mCollideState.updateState(pCollision.gameObject.name,                       WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_MECA_1, pContext))                if (!mCollideState.updateState(pCollision.gameObject.name, WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_MECA_2, pContext))                if (!mCollideState.updateState(pCollision.gameObject.name, WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_CLAW_1, pContext))                if (!mCollideState.updateState(pCollision.gameObject.name, WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_CLAW_2, pContext))                if (!mCollideState.updateState(pCollision.gameObject.name,                       WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_1, pContext))                if (!mCollideState.updateState(pCollision.gameObject.name,                       WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_2, pContext))                if (!mCollideState.updateState(pCollision.gameObject.name,                       WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_3, pContext))                if (!mCollideState.updateState(pCollision.gameObject.name,                       WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_4, pContext))

                    mCollideState.updateState(pCollision.gameObject.name,                         WFHeadrigG4BillonCollideState.WFEntry.C_EVACUATION_CONVEYOR, pContext);
            }

            /// <summary>
            /// Called periodically (faster that framerate) to update object states.
            /// </summary>
            /// <param name="pThis">A reference of this object.</param>
            protected void FixedUpdateDelegate(MbDelegateComponent pThis)
            {
                // Update cutter detection
                mState.TriggerBlade = mCollideState.popStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_BLADE);

                // Cutting is on only while the log overlaps the blade on x and a blade trigger was
                // read this step; either condition alone switches it off.
                mCutZone = GetCutZone(mBillon, mCutterInfo);

                if ((mCutZone == WFCutZone.CZ_OVER_OR_FRONT_OF_BLADE) && (mState.TriggerBlade))
                {
                    mState.IsCutting = true;
                }
                else
                {
                    mState.IsCutting = false;
                }

                // Remembers only the last zone outside the overlap, so during a cut it tells from
                // which side the log came.
                if (mCutZone != WFCutZone.CZ_OVER_OR_FRONT_OF_BLADE)
                    mLastZoneBeforeCut = mCutZone;

                // Update position
                mState.CollideProvisionConveyor = mCollideState.popStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_PROVISION_CONVEYOR);
                mState.CollideProvisionConveyorButee = mCollideState.popStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_PROVISION_CONVEYOR_BUTEE);

                // The rotate-meca entries use checkStateIn, while the other contact reads here use
                // popStateIn.
                mState.CollideCartRotateMeca = mCollideState.checkStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_MECA_1,
                                                                          WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_MECA_2);

                mState.CollideCartRotateClaws = mCollideState.popStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_CLAW_1,
                                                                         WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_CLAW_2);

                mState.CollideCartCaissons = mCollideState.popStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_1,
                                                                      WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_2,
                                                                      WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_3,
                                                                      WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_4);

                // Contact with any cart sub-part also counts as cart contact.
                mState.CollideCart = mCollideState.popStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_CART) ||
                                     mState.CollideCartRotateMeca || mState.CollideCartRotateClaws || mState.CollideCartCaissons;

                mState.CollideEvacuationConveyorG1 = mCollideState.popStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_EVACUATION_CONVEYOR_G1);
                mState.CollideEvacuationConveyorG2 = mCollideState.popStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_EVACUATION_CONVEYOR_G2);
                mState.CollideEvacuationConveyor = mCollideState.popStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_EVACUATION_CONVEYOR) ||
                                                   mState.CollideEvacuationConveyorG1 || mState.CollideEvacuationConveyorG2;

                // Zone priority is butee, provision conveyor, evacuation conveyor, then cart. When
                // none of them has contact, the previous zone flags are kept.
                if (mState.CollideProvisionConveyorButee)
                {
                    mState.ZoneProvisionConveyor = false;
                    mState.ZoneProvisionConveyorButee = true;
                    mState.ZoneCart = false;
                    mState.ZoneEvacuationConveyor = false;
                }
                else if (mState.CollideProvisionConveyor)
                {
                    mState.ZoneProvisionConveyor = true;
                    mState.ZoneProvisionConveyorButee = false;
                    mState.ZoneCart = false;
                    mState.ZoneEvacuationConveyor = false;
                }
                else if (mState.CollideEvacuationConveyor)
                {
                    mState.ZoneProvisionConveyor = false;
                    mState.ZoneProvisionConveyorButee = false;
                    mState.ZoneCart = false;
                    mState.ZoneEvacuationConveyor = true;
                    // Reaching the evacuation conveyor returns the log to the parent it had when
                    // the wrapper was built.
                    mBillon.getGameObject().transform.parent = mParent;
                }
                else if (mState.CollideCart)
                {
                    mState.ZoneProvisionConveyor = false;
                    mState.ZoneProvisionConveyorButee = false;
                    mState.ZoneCart = true;
                    mState.ZoneEvacuationConveyor = false;
                }

                // Update claw detection
                mState.CollideClaws = mCollideState.popStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_1,
                                                               WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_2,
                                                               WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_3,
                                                               WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_4);
            }

            /// <summary>
            /// Called when collider is crossed.
            /// </summary>
            /// <param name="pThis">A reference of this object.</param>
            /// <param name="pCollider">The object informations.</param>
            /// <param name="pContext">The object informations.</param>
            protected void OnTriggerDelegate(MbDelegateComponent pThis, Collider pCollider, MbDelegateComponent.MbCollideContext pContext)
            {
                // Update cutter detection
                if (!mCollideState.updateState(pCollider.gameObject.name, WFHeadrigG4BillonCollideState.WFEntry.C_BLADE, pContext))
                if (!mCollideState.updateState(pCollider.gameObject.name, WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_1, pContext))
                if (!mCollideState.updateState(pCollider.gameObject.name, WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_2, pContext))
                if (!mCollideState.updateState(pCollider.gameObject.name, WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_3, pContext))
                if (!mCollideState.updateState(pCollider.gameObject.name, WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_4, pContext))
                if (mCollideState.updateState(pCollider.gameObject.name, WFHeadrigG4BillonCollideState.WFEntry.C_CART, pContext))
                {
                    // The branch runs only when the name matches the cart entry. Its target is the
                    // parent of the first active borne's caisson, not the caisson that lockBillon
                    // uses.
                    Transform lCaissonTransform = mBorneElementSet.getFirstActiveBorne().Caisson.Object.transform.parent;

                    // On exit the log returns to mParent, but only if it is still under the cart
                    // transform.
                    if (pContext == MbDelegateComponent.MbCollideContext.OC_EXIT)
                    {
                        if (mBillon.getGameObject().transform.parent.Equals(lCaissonTransform))
                        {
                            mBillon.getGameObject().transform.parent = mParent;
                        }
                    }
                    else if (!mBillon.getGameObject().transform.parent.Equals(lCaissonTransform))
                    {
                        // The log is carried by the cart and becomes the tool's current log only
                        // when the tool has none, or when the current one is neither locked nor on
                        // the provision conveyor.
                        if ((m_Tool.currentBillon == null) ||
                            ((!m_Tool.currentBillon.isLocked()                               ) &&
                            (!m_Tool.currentBillon.isOnProvisionConveyor())))
                        {
                            mBillon.getGameObject().transform.parent = lCaissonTransform;
                            m_Tool.currentBillon = this;
                        }
                    }
                }
                // Recomputed from all four claw entries; the non-short-circuit | evaluates both
                // checks.
                mState.CollideClaws = mCollideState.checkStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_1,
                                                                       WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_2) |
                                      mCollideState.checkStateIn(WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_3,
                                                                 WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_4);
            }

            /// <summary>
            /// These queries use Unity's object truth test, so a destroyed log object reports
            /// false.
            /// </summary>
            public bool isOnProvisionConveyorButee()
            {
                return (getGameObject() && mState.ZoneProvisionConveyorButee);
            }

            public bool isOnProvisionConveyor()
            {
                return (getGameObject() && mState.ZoneProvisionConveyor);
            }

            public bool isOnCart()
            {
                // A locked log counts as on the cart even without cart-zone contact.
                return (getGameObject() && (mState.ZoneCart || mState.IsLocked));
            }

            public bool isOnEvacuationConveyor()
            {
                return (getGameObject() && mState.ZoneEvacuationConveyor);
            }

            public bool isLocked()
            {
                return (getGameObject() && mState.IsLocked);
            }

            public bool areClawsCollided()
            {
                return (getGameObject() && mState.CollideClaws);
            }

            /// <summary>
            /// Runs only once per rotation. It zeroes the quaternion's y and z components, keeping
            /// x and w, so the remaining rotation is about x. It then switches to ROTATION
            /// constraints and records the start time.
            /// </summary>
            public void beginRotate()
            {
                if (!this.isRotating())
                {
                    mState.IsRotating = true;
                    Quaternion rot = mBillon.getGameObject().transform.rotation;
                    rot[1] = 0.0f;
                    rot[2] = 0.0f;
                    mBillon.getGameObject().transform.rotation = rot;
                    updateRigidBodyContraints();
                    mRotatingTime = MbUtilities.GetExecutionTime();
                }
            }

            public bool isRotating()
            {
                return mState.IsRotating;
            }

            /// <summary>
            /// Elapsed execution time since beginRotate, or 0 when the log is not rotating.
            /// </summary>
            public long getRotatingTime()
            {
                if (this.isRotating())
                    return MbUtilities.GetExecutionTimeSince(mRotatingTime);

                return 0;
            }

            /// <summary>
            /// Rotates about the log's local x axis by pAngle degrees, only while it touches the
            /// cart.
            /// </summary>
            public void doRotate(float pAngle)
            {
                if (mState.CollideCart)
                    mBillon.getGameObject().transform.Rotate(new Vector3(pAngle, 0.0f, 0.0f));
            }

            public void endRotate()
            {
                mState.IsRotating = false;
                updateRigidBodyContraints();
            }

            /// <summary>
            /// Does nothing if the log is already locked. After a cut, a small residual pitch error
            /// is corrected, trying the last cut's orientation ±180 first and then ±90, within
            /// twice the global tolerance. The log is then flattened to x rotation and slid along z
            /// so the nearer end lies on the first active borne. Finally it is parented to the
            /// caisson and gets LOCKED constraints.
            /// </summary>
            public void lockBillon()
            {
                if (mState.IsLocked == false)
                {
                    float lOrientationTolerance = WFConstants.C_GLOBAL_ROTATION_TOLERANCE * 2;
                    if (getCutQuantity() != 0)
                    {
                        float lCorrection = 0.0f;
                        float lErr;
                        // A correction is applied only when the signed error is already within
                        // tolerance, so large misalignments are left for the operator. doRotate
                        // applies it only while the log touches the cart.
                        if (getOrientationCorrectionFromLastCutOrientation(out lErr, 180.0f, lOrientationTolerance))
                            lCorrection = lErr;
                        else
                        if (getOrientationCorrectionFromLastCutOrientation(out lErr, 90.0f,   lOrientationTolerance))
                            lCorrection = lErr;

                        if (lCorrection != 0.0f)
                            doRotate(lCorrection);
                    }

                    // Same flattening as in beginRotate, done after the correction.
                    Quaternion rot = mBillon.getGameObject().transform.rotation;
                    rot.z = 0.0f;
                    rot.y = 0.0f;
                    mBillon.getGameObject().transform.rotation = rot;


            // Example: borne z 2.0 and bounds z in [1.7, 5.0] give front 0.3 and back -3.0. The
            // front is nearer, so the log moves +0.3 along z and its min z lands on 2.0.
            Bounds lBounds = mBillon.GetDynamicBounds();
            float lFirstActiveBornesZ = m_Tool.GetFirstActiveBorneZPoint();
            float lDistToFront = lFirstActiveBornesZ - lBounds.min.z;
            float lDistToBack = lFirstActiveBornesZ - lBounds.max.z;
            float lValueToProcess = lDistToFront;
            if (Math.Abs(lDistToBack) < Math.Abs(lDistToFront))
                lValueToProcess = lDistToBack;
            mBillon.getGameObject().transform.position += (Vector3.forward * (lValueToProcess));

                    mBillon.getGameObject().transform.parent =  mBorneElementSet.getFirstActiveBorne().Caisson.Object.transform;
                    mState.IsLocked = true;
                    updateRigidBodyContraints();
                }
            }

            /// <summary>
            /// In the cart zone the log goes back under the cart transform used by the trigger
            /// handler; elsewhere it returns to mParent.
            /// </summary>
            public void unlockBillon()
            {
                if (mState.IsLocked)
                {
                    if (mState.ZoneCart)
                        mBillon.getGameObject().transform.parent = mBorneElementSet.getFirstActiveBorne().Caisson.Object.transform.parent;
                    else
                        mBillon.getGameObject().transform.parent = mParent;
                    mState.IsLocked = false;

                    updateRigidBodyContraints();
                }
            }

            /// <summary>
            /// The constraints component and its rigidbody settings are created on first use for
            /// each object. The priority is LOCKED, then ROTATION, then DEFAULT.
            /// </summary>
            protected void updateRigidBodyContraints()
            {
                WFHeadrigG4BillonConstraintsComponent constraints = mBillon.getGameObject().                                                           GetComponent<WFHeadrigG4BillonConstraintsComponent>();

                if (constraints == null)
                {
                    constraints = mBillon.getGameObject().                                            AddComponent<WFHeadrigG4BillonConstraintsComponent>();
                    constraints.Rigidbody = mBillon.getGameObject().GetComponent<Rigidbody>();
                    // Interpolation and continuous dynamic collision detection are set only when
                    // the component is first added.
                    constraints.Rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                    constraints.Rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                }

                

                if (mState.IsLocked)
                {
                    constraints.Constraints = WFHeadrigG4BillonConstraintsComponent_Constraints.LOCKED;
                    return;
                }

                if (mState.IsRotating)
                {
                    constraints.Constraints = WFHeadrigG4BillonConstraintsComponent_Constraints.ROTATION;
                    return;
                }
                constraints.Constraints = WFHeadrigG4BillonConstraintsComponent_Constraints.DEFAULT;
            }

            /// <summary>
            /// With no cuts, the error is the pitch measured against the humpback reference,
            /// wrapped to 0..360; a non-humpback log gives 0. After a cut with a non-zero step
            /// angle, it is the 0..360 error to the nearer of the last cut ±angle. Otherwise it is
            /// 0.
            /// </summary>
            public float getOrientationError(WFHeadrigG4ConsignStep pStep)
            {
                if (getCutQuantity() == 0)
                    return MbMathTools.Clamp360Degrees(getAxisOrientation() - getHumpbackAxisOrientation());
                else
                if (pStep.getRelativeAngle() != 0.0f)
                {
                    float pError;
                    return getDeltaAngleFromLastCutOrientation(pStep.getRelativeAngle(), out pError);
                }

                return 0.0f;
            }     
#endregion


#region InternalPart
            /// <summary>
            /// Non-null from the start of a background cut until EndCut takes it or an abort
            /// releases it.
            /// </summary>
            protected WFHeadrigG4Billon.WFThreadedCut mCurrentCut = null;
            /// <summary>
            /// Outputs the signed (-180..180) error to the nearer of the last cut ±pRelativeAngle,
            /// and returns true when its size is within pRotationTolerance.
            /// </summary>
            private bool getOrientationCorrectionFromLastCutOrientation(out float pCorrection, float pRelativeAngle, float pRotationTolerance)
            {
                float lClampedOrientationError;
                getDeltaAngleFromLastCutOrientation(pRelativeAngle, out lClampedOrientationError);

                pCorrection = lClampedOrientationError;

                if (MbMathTools.IsEqual(Mathf.Abs(lClampedOrientationError), 0.0f, pRotationTolerance))
                    return true;
                return false;
            }
            /// <summary>
            /// Needs at least one recorded cut; the callers check getCutQuantity first. Returns the
            /// error in 0..360 form and outputs it in -180..180 form. Example: last cut 30 and
            /// relative 90 give targets 120 and 300. A pitch of 125 gives errors 5 and 185 (-175),
            /// so 5 is chosen. When both have the same size, the +angle target wins.
            /// </summary>
            private float getDeltaAngleFromLastCutOrientation(float pRelativeAngle, out float pClampedOrientationError)
            {
                float lBillonOrientation = getAxisOrientation();

                float lCutOrientation = mCutHistory.getLast().Orientation;
                float lAngleDown = MbMathTools.Clamp360Degrees(lCutOrientation + pRelativeAngle);
                float lAngleUp = MbMathTools.Clamp360Degrees(lCutOrientation - pRelativeAngle);

                float lErrorDown = MbMathTools.Clamp360Degrees(lBillonOrientation - lAngleDown);
                float lErrorUp = MbMathTools.Clamp360Degrees(lBillonOrientation - lAngleUp);

                float lErrorDownClamped = lErrorDown;
                if (lErrorDownClamped > 180.0f) lErrorDownClamped -= 360.0f;

                float lErrorUpClamped = lErrorUp;
                if (lErrorUpClamped > 180.0f) lErrorUpClamped -= 360.0f;

                if (Mathf.Abs(lErrorDownClamped) > Mathf.Abs(lErrorUpClamped))
                {
                    pClampedOrientationError = lErrorUpClamped;
                    return lErrorUp;
                }

                pClampedOrientationError = lErrorDownClamped;
                return lErrorDown;
            }

            public bool isStandard()
            {
                if (mBillon.getDeformation() == WFDeformation.STD)
                    return true;

                return false;
            }

            public bool isHumpback()
            {
                if (mBillon.getDeformation() == WFDeformation.HB)
                    return true;

                return false;
            }   

             public float getDiameterMM()
            {
                return mBillon.getDiameterMM();
            }

            public float getLengthMM()
            {
                return mBillon.getLengthMM();
            }

            public WFAutopilotDosseCutSize getAutopilotDosseCutSize()
            {
                return mBillon.getAutopilotDosseCutSize();
            }

            /// <summary>
            /// A humpback log's reference pitch is a fixed 270. Any other log uses its own pitch,
            /// which makes the no-cut error zero.
            /// </summary>
            protected float getHumpbackAxisOrientation()
            {
                if (!isHumpback()) return getAxisOrientation();

                  return 270.0f;
            }

            /// <summary>
            /// Pitch in degrees, taken from the rotation by MbMathTools.Get360DegreesPitch; 0 when
            /// the log object is gone.
            /// </summary>
            protected float getAxisOrientation()
            {
                GameObject lGO = mBillon.getGameObject();

                if (lGO != null)
                    return MbMathTools.Get360DegreesPitch(lGO.transform.rotation);

                return 0.0f;
            }
#endregion

#region DataPart
            /// <summary>
            /// Parent at construction; used when the log leaves the cart, reaches the evacuation
            /// conveyor, or is unlocked outside the cart zone.
            /// </summary>
            protected Transform mParent;
            protected WFBillon mBillon;
            protected WFCutZone mCutZone;
            /// <summary>
            /// Last of CZ_BEFORE_BLADE or CZ_AFTER_BLADE seen; it sets the cut direction and the
            /// MONO_CUT rule.
            /// </summary>
            protected WFCutZone mLastZoneBeforeCut;
            /// <summary>
            /// Whether a background cut has been started, so update reacts only to changes of
            /// IsCutting.
            /// </summary>
            protected WFCutState mCutState;
            protected WFCutterInfo mCutterInfo;
            protected WFState mState;
            /// <summary>
            /// Taken from the tool's cart element; its first active borne supplies the caisson used
            /// for parenting.
            /// </summary>
            protected WFBorneElementSet mBorneElementSet;
            protected WFHeadrigG4BillonCollideState mCollideState;
            protected WFCutHistory mCutHistory;
            /// <summary>
            /// Execution time recorded by beginRotate.
            /// </summary>
            protected long mRotatingTime;
            protected WFDistCache mDistCache;
            protected WFHeadrigG4Tool m_Tool;
            protected WFBillonScrapComponent m_LastScrap;
#endregion
        /// <summary>
        /// Compared with IsCutting by update to detect when cutting starts and stops.
        /// </summary>
        protected enum WFCutState
        {
            CS_NOT_CUTTING = 0x00,
            CS_CUTTING     = 0x01
        }

        /// <summary>
        /// Position of the log relative to the blade along world x, as computed by GetCutZone.
        /// </summary>
        protected enum WFCutZone
        {
            CZ_BEFORE_BLADE         = 0x00,
            CZ_OVER_OR_FRONT_OF_BLADE = 0x01,
            CZ_AFTER_BLADE          = 0x02
        }
    }
}
