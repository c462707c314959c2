/*
 * Wraps one generated WFBillon log on a headrig and drives its collision tracking, cut detection,
 * cutting, rotation and locking to the cart. Create builds the log, and the constructor installs
 * the collider, Rigidbody and scrap components and registers the collision, trigger and
 * fixed-update delegates. Each physics step, FixedUpdateDelegate turns the collide state into
 * WFState flags and computes the cut zone from two detector planes. The owner calls
 * update(pRefDistance), a two-state machine that starts a threaded cut when IsCutting rises and
 * finishes it when IsCutting falls, falling back to a synchronous Cut if the worker has not ended.
 * Each successful cut records orientation and reference distance in the cut history, which the
 * orientation methods and lockBillon then read.
 */
using UnityEngine;
using Quarevo.Logger;
using Quarevo.Rendering;
using Factory.Application;
using System;
using System.Threading;

namespace Factory.Exercise.Headrig
{
	public class WFHeadrigBillon
	{
		/// <summary>
		/// Key passed to MbDelegateComponent.Set in installZoneComponents, so every reinstall after
		/// a cut addresses the delegate component under this same key.
		/// </summary>
		protected static readonly string C_COLLIDER_DETECT_COMPONENT_UID = "coldetect";


		/// <summary>
		/// Runs WFBillon.beginCut on a worker thread. The main thread calls start, polls isEnded,
		/// then calls stop, which hands the worker's result to WFBillon.endCut; abort is the
		/// alternative when the worker is not done. The mesh counts, start time and game object are
		/// captured before the thread launches, for logging and comparison in EndCut.
		/// </summary>
		protected class WFThreadedCut
		{
			/// <summary>
			/// Static counter shared by all instances; pre-increment makes the first id 1. Ids
			/// appear only in log messages.
			/// </summary>
			protected static int msCurrentId;

			protected int    mId;
			protected Thread mThread;
			/// <summary>
			/// Set by the worker at the end of run and by abort; the main thread reads it through
			/// isEnded.
			/// </summary>
			protected bool   mIsEnded;

			/// <summary>
			/// Stays null until run has finished beginCut; stop passes it to endCut.
			/// </summary>
			protected Factory.Application.WFBillon.WFThreadedCutResult mResult;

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

			public int getId()
			{
				return mId;
			}

			//===============
			// time analysis
			//

			protected DateTime mStartCutTime;

			public DateTime getStartCutTime()
			{
				return mStartCutTime;
			}

			protected DateTime mEndCutTime;

			public DateTime getEndCutTime()
			{
				return mEndCutTime;
			}

			protected int mOldVertexQuantity;

			public int getOldVertexQuantity()
			{
				return mOldVertexQuantity;
			}

			protected int mOldFaceQuantity;

			public int getOldFaceQuantity()
			{
				return mOldFaceQuantity;
			}

			/// <summary>
			/// Game object the log had before the cut; EndCut compares it with the current one to
			/// tell whether the cut replaced the object.
			/// </summary>
			protected GameObject mOldGameObject;

			public GameObject getOldGameObject()
			{
				return mOldGameObject;
			}

			public void start(
				Factory.Application.WFBillon pBillon,
				MbPlane                      pPlane
				)
			{
				// The face count below is the triangle index count divided by three, e.g. 36
				// indices gives 12 faces.
				Mesh lMesh = pBillon.getGameObject().GetComponent<MeshFilter>().mesh;

				mOldGameObject       = pBillon.getGameObject();
				mOldVertexQuantity   = lMesh.vertexCount;
				mOldFaceQuantity     = lMesh.triangles.Length / 3;
				mStartCutTime        = DateTime.UtcNow;

				MbLogger.LogInfo("Thread @" + mId + " Billon trying cut : "
					+ "from (v=" + mOldVertexQuantity + " ; t=" + mOldFaceQuantity + ")");

				// The plane is converted from world space into the log's local space here, on the
				// calling thread, because the worker receives only the converted plane and never
				// reads the transform.
				MbPlane lPlane = pPlane.transform(pBillon.getGameObject().transform.worldToLocalMatrix);

				try
				{
					// If creating or starting the thread throws, the error is only logged and
					// mIsEnded stays false, so update later treats the cut as failed and runs the
					// synchronous Cut.
					mThread = new Thread(() => { run(pBillon, lPlane); });
					mThread.Start();
				}
				catch(Exception pException)
				{
					MbLogger.LogError("Thread @" + mId + " Creation exception : " + pException);
				}
			}

			/// <summary>
			/// mIsEnded is assigned last, so the flag is raised only after mResult and mEndCutTime
			/// have been written.
			/// </summary>
			protected void run(Factory.Application.WFBillon pBillon, MbPlane pPlane)
			{
				mResult = pBillon.beginCut(pPlane);

				mEndCutTime = DateTime.UtcNow;

				mIsEnded = true;
			}

			/// <summary>
			/// EndCut calls this only once isEnded is true, so mResult holds the worker's result
			/// when it reaches endCut.
			/// </summary>
			public GameObject stop(Factory.Application.WFBillon pBillon)
			{
				return pBillon.endCut(mResult);
			}

			/// <summary>
			/// Aborts only a thread that exists and has not ended; the error line is logged in
			/// every case, including when nothing was aborted.
			/// </summary>
			public void abort()
			{
				if( mThread != null && !isEnded() )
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

		/// <summary>
		/// Computed by GetCutZone from the log's world bounds against the start and end detector
		/// planes of the cutter.
		/// </summary>
		protected enum WFCutZone
		{
			CZ_BEFORE_BLADE = 0,
			CZ_OVER_OR_FRONT_OF_BLADE = 1,
			CZ_AFTER_BLADE = 2
		}

		/// <summary>
		/// The two states of the machine in update: waiting for a cut to begin, or waiting for the
		/// current cut to finish.
		/// </summary>
		protected enum WFCutState
		{
			CS_NOT_CUTTING = 0,
			CS_CUTTING = 1
		}

		/// <summary>
		/// FixedUpdateDelegate rewrites the collision and IsCutting flags each physics step.
		/// IsLocked and IsRotating change only through the lock and rotate methods. The three Zone
		/// flags change only when a matching collision flag is true, so they keep the last zone
		/// while no zone collision is reported.
		/// </summary>
		public class WFState
		{
			public bool IsCutting;
			public bool IsLocked;
			public bool IsRotating;
			public bool TriggerBlade;
			public bool CollideProvisionConveyor;
			public bool CollideCart;
			public bool CollideCartRotateMeca;
			public bool CollideCartRotateClaws;
			public bool CollideCartCaissons;
			public bool CollideClaws;
			public bool CollideEvacuationConveyor;
			public bool CollideEvacuationConveyorG1;
			public bool CollideEvacuationConveyorG2;
			public bool ZoneProvisionConveyor;
			public bool ZoneCart;
			public bool ZoneEvacuationConveyor;

			public WFState()
			{
				IsCutting = false;
				IsLocked = false;
				IsRotating = false;
				TriggerBlade = false;
				CollideProvisionConveyor = false;
				CollideCart = false;
				CollideCartRotateMeca = false;
				CollideCartRotateClaws = false;
				CollideCartCaissons = false;
				CollideClaws = false;
				CollideEvacuationConveyor = false;
				CollideEvacuationConveyorG1 = false;
				CollideEvacuationConveyorG2 = false;
				ZoneProvisionConveyor = false;
				ZoneCart = false;
				ZoneEvacuationConveyor = false;
			}
		}


		/// <summary>
		/// Cutter setup used by the cut code: mCutPlane is a world-space plane used for cutting and
		/// for the position error, the two detector planes give the cut zone, and the scrap fields
		/// configure the pieces cut off.
		/// </summary>
		public class WFCutterInfo
		{
			public WFCutterType     mCutterType;
			public float            mHalfSawThickness;
			public MbPlane          mCutPlane;
			public MbPlane          mCutStartDetectorPlane;
			public MbPlane          mCutEndDetectorPlane;
			public GameObject       mRootScraps;
			public Vector3          mScrapInitialVelocity;
			public float            mEvacuationConveyorSpeed;
			public float            mScrapLifeTimeS;
			public UnityEngine.Bounds  mScrapBoundsStation;
			public string[]         mScrapColliderNames;
		}



		/// <summary>
		/// Order matters. The constructor runs InstallComponents, which adds a Rigidbody if
		/// missing, so the velocity can only be set after it. The velocity points along -z, e.g.
		/// pInitialVelocity 2 gives (0,0,-2). The constraints component is added last.
		/// </summary>
		public static WFHeadrigBillon Create(
			WFBillonParameters.WFWoodType    pWoodType,
			WFBillonParameters.WFDeformation pDeformation,
			WFBillonParameters.WFDiameter    pDiameter,
			WFCutterInfo                     pCutterInfo,
			float                            pInitialVelocity,
			UnityEngine.GameObject           pParent,
			UnityEngine.GameObject           pCart,
			string[]                         pCollidesNames,
			float                            pProvisionConveyorSpeed
			)
		{
			WFBillon lRealBillon = WFBillonManager.Generate( WFBillonLibrary.Random( 
				WFComConstants.DomainHEADRIG ,
				pWoodType,
				pDeformation,
				pDiameter ), false, false );

			
			MbGameObjectTools.AttachLocally( pParent, lRealBillon.getGameObject(), MbAttachOptions.AO_NONE );

			WFHeadrigBillon lBillon = new WFHeadrigBillon( lRealBillon, pCutterInfo,
				pCart, pCollidesNames, pProvisionConveyorSpeed );

			lRealBillon.getGameObject().GetComponent<Rigidbody>().velocity = new Vector3( 0, 0, -pInitialVelocity );

			lBillon.updateRigidBodyContraints();

			return lBillon;
		}

		protected WFBillon mBillon;
		protected GameObject mCart;
		/// <summary>
		/// Parent transform at construction, after Create has attached the object under pParent;
		/// unlockBillon restores it.
		/// </summary>
		protected UnityEngine.Transform mParent;
		protected WFHeadrigBillonCollideState mCollideState;
		protected WFState mState;
		protected WFCutZone mCutZone;
		/// <summary>
		/// Last zone other than over/front of the blade, kept by FixedUpdateDelegate. It tells
		/// which side the log came from when the cut started: before the blade means a forward cut,
		/// after the blade means a backward cut.
		/// </summary>
		protected WFCutZone mLastZoneBeforeCut;
		protected WFCutState mCutState;
		protected WFCutterInfo mCutterInfo;
		// Provision conveyor movement
		protected bool mProvisionConveyorMove;
		/// <summary>
		/// Velocity along -z, applied per fixed step by moving the transform while the log touches
		/// the provision conveyor and the move is enabled.
		/// </summary>
		protected Vector3 mProvisionConveyorSpeed;
		// Cut history
		protected WFCutHistory mCutHistory;
		// Rotate
		protected long mRotatingTime;
		// TEST du plan blade
		protected float mTESTPitch = float.MinValue;
		/// <summary>
		/// Local-space position of the vertex found with the largest world z.
		/// </summary>
		protected Vector3 mTESTVertexPos;

		/// <summary>
		/// Null whenever no threaded cut is in flight.
		/// </summary>
		protected WFThreadedCut mCurrentCut;



		/// <summary>
		/// The provision conveyor speed is negated onto z, e.g. 0.5 gives (0,0,-0.5). mState must
		/// exist before installZoneComponents runs, because that method reads isLocked.
		/// </summary>
		protected WFHeadrigBillon(WFBillon pBillon, WFCutterInfo pCutterInfo,
			GameObject pCart, string[] pCollidesNames, float pProvisionConveyorSpeed)
		{
			mParent = pBillon.getGameObject().transform.parent;
			mBillon = pBillon;
			mCutZone = WFCutZone.CZ_BEFORE_BLADE;
			mLastZoneBeforeCut = WFCutZone.CZ_BEFORE_BLADE;
			mCutState = WFCutState.CS_NOT_CUTTING;
			mCutterInfo = pCutterInfo;
			mCollideState = new WFHeadrigBillonCollideState( pCollidesNames );
			mState = new WFState();
			mCart = pCart;
			mProvisionConveyorMove = false;
			mProvisionConveyorSpeed = new Vector3( 0, 0, -pProvisionConveyorSpeed );
			// cut history
			mCutHistory = new WFCutHistory();
			
			InstallComponents( pBillon.getGameObject(), pCutterInfo );
			installZoneComponents();
		}

		/// <summary>
		/// Runs at construction and after every cut, because a cut can leave a new mesh or a new
		/// game object. An existing MeshCollider does not follow mesh changes, so it is given the
		/// current shared mesh. The Rigidbody and scrap component are added only when missing, so
		/// values set on them earlier are kept.
		/// </summary>
		protected static void InstallComponents(GameObject pGO, WFCutterInfo pCutterInfo)
		{
			MbGameObjectTools.SetLayer( WFConstants.C_LAYER_LASER, pGO );

			// MeshCollider
			MeshCollider lMeshCollider = pGO.GetComponent<MeshCollider>();
			if(lMeshCollider == null)
			{
				lMeshCollider = pGO.AddComponent<MeshCollider>();
				// Unity requires a convex MeshCollider on a non-kinematic Rigidbody.
				lMeshCollider.convex = true;
			}
			else
			{
				// On répercute le changement de géométrie dans le mesh collider qui n'est pas 
				// changé automatiquement.
				lMeshCollider.sharedMesh = pGO.GetComponent<MeshFilter>().sharedMesh;
			}

			// Rigidbody
			if(pGO.GetComponent<Rigidbody>() == null)
			{
				Rigidbody lRigidBody = pGO.AddComponent<Rigidbody>();

				// With zero angular drag, a rolling log is not slowed in rotation by the
				// Rigidbody.
				lRigidBody.angularDrag = 0;

				// masse très grande pour éviter les mouvements
				// sur les billons carrés quand on les fait rouler sur leurs bords.
				lRigidBody.mass = 10000;
			}

			// Billon scrap
			if(pGO.GetComponent<WFBillonScrapComponent>() == null)
			{
				WFBillonScrapComponent lScrap = pGO.AddComponent<WFBillonScrapComponent>();

				lScrap.initialize(pCutterInfo.mScrapColliderNames, pCutterInfo.mEvacuationConveyorSpeed,
					pCutterInfo.mScrapBoundsStation, pCutterInfo.mScrapLifeTimeS, WFBillonScrapComponent.WFLifeOptions.LOPT_BOUNDS
					| WFBillonScrapComponent.WFLifeOptions.LOPT_TIME_AT_START_MOVING, false );
			}

			pGO.GetComponent<Renderer>().lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.BlendProbes;
		}

		public void destroy()
		{
			mBillon.destroy();
		}

		/// <summary>
		/// Becomes false as soon as the log is in the evacuation conveyor zone, even while the
		/// underlying WFBillon is still valid.
		/// </summary>
		public bool isValid()
		{
			return mBillon.isValid() && !isOnEvacuationConveyor();
		}

		/// <summary>
		/// True when the game object is gone, which Unity reports as null, or its mesh has no
		/// vertices left.
		/// </summary>
		public bool isObsolete()
		{
			// Le billon n'existe plus ou n'a plus de maillage
			if( mBillon.getGameObject() == null
			||  mBillon.getGameObject().GetComponent<MeshFilter>().mesh.vertices.Length == 0 )
			{
				return true;
			}

			return false;
		}

		public GameObject getGameObject()
		{
			return mBillon.getGameObject();
		}

		public WFState getState()
		{
			return mState;
		}

		public int getCutQuantity()
		{
			return mCutHistory.getQuantity();
		}

		/// <summary>
		/// Only a strictly positive reference counts; 0 comes from an empty history or from
		/// resetCutReference.
		/// </summary>
		public bool hasCutReference()
		{
			if( getCutReference() > 0 )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Clears the distance of the last history entry only; does nothing with an empty history.
		/// </summary>
		public void resetCutReference()
		{
			WFCutInfo lInfo = mCutHistory.getLast();

			if( lInfo != null )
			{
				lInfo.RefDistance = 0;
			}
		}

		public float getCutReference()
		{
			float lReference = 0;
			WFCutInfo lInfo = mCutHistory.getLast();

			if( lInfo != null )
			{
				lReference = lInfo.RefDistance;
			}
			
			return lReference;
		}

		public bool isCutting()
		{
			return mState.IsCutting;
		}

		/// <summary>
		/// Both direction tests rely on mLastZoneBeforeCut, which FixedUpdateDelegate freezes while
		/// the log is over or in front of the blade.
		/// </summary>
		public bool isCuttingForward()
		{
			return isCutting() && mLastZoneBeforeCut == WFCutZone.CZ_BEFORE_BLADE;
		}

		public bool isCuttingBackward()
		{
			return isCutting() && mLastZoneBeforeCut == WFCutZone.CZ_AFTER_BLADE;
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
		/// Converts the expected size from millimetres to Unity units. It finds the vertex farthest
		/// along world z and caches it in local space, keyed by the current pitch. It then builds a
		/// plane with normal (0,0,-1) through the cut plane point, shifted along z by half the saw
		/// thickness plus the cut size. Example: cut point z 1.0, half thickness 0.002 and size
		/// 0.05 put the plane at z 1.052. The result is the plane distance of the cached vertex's
		/// current world z.
		/// </summary>
		public float getCutPositionError(float pExpectedCutSize, float pRefDistance)
		{
			float lCutSizeInUnity = pExpectedCutSize * WFConstants.C_MM_TO_UNITY;

			// l'orientation du billon ne peut changer fondamentalement pendant la coupe
			// elle est constante.
			float lCurrentOrientation = getAxisOrientation();

			// Si on change d'orientation=pitch on met à jour les coordonnées du sommet le plus loin
			if( lCurrentOrientation != mTESTPitch )
			{
				// Recherche du plus grand sommet (apex)
				MeshFilter lMeshFilter = getGameObject().GetComponent<MeshFilter>();
				// The starting z of -1000000 lets any real vertex replace it on the first
				// comparison.
				Vector3 lMostFarAppex = new Vector3( 0, 0, -1000000.0f );
				Vector3 lApexPositionParentRef;
				int li = -1;

				for( int i = 0 ; i < lMeshFilter.mesh.vertexCount; i+=2 ) // juste la moitié, on trouvera toujours un vertex symétrique 
				{
					// on met dans le bon repère pour pouvoir faire le calcul.
					lApexPositionParentRef = getGameObject().transform.TransformPoint( lMeshFilter.mesh.vertices[ i ] );

					if( lApexPositionParentRef.z > lMostFarAppex.z )
					{
						lMostFarAppex = lApexPositionParentRef;
						li = i;
					}
				}

				// Stored in local space, so the same vertex follows the log as it moves; it is
				// transformed back to world space on every call.
				mTESTVertexPos = lMeshFilter.mesh.vertices[ li ];

				mTESTPitch = lCurrentOrientation;
			}

			Vector3 lTESTCutPlaneOrigin = mCutterInfo.mCutPlane.getPoint();
			lTESTCutPlaneOrigin.z += mCutterInfo.mHalfSawThickness;
			MbPlane lPlane = new MbPlane( new Vector3(0,0,-1),
				lTESTCutPlaneOrigin + new Vector3( 0, 0, lCutSizeInUnity ) );

			float lPositiveSemidistance = lPlane.getPointDistance( new Vector3( 0, 0, 
				getGameObject().transform.TransformPoint(mTESTVertexPos).z ) );

			// partie de la découpe sauf l'épaisseur de la blade
			return lPositiveSemidistance;
		}

		/// <summary>
		/// Starts a threaded cut with the cutter's world cut plane and returns at once; the cut is
		/// finished later through EndCut.
		/// </summary>
		protected static WFThreadedCut BeginCut(
			Factory.Application.WFBillon pBillon,
			WFCutterInfo                 pCutter
			)
		{
			WFThreadedCut lCut = new WFThreadedCut();

			lCut.start( pBillon, pCutter.mCutPlane );

			return lCut;
		}

		/// <summary>
		/// Runs on the main thread after the worker has ended. It applies the result through stop,
		/// reinstalls the components on what is left, and sets up the scrap piece. Returns true
		/// when a scrap was produced or the log's game object changed. Otherwise it returns false
		/// and update records no cut.
		/// </summary>
		protected static bool EndCut(
			ref WFThreadedCut            pThreadedCut,
			Factory.Application.WFBillon pBillon,
			WFCutterInfo                 pCutter,
			int                          pCutQuantity
			)
		{
			GameObject lScrap = pThreadedCut.stop( pBillon );
			GameObject lOldGO  = pThreadedCut.getOldGameObject();
			DateTime   lStart  = pThreadedCut.getStartCutTime();
			DateTime   lEnd    = pThreadedCut.getEndCutTime();
			int        lOldV   = pThreadedCut.getOldVertexQuantity();
			int        lOldT   = pThreadedCut.getOldFaceQuantity();
			int        lId     = pThreadedCut.getId();
			// Clearing through ref also clears the caller's mCurrentCut, so update holds no
			// finished cut afterwards.
			pThreadedCut = null;

			// On remet(=rattache)  les components à ce qui reste
			InstallComponents( pBillon.getGameObject(), pCutter );

			Mesh lMesh = pBillon.getGameObject().GetComponent<MeshFilter>().mesh;
			int  lV = lMesh.vertexCount;
			int  lT = lMesh.triangles.Length / 3;

			if( lScrap != null )
			{
				MbGameObjectTools.Attach( pCutter.mRootScraps, lScrap, MbAttachOptions.AO_NONE );
				lScrap.AddComponent<WFBillonScrapComponent>();
				lScrap.GetComponent<WFBillonScrapComponent>().initialize( pCutter.mScrapColliderNames
					, pCutter.mEvacuationConveyorSpeed, pCutter.mScrapBoundsStation, pCutter.mScrapLifeTimeS );
				lScrap.GetComponent<Rigidbody>().velocity = pCutter.mScrapInitialVelocity;
				lScrap.GetComponent<Renderer>().lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.BlendProbes;
				MbGameObjectTools.SetLayer( WFConstants.C_LAYER_SCRAPS, lScrap );

				Mesh lScrapMesh = lScrap.GetComponent<MeshFilter>().mesh;
				int  lVS = lScrapMesh.vertexCount;
				int  lTS = lScrapMesh.triangles.Length / 3;

				// The first duration measures main-thread work since the worker ended; the second
				// measures the total time since start.
				MbLogger.LogInfo( "Thread @" + lId + " Billon threaded cut[" + (pCutQuantity + 1) + "] in "
					+ (DateTime.UtcNow - lEnd).TotalMilliseconds + " ms and "
					+ (DateTime.UtcNow - lStart).TotalMilliseconds + " ms : "
					+ "from (v=" + lOldV + " ; t=" + lOldT + ")"
					+ " to (v=" + lV + " ; t=" + lT + ")"
				 	+ " giving scrap (v=" + lVS + " ; t=" + lTS + ")" );

				return true;
			}
			else if( lOldGO != pBillon.getGameObject() )
			{
				MbLogger.LogInfo( "Thread @" + lId + " Billon threaded cut[" + (pCutQuantity + 1) + "] in "
					+ (DateTime.UtcNow - lEnd).TotalMilliseconds + " ms and "
					+ (DateTime.UtcNow - lStart).TotalMilliseconds + " ms : "
					+ "from (v=" + lOldV + " ; t=" + lOldT + ")"
					+ " to (v=" + lV + " ; t=" + lT + ")"
					+ " giving no scrap" );

				return true;
			}

			return false;
		}

		/// <param name="pRefDistance">distance entre le montant et le billon.</param>
		public bool update(float pRefDistance)
		{
			bool lDoesCut = false;

			switch( mCutState )
			{
				/////////////////
				case WFCutState.CS_NOT_CUTTING:
				{
					if( mState.IsCutting )
					{
						// Permet d'éviter que l'on déclenche la découpe toute de suite après 
						// une découpe arrière quand les vitesses sont trop élevées pour la détection / physique
						bool lTriggerCut = true;

						// For a MONO_CUT cutter, a cut starts only when the log came from before
						// the blade, so passing back over the blade after a forward cut does not
						// cut again. Other cutter types cut in both directions.
						if( mCutterInfo.mCutterType == WFCutterType.MONO_CUT
						&&  mLastZoneBeforeCut != WFCutZone.CZ_BEFORE_BLADE )
						{
							lTriggerCut = false;
						}

						if( lTriggerCut )
						{
							// A leftover thread is aborted before a new cut starts, so at most one
							// worker is tracked.
							if( mCurrentCut != null )
							{
								MbLogger.LogError("Should never happen : aborting thread...");

								mCurrentCut.abort();
								mCurrentCut = null;
							}

							mCurrentCut = BeginCut( mBillon, mCutterInfo );

							mCutState = WFCutState.CS_CUTTING;
						}
					}
				}
				break;

				/////////////////
				case WFCutState.CS_CUTTING:
				{
					if( !mState.IsCutting )
					{
						// If the worker has finished, its result is applied. Otherwise it is
						// aborted and the synchronous Cut runs on the main thread, so a cut is
						// always attempted when the cutting phase ends.
						if( mCurrentCut != null
						&&  mCurrentCut.isEnded() )
						{
							lDoesCut = EndCut( ref mCurrentCut, mBillon, mCutterInfo, mCutHistory.getQuantity() );

							// update des zones de collision : kill et remplacement
							installZoneComponents();
						}
						else
						{
							int lId = -1;

							if( mCurrentCut != null )
							{
								lId = mCurrentCut.getId();
							}

							MbLogger.LogError("Threaded @" + lId + " cut failed!");

							if( mCurrentCut != null )
							{
								mCurrentCut.abort();
							}
							mCurrentCut = null;

							// OLD CUT IS SAFER
							lDoesCut = Cut( mBillon, mCutterInfo, mCutHistory.getQuantity() );

							// update des zones de collision : kill et remplacement
							installZoneComponents();
						}

						// Returns to waiting whatever the cut outcome, so the next rise of
						// IsCutting can start another cut.
						mCutState = WFCutState.CS_NOT_CUTTING;
					}
				}
				break;
			}

			if( lDoesCut )
			{
				// cut record
				mCutHistory.add( getAxisOrientation(), pRefDistance );

				// TEST du plan blade
				mTESTPitch = float.MinValue;
			}

			return lDoesCut;
		}

		/// <summary>
		/// Returns before-blade when both extreme corners of the world bounds are in front of the
		/// start detector, after-blade when both are in front of the end detector, and over/front
		/// otherwise. The start test comes first and wins if both tests match. Only the min and max
		/// corners are tested.
		/// </summary>
		protected static WFCutZone GetCutZone(
			Factory.Application.WFBillon pBillon,
			WFCutterInfo pCutter
			)
		{
			Bounds lWorldBounds = pBillon.getWorldBounds();

			if( pCutter.mCutStartDetectorPlane.getPointSide( lWorldBounds.min ) == MbPlane.MbSide.PS_FRONT
			&&  pCutter.mCutStartDetectorPlane.getPointSide( lWorldBounds.max ) == MbPlane.MbSide.PS_FRONT )
			{
				return WFCutZone.CZ_BEFORE_BLADE;
			}

			if( pCutter.mCutEndDetectorPlane.getPointSide( lWorldBounds.min ) == MbPlane.MbSide.PS_FRONT
			&&  pCutter.mCutEndDetectorPlane.getPointSide( lWorldBounds.max ) == MbPlane.MbSide.PS_FRONT )
			{
				return WFCutZone.CZ_AFTER_BLADE;
			}

			return WFCutZone.CZ_OVER_OR_FRONT_OF_BLADE;
		}


		/// <summary>
		/// Synchronous counterpart of the threaded cut: cuts on the calling thread with the
		/// cutter's world plane, then applies the same component, scrap and logging steps as EndCut
		/// with the same return rule.
		/// </summary>
		protected static bool Cut(
			Factory.Application.WFBillon pBillon,
			WFCutterInfo                 pCutter,
			int                          pCutQuantity
			)
		{
			GameObject lOldObject = pBillon.getGameObject();
			Mesh       lOldMesh = lOldObject.GetComponent<MeshFilter>().mesh;
			int        lVOld = lOldMesh.vertexCount;
			int        lTOld = lOldMesh.triangles.Length / 3;

			DateTime lTime = DateTime.UtcNow;
			MbLogger.LogInfo( "Billon trying cut : from"
				+ " (v=" + lVOld + " ; t=" + lTOld + ")" );

			Factory.Application.WFCuttableObject lCut1;
			Factory.Application.WFCuttableObject lCut2;

			GameObject lScrap = pBillon.cut( pCutter.mCutPlane, out lCut1, out lCut2 );

			// On remet(=rattache)  les components à ce qui reste
			InstallComponents( pBillon.getGameObject(), pCutter );

			Mesh lMesh = pBillon.getGameObject().GetComponent<MeshFilter>().mesh;
			int lV = lMesh.vertexCount;
			int lT = lMesh.triangles.Length / 3;

			if( lScrap != null )
			{
				MbGameObjectTools.Attach( pCutter.mRootScraps, lScrap, MbAttachOptions.AO_NONE );
				lScrap.AddComponent<WFBillonScrapComponent>();
				lScrap.GetComponent<WFBillonScrapComponent>().initialize( pCutter.mScrapColliderNames
					, pCutter.mEvacuationConveyorSpeed, pCutter.mScrapBoundsStation, pCutter.mScrapLifeTimeS );
				lScrap.GetComponent<Rigidbody>().velocity = pCutter.mScrapInitialVelocity;
				lScrap.GetComponent<Renderer>().lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.BlendProbes;
				MbGameObjectTools.SetLayer( WFConstants.C_LAYER_SCRAPS, lScrap );

				Mesh lScrapMesh = lScrap.GetComponent<MeshFilter>().mesh;
				int lVS = lScrapMesh.vertexCount;
				int lTS = lScrapMesh.triangles.Length / 3;

				MbLogger.LogInfo( "Billon cut[" + (pCutQuantity + 1) + "] in "
					+ (DateTime.UtcNow - lTime).TotalMilliseconds + " ms : "
					+ "from (v=" + lVOld + " ; t=" + lTOld + ")"
					+ " to (v=" + lV + " ; t=" + lT + ")"
				 	+ " giving scrap (v=" + lVS + " ; t=" + lTS + ")" );

				return true;
			}
			else if( lOldObject != pBillon.getGameObject() )
			{
				MbLogger.LogInfo( "Billon cut[" + (pCutQuantity + 1) + "] in "
					+ (DateTime.UtcNow - lTime).TotalMilliseconds + " ms : "
					+ "from (v=" + lVOld + " ; t=" + lTOld + ")"
					+ " to (v=" + lV + " ; t=" + lT + ")"
					+ " giving no scrap" );

				return true;
			}

			return false;
		}


		/// <summary>
		/// A cut may replace the game object, so when locked the log is unlocked and relocked,
		/// which re-parents the current object to the cart and reapplies constraints. lockBillon
		/// also applies its orientation correction when cuts exist. The three delegates are then
		/// registered on the component found or set under C_COLLIDER_DETECT_COMPONENT_UID.
		/// </summary>
		protected void installZoneComponents()
		{
			if( isLocked() )
			{
				unlockBillon();
				lockBillon();
			}

			MbDelegateComponent lMdc
				= MbDelegateComponent.Set( mBillon.getGameObject(), C_COLLIDER_DETECT_COMPONENT_UID );

			// collision billon
			lMdc.setOnCollisionDelegate( OnColliderDelegate );

			// zone de coupe blade
			lMdc.setOnTriggerDelegate( LameOnTriggerDelegate );

			// mise à jour des contrôles
			lMdc.setFixedUpdateDelegate( FixedUpdateDelegate );
		}


		/// <summary>
		/// Offers the collision to each entry in turn and stops at the first updateState that
		/// returns true, so the order of the chain decides which entry takes a name. C_CART_CLAW_2
		/// is tried only when every earlier entry returned false.
		/// </summary>
		protected void OnColliderDelegate(
			MbDelegateComponent          pThis,
			UnityEngine.Collision        pCollision,
			MbDelegateComponent.MbCollideContext pContext
			)
		{
			if( !mCollideState.updateState( pCollision.gameObject.name,
				WFHeadrigBillonCollideState.WFEntry.C_PROVISION_CONVEYOR, pContext )
				&& !mCollideState.updateState( pCollision.gameObject.name,
					WFHeadrigBillonCollideState.WFEntry.C_CART, pContext)
				&& !mCollideState.updateState( pCollision.gameObject.name,
					WFHeadrigBillonCollideState.WFEntry.C_CART_ROTATE_MECA, pContext)
				&& !mCollideState.updateState( pCollision.gameObject.name,
					WFHeadrigBillonCollideState.WFEntry.C_CART_ROTATE_CLAW_1, pContext)
				&& !mCollideState.updateState( pCollision.gameObject.name,
					WFHeadrigBillonCollideState.WFEntry.C_CART_ROTATE_CLAW_2, pContext)
				&& !mCollideState.updateState( pCollision.gameObject.name,
					WFHeadrigBillonCollideState.WFEntry.C_CART_CAISSON_1, pContext)
				&& !mCollideState.updateState( pCollision.gameObject.name,
					WFHeadrigBillonCollideState.WFEntry.C_CART_CAISSON_2, pContext)
				&& !mCollideState.updateState( pCollision.gameObject.name,
					WFHeadrigBillonCollideState.WFEntry.C_EVACUATION_CONVEYOR, pContext)
				&& !mCollideState.updateState( pCollision.gameObject.name,
					WFHeadrigBillonCollideState.WFEntry.C_CART_CLAW_1, pContext) )
			{
				mCollideState.updateState( pCollision.gameObject.name,
					WFHeadrigBillonCollideState.WFEntry.C_CART_CLAW_2, pContext);
			}
		}

		/// <summary>
		/// Runs every physics step and turns the collide state into WFState flags. The
		/// rotate-mechanism entry is read with checkStateIn, while the others use popStateIn.
		/// </summary>
		protected void FixedUpdateDelegate(MbDelegateComponent pThis)
		{
			// collision lame
			mState.TriggerBlade =
				mCollideState.popStateIn( WFHeadrigBillonCollideState.WFEntry.C_LAME );

			// zone de coupe
			mCutZone = GetCutZone( mBillon, mCutterInfo );

			// Coupe
			if( mCutZone == WFCutZone.CZ_OVER_OR_FRONT_OF_BLADE && mState.TriggerBlade )
			{
				mState.IsCutting = true;
			}
			else
			{
				mState.IsCutting = false;
			}

			// Not updated while over the blade, so during a cut it keeps the side the log came
			// from.
			if( mCutZone != WFCutZone.CZ_OVER_OR_FRONT_OF_BLADE )
			{
				mLastZoneBeforeCut = mCutZone;
			}

			// Collision zone Provision Conveyor
			mState.CollideProvisionConveyor =
				mCollideState.popStateIn( WFHeadrigBillonCollideState.WFEntry.C_PROVISION_CONVEYOR );

			// Collisions chariot meca-rotation
			mState.CollideCartRotateMeca =
				mCollideState.checkStateIn( WFHeadrigBillonCollideState.WFEntry.C_CART_ROTATE_MECA );

			// Collision meca-rotation claws
			mState.CollideCartRotateClaws =
				mCollideState.popStateIn( WFHeadrigBillonCollideState.WFEntry.C_CART_ROTATE_CLAW_1,
				 WFHeadrigBillonCollideState.WFEntry.C_CART_ROTATE_CLAW_2 );

			// Collision meca-rotation caissons
			mState.CollideCartCaissons =
				mCollideState.popStateIn( WFHeadrigBillonCollideState.WFEntry.C_CART_CAISSON_1,
				 WFHeadrigBillonCollideState.WFEntry.C_CART_CAISSON_2 );

			// Collision zone chariot
			mState.CollideCart =
				mCollideState.popStateIn( WFHeadrigBillonCollideState.WFEntry.C_CART )
				|| mState.CollideCartRotateMeca || mState.CollideCartRotateClaws
				|| mState.CollideCartCaissons;
			
			// Collision zone Evacuation Conveyor
			mState.CollideEvacuationConveyorG1 =
				mCollideState.popStateIn( WFHeadrigBillonCollideState.WFEntry.C_EVACUATION_CONVEYOR_G1 );

			// Collision zone Evacuation Conveyor
			mState.CollideEvacuationConveyorG2 =
				mCollideState.popStateIn( WFHeadrigBillonCollideState.WFEntry.C_EVACUATION_CONVEYOR_G2 );

			mState.CollideEvacuationConveyor =
				mCollideState.popStateIn( WFHeadrigBillonCollideState.WFEntry.C_EVACUATION_CONVEYOR ) ||
				mState.CollideEvacuationConveyorG1 || mState.CollideEvacuationConveyorG2;

			// The zone follows a fixed priority: provision conveyor, then cart, then evacuation
			// conveyor. With no such collision this step, the previous zone is kept.
			if( mState.CollideProvisionConveyor )
			{
				mState.ZoneProvisionConveyor = true;
				mState.ZoneCart = false;
				mState.ZoneEvacuationConveyor = false;
			}
			else if( mState.CollideCart )
			{
				mState.ZoneProvisionConveyor = false;
				mState.ZoneCart = true;
				mState.ZoneEvacuationConveyor = false;
			}
			else if( mState.CollideEvacuationConveyor )
			{
				mState.ZoneProvisionConveyor = false;
				mState.ZoneCart = false;
				mState.ZoneEvacuationConveyor = true;
			}

			// Collision des tenailles
			mState.CollideClaws = mCollideState.popStateIn(
				WFHeadrigBillonCollideState.WFEntry.C_CART_CLAW_1, WFHeadrigBillonCollideState.WFEntry.C_CART_CLAW_2 );

			// Moves the transform directly instead of setting a velocity; in FixedUpdate,
			// Time.deltaTime is the fixed step. Example: speed 0.5 and a step of 0.02 move the log
			// 0.01 units along -z per step.
			if( mState.CollideProvisionConveyor && mProvisionConveyorMove )
			{
				mBillon.getGameObject().transform.position +=  mProvisionConveyorSpeed * Time.deltaTime ;
			}
		}

		/// <summary>
		/// Every trigger contact is passed to the collide state under the C_LAME entry, which
		/// FixedUpdateDelegate reads as the blade trigger.
		/// </summary>
		protected void LameOnTriggerDelegate(
			MbDelegateComponent          pThis,
			Collider                     pCollider,
			MbDelegateComponent.MbCollideContext pContext
			)
		{
			mCollideState.updateState( pCollider.gameObject.name,
				WFHeadrigBillonCollideState.WFEntry.C_LAME, pContext );
		}

		// zone --------------------------------------------------------------
		public bool isOnProvisionConveyor()
		{
			return mState.ZoneProvisionConveyor;
		}

		/// <summary>
		/// A locked log counts as on the cart even without a cart collision this step.
		/// </summary>
		public bool isOnCart()
		{
			return mState.ZoneCart || mState.IsLocked;
		}

		public bool isOnEvacuationConveyor()
		{
			return mState.ZoneEvacuationConveyor;
		}

		public bool isLocked()
		{
			return mState.IsLocked;
		}

		public bool areClawsCollided()
		{
			return mState.CollideClaws;
		}


		// rotation ----------------------------------------------------------
		public void beginRotate()
		{
			if( !isRotating() )
			{
				mState.IsRotating = true;

				Quaternion lOrientation = mBillon.getGameObject().transform.rotation;
				lOrientation.y = 0;
				lOrientation.z = 0;
				mBillon.getGameObject().transform.rotation = lOrientation;

				updateRigidBodyContraints();

				// Start time for getRotatingTime; getRotatingTime returns 0 when not rotating.
				mRotatingTime = MbUtilities.GetExecutionTime();
			}
		}

		public bool isRotating()
		{
			return mState.IsRotating;
		}

		public long getRotatingTime()
		{
			if( isRotating() )
			{
				return MbUtilities.GetExecutionTimeSince( mRotatingTime );
			}
			return 0;
		}

		/// <summary>
		/// Rotates by pAngle degrees about the local x axis, but only while the rotate mechanism is
		/// touched, which also holds for the correction applied from lockBillon.
		/// </summary>
		public void doRotate(float pAngle)
		{
			if( mState.CollideCartRotateMeca )
			{
				mBillon.getGameObject().transform.Rotate( new Vector3( pAngle,0,0 ) );
			}
		}

		public void endRotate()
		{
			mState.IsRotating = false;
			updateRigidBodyContraints();
		}

		// Conveyor
		public void beginProvisionConveyorMove()
		{
			mProvisionConveyorMove = true;
		}

		public void endProvisionConveyorMove()
		{
			mProvisionConveyorMove = false;
		}

		/// <summary>
		/// After at least one cut, it checks whether the log is within twice the global rotation
		/// tolerance of the last cut orientation plus or minus 180 degrees, and failing that plus
		/// or minus 90. The signed error found is passed to doRotate. It then keeps only the x
		/// rotation, parents the log to the cart and applies the LOCKED constraints.
		/// </summary>
		public void lockBillon()
		{
			if( !mState.IsLocked)
			{
				// Remise en position à 180 ou 90 degrés de la dernière coupe
				// si l'erreur d'orientation est dans la tolérance.
				if( getCutQuantity() != 0 )
				{
					float lTolerance = WFConstants.C_GLOBAL_ROTATION_TOLERANCE * 2.0f;
					float lCorrection = 0;
					float lCorrectionError;

					// On essaie 180 d'abord, et sinon 90.
					if( getOrientationCorrectionFromLastCutOrientation( out lCorrectionError,
						180.0f, lTolerance ) )
					{
						lCorrection = lCorrectionError;
					}
					else if ( getOrientationCorrectionFromLastCutOrientation( out lCorrectionError,
						90.0f, lTolerance ) )
					{
						lCorrection = lCorrectionError;
					}

					// The correction also stays 0 when neither the 180 nor the 90 test passes, and
					// then no rotation is applied.
					if( lCorrection != 0 )
					{
						doRotate( lCorrection );
					}
				}

				Quaternion lOrientation = mBillon.getGameObject().transform.rotation;
				lOrientation.y = 0;
				lOrientation.z = 0;
				mBillon.getGameObject().transform.rotation = lOrientation;

				// Assigning Transform.parent keeps the world pose, so the log does not jump when
				// it is attached to the cart.
				mBillon.getGameObject().transform.parent = mCart.transform;

				mState.IsLocked = true;
				updateRigidBodyContraints();
			}
		}

		public void unlockBillon()
		{
			if( mState.IsLocked)
			{
				mBillon.getGameObject().transform.parent = mParent;

				mState.IsLocked = false;
				updateRigidBodyContraints();
			}
		}

		// Physics -----------------------------------------------------------
		protected void updateRigidBodyContraints()
		{
			WFHeadrigBillonConstraintsComponent lBillonConstraints =
				mBillon.getGameObject().GetComponent<WFHeadrigBillonConstraintsComponent>();

			if( lBillonConstraints == null )
			{
				lBillonConstraints = mBillon.getGameObject().AddComponent<WFHeadrigBillonConstraintsComponent>();

				lBillonConstraints.Rigidbody = mBillon.getGameObject().GetComponent<Rigidbody>();

				lBillonConstraints.Rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

				lBillonConstraints.Rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
			}

			if( mState.IsLocked )
			{
				lBillonConstraints.Constraints = WFHeadrigBillonConstraintsComponent.WFConstraints.LOCKED;
			}
			else if( mState.IsRotating )
			{
				lBillonConstraints.Constraints = WFHeadrigBillonConstraintsComponent.WFConstraints.ROTATION;
			}
			else
			{
				WFHeadrigBillonConstraintsComponent.WFConstraints lConstraint =
					WFHeadrigBillonConstraintsComponent.WFConstraints.DEFAULT;

				lBillonConstraints.Constraints = lConstraint;
			}
		}


		// coupe -------------------------------------------------------------
		/// <summary>
		/// Renvoie l'erreur d'orientation du billon par rapport à l'angle théoriquement voulu
		/// pour le découpage consigné.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Une valeur nulle indique que le billon est 
		/// parfaitement aligné avec la direction théorique du découpage consigné.
		///    </para>
		/// </remarks>
		/// <param name="pStep"></param>
		/// <returns>
		/// Erreur d'orientation actuelle du billon dans l'axe voulu, 0 si aligné.
		/// </returns>
		public float getOrientationError( WFHeadrigConsignStep pStep )
		{
			if( getCutQuantity() == 0 )
			{
				return Quarevo.Rendering.MbMathTools.Clamp360Degrees(
					getAxisOrientation() - getHumpbackAxisOrientation() );
			}
			else if( pStep.getRelativeAngle() != 0 )
			{
				// pOrientationError is not used.
				float lOrientationError;
				return getDeltaAngleFromLastCutOrientation( pStep.getRelativeAngle(), out lOrientationError );
			}
			return 0;
		}

		/// <summary>
		/// The "Correction" is the result of a -180,+180 ranged result, can be used
		/// then to fix orientation within +/-tolerance.
		/// </summary>
		private bool getOrientationCorrectionFromLastCutOrientation( out float pCorrection,
			float pRelativeAngle, float pRotationTolerance )
		{
			// Requires a non-empty cut history, which lockBillon ensures by checking
			// getCutQuantity first.
			float lOrientationError;
			this.getDeltaAngleFromLastCutOrientation( pRelativeAngle, out lOrientationError );
			pCorrection  = lOrientationError;

			// The signed error is tested in absolute value against zero with the given tolerance.
			if( MbMathTools.IsEqual( Math.Abs( lOrientationError ), 0, pRotationTolerance ) )
			{
				return true;
			}

			return false;
		}

		/// <summary> 
		/// Returns the 0..360 distance between the current orientation and the closest of
		/// (last cut orientation + relative angle) and (last cut orientation - relative angle).
		/// </summary>
		/// <param name="pRelativeAngle"></param>
		/// <param name="pClampedOrientationError">
		/// Same distance converted to the -180 to +180 range.
		/// </param>
		private float getDeltaAngleFromLastCutOrientation( float pRelativeAngle,
			out float pClampedOrientationError )
		{
			// Needs at least one history entry. Example: last 100 and relative 90 give targets 190
			// and 10; with current 15, the gaps are 200, i.e. -160 signed, and 5. Since 160 is
			// larger than 5, the result is 5 and the signed error is 5. On a tie the first target,
			// last plus angle, is chosen.
			float lCurrentOrientation = getAxisOrientation();

			// the last cut orientation
			float lLastOrientation = mCutHistory.getLast().Orientation;

			float lSubstractedOrientation = Quarevo.Rendering.MbMathTools.Clamp360Degrees( lLastOrientation + pRelativeAngle );
			float lAddedOrientation = Quarevo.Rendering.MbMathTools.Clamp360Degrees( lLastOrientation - pRelativeAngle );

			// delta angle between the current orientation and the expected ones
			float lDistanceFromSubstractedOrientation = Quarevo.Rendering.MbMathTools.Clamp360Degrees(
				lCurrentOrientation - lSubstractedOrientation );
			float lDistanceFromAddedOrientation = Quarevo.Rendering.MbMathTools.Clamp360Degrees(
				lCurrentOrientation - lAddedOrientation );

			// minimum angle direction
			float lClampedSubstractOrientationError = lDistanceFromSubstractedOrientation;
			if( lClampedSubstractOrientationError > 180 )
			{
				lClampedSubstractOrientationError -= 360; // -180<angle<180
			}

			float lClampedAddedOrientationError = lDistanceFromAddedOrientation;
			if( lClampedAddedOrientationError > 180 )
			{
				lClampedAddedOrientationError -= 360; // -180<angle<180
			}

			if( Mathf.Abs( lClampedSubstractOrientationError )
			> Mathf.Abs( lClampedAddedOrientationError ) )
			{
				pClampedOrientationError = lClampedAddedOrientationError;
				return lDistanceFromAddedOrientation;
			}
			// else
			{
				pClampedOrientationError = lClampedSubstractOrientationError;
				return lDistanceFromSubstractedOrientation;
			}
		}

		public bool isStandard()
		{
			if( mBillon.getDeformation() == WFBillonParameters.WFDeformation.STD )
			{
				return true;
			}

			return false;
		}

		public bool isHumpback()
		{
			if( mBillon.getDeformation() == WFBillonParameters.WFDeformation.HB )
			{
				return true;
			}

			return false;
		}

		public float getDiameterMM()
		{
			return mBillon.getDiameterMM();
		}

		public WFBillonParameters.WFAutopilotDosseCutSize getAutopilotDosseCutSize()
		{
			return mBillon.getAutopilotDosseCutSize();
		}

		/// <summary>
		/// A fixed 270 for humpback logs; otherwise the current orientation, which makes the no-cut
		/// orientation error zero.
		/// </summary>
		protected float getHumpbackAxisOrientation()
		{
			if( !isHumpback() )
				return getAxisOrientation();

			return 270;
		}

		/// <summary>
		/// Orientation (pitch) du billon en degrés, entre 0 et 360.
		/// </summary>
		/// <returns></returns>
		protected float getAxisOrientation()
		{
			GameObject lGameObject = mBillon.getGameObject();
			
			if( lGameObject != null )
			{
				return MbMathTools.Get360DegreesPitch( lGameObject.transform.rotation );
			}
				
			return 0;
		}
} // class WFHeadrigBillon
}
