/*
 * Builds and runs a headrig sawing exercise in Unity. The constructor sets up the scene roots,
 * animated machine parts, cut and detector planes, a laser light, collider name tables and one
 * autopilot controller per machine area. Each onUpdate runs those controllers while a billon is
 * current, advances cutting on that billon and consumes consign steps. When the current billon
 * ends and no piece is left in play, onUpdate calls generateBillon, which draws a new billon from
 * the remaining counts. Scrap destruction feeds per-billon cut results into a static list, which
 * each new tool instance replaces. The billon counts, the order and the autopilot switches must be
 * set through their setters before generation and before destroy.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quarevo;
using Quarevo.Animations;
using Quarevo.Configuration;
using Quarevo.Logger;
using Quarevo.Rendering;
using Quarevo.Vulcan.Object;
using UnityEngine;
using Factory.Application;
using Factory.Application.Guides.HUD;
using Factory.Exercise.HeadrigG4.BladeControllerAutopilot;
using Factory.Exercise.HeadrigG4.CartCaissonControllerAutopilot;
using Factory.Exercise.HeadrigG4.CartClawsControllerAutopilot;
using Factory.Exercise.HeadrigG4.CartMoveControllerAutopilot;
using Factory.Exercise.HeadrigG4.CartRotateControllerAutopilot;
using Factory.Exercise.HeadrigG4.DischargeAreaController;
using Factory.Exercise.HeadrigG4.DischargeAreaControllerAutopilot;
using Factory.Exercise.HeadrigG4.DivisionController;
using Factory.Exercise.HeadrigG4.ProvisionControllerAutopilot;
using Factory.Exercise.HeadrigG4.RetakeCircuitControllerAutopilot;
using Quarevo.Sound;
using Quarevo.Tools;

namespace Factory.Exercise.HeadrigG4
{
	public class WFHeadrigG4Tool : WFExerciseTool
	{
		public static readonly String C_EXO_TOOL_NAME = "HEADRIG_G4";
		protected static readonly String C_EXO_TOOL_PREFAB = MbConstants.C_RES_MODELS_FOLDER + "HeadrigGeneric4/headrig";
		protected static readonly float C_CAMERA_VERTICAL_FOV = 36.2f;
		/// <summary>
		/// Applied in the constructor before the two cut point positions are read: point 1 is
		/// translated by +0.02 and point 2 by -0.02 along their local x axes.
		/// </summary>
		protected static readonly float C_CUT_POINT_CORRECTION = 0.02f; // m
		
		protected static readonly String C_TOOL_SND_CUT = "cut";
		protected static readonly String C_TOOL_SND_CAISSON_MOVE = "caissonMove";
		protected static readonly String C_TOOL_SND_CART_MOVE = "cartMove";
		protected static readonly String C_TOOL_SND_CART_MOVE_R = "cartMoveReverse";
		protected static readonly String C_TOOL_SND_ROTATE_MECA = "rotateMeca";
		protected static readonly String C_TOOL_SND_CLAWS = "claws";
		protected static readonly String C_TOOL_SND_BUTEE = "butee";

		protected static readonly String C_CUT_POINT1_NAME = "cutPoint1";//layout 1
		protected static readonly String C_CUT_POINT2_NAME = "cutPoint2";//layout 1

		protected static readonly String C_BLADE_NAME = "lame_"+WFConstants.C_CUT_TYPE_TAG; 

		protected static readonly String C_ZONE_4_NAME = "zone4";//layout2
		protected static readonly String C_ZONE_3_NAME = "zone3";
		protected static readonly String C_ZONE_2_NAME = "zone2";
		protected static readonly String C_ZONE_1_NAME = "zone1";

		protected static readonly String C_COL_PROVISION_CONVEYOR_NAME = MbConstants.C_MESH_COLLIDERS_PATTERN + "TapisAppro01";
		protected static readonly String C_COL_PROVISION_CONVEYOR_BUTEE_NAME = MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "butee";
		protected static readonly String C_COL_CART_NAME = MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "chariot_trigger";
		protected static readonly String C_COL_CART_ROTATE_MECA_1_NAME = MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "organeRetournement01";
		protected static readonly String C_COL_CART_ROTATE_MECA_2_NAME = MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "organeRetournement02";
		protected static readonly String C_COL_CART_ROTATE_CLAW_1_NAME = MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "bloqueur01";
		protected static readonly String C_COL_CART_ROTATE_CLAW_2_NAME = MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "bloqueur02";
		protected static readonly String C_COL_EVAC_CONVEYOR_2_PATTERN = MbConstants.C_BOX_COLLIDERS_PATTERN + "tapis2";
		protected static readonly String C_COL_EVAC_CONVEYOR_G1_PATTERN = MbConstants.C_BOX_COLLIDERS_PATTERN + "glissiere1";
		protected static readonly String C_COL_EVAC_CONVEYOR_G2_PATTERN = MbConstants.C_BOX_COLLIDERS_PATTERN + "glissiere2";
		protected static readonly String C_RETAKE_CIRCUIT_NAME = "arm_01";
		protected static readonly String C_SPAWN_POINT_NAME = "spawnPoint";

		/// <summary>
		/// Passed unchanged into the cutter info that each created billon receives.
		/// </summary>
		protected static readonly float C_EVACUATION_CONVOYER_SPEED = 200.0f * WFConstants.C_CM_TO_UNITY;
		protected static readonly float C_SCRAP_LIFE_TIME_S = 10.0f;
		/// <summary>
		/// The constructor turns it into a vector pointing opposite to the cut plane's normal.
		/// </summary>
		protected static readonly float S_SCRAP_INITIAL_VELOCITY = 0.8f; // m/s

		public MbAnimatedObject ProvisionConveyor { get; protected set; }
		public MbAnimatedObject Butee { get; protected set; }
		public MbAnimatedObject RotateMeca { get; protected set; }
		public MbAnimatedObject RotateMecaWheel { get; protected set; }
		public MbAnimatedObject RotateLock1 { get; protected set; }
		public MbAnimatedObject RotateLock2 { get; protected set; }
		public MbAnimatedObject RotateLock3 { get; protected set; }
		public MbAnimatedObject RotateLock4 { get; protected set; }
		public MbAnimatedObject Zone1 { get; protected set; }
		public MbAnimatedObject Zone2 { get; protected set; }
		public MbAnimatedObject Zone3 { get; protected set; }
		public MbAnimatedObject Zone4 { get; protected set; }

		public MbAnimatedObject RetakeCircuitArm { get; protected set; }

		protected static readonly String C_EVACUATION_CONVEYOR_ANIM_NAME = "tapis_anim";
		protected static readonly float C_EVACUATION_CONVEYOR_ANIM_SPEED = 0.57f;// ratio

		// callbacks for events
		public Action<WFHeadrigG4Billon> onNewBillon;
		public Action<WFHeadrigG4Billon> onBillonCut;
		public Action<WFHeadrigG4Billon> onBillonEvacuate;
        public Action<WFBillonScrapComponent> onScrapDestroy;

		// billons
		protected WFHeadrigG4Billon m_CurrentBillon;
		/// <summary>
		/// Both properties read and write the same field, so setting either one changes what the
		/// other returns.
		/// </summary>
		public WFHeadrigG4Billon currentBillon { get { return this.m_CurrentBillon; } set { this.m_CurrentBillon = value; }}
		protected WFHeadrigG4Billon mBillon {get { return this.m_CurrentBillon; } set { this.m_CurrentBillon = value; }}

		/// <summary>
		/// Holds every billon and split piece still in play. onUpdate prunes the invalid entries
		/// each frame. The count then decides whether a new billon may be generated and whether the
		/// one remaining piece can be adopted as current.
		/// </summary>
		private HashSet<WFHeadrigG4Billon> m_CurrentBillons = new HashSet<WFHeadrigG4Billon>();
		/// <summary>
		/// Static, so all instances share it. The constructor assigns a fresh list, which drops the
		/// results of any earlier tool. Each entry is keyed by its underlying billon, compared with
		/// Equals.
		/// </summary>
		private static List<BillonCutResults> m_Cuts;
		public static List<BillonCutResults> billonCutResults { get { return m_Cuts; } }
		/// <summary>
		/// World z of cut point 1 after the correction. getRefDistanceMM measures borne positions
		/// from it.
		/// </summary>
		protected float mRefPointBladeZ;
		protected WFHeadrigG4Billon.WFCutterInfo mCutterInfo;
		/// <summary>
		/// The regular counts count as work left whenever they are non-zero. The trap count counts
		/// only while it is positive. generateBillon decrements all of them.
		/// </summary>
		protected int mStdBillonsLeft;
		protected int m_TrapBillonLeft;
		protected int mHbBillonsLeft;
		protected int mConBillonsLeft;

		protected MbSoundManager mSoundManager;

		// consigns
		protected WFHeadrigG4ConsignsManager mConsignManager;
		protected WFHeadrigG4DivisionProgram mDivisionProgram;

		// roots
		protected GameObject mRoot;
		protected GameObject mLaser;
		protected GameObject mRootBillons;
		protected GameObject mRootScraps;
		protected String[] mCollidesNames;
		protected GameObject mEvacuationConveyor;

		// hud autopilot indicator
		protected WFAutopilotIndicator mDischargeHUDAutopilot;
		protected WFAutopilotIndicator mClawsHUDAutopilot;
		protected WFAutopilotIndicator mProvisionHUDAutopilot;

		// Billons left indicator
		protected WFLeftBillons mLeftBillonsIndicator;

		// info about last billon
		protected int mLastCutQuantity;
		/// <summary>
		/// Raised when a conic billon is generated and lowered by ConicButtonPressed.
		/// </summary>
		public bool m_ConicBillonButtonRequired { get; protected set; }

		// all the elements on the cart
		public WFCartElement CartElement{ get; protected set; }
		public WFBladeGuideElement BladeGuideElement{ get; protected set; }

		//configuration
		protected MbConfiguration mConfiguration;
		protected Vector3 mBillonSpawnPoint;
		protected MbExerciseLevel mDifficulty;

		// controllers
		public WFProvisionControllerAutopilot mProvisionController;
		public WFDischargeAreaControllerAutopilot mDischargeAreaController;
		public WFCartRotateControllerAutopilot mCartRotateController;
		public WFCartClawsControllerAutopilot mCartClawsController;
		public WFCartCaissonControllerAutopilot mCartCaissonController;
		public WFCartMoveControllerAutopilot mCartMoveController;
		public WFBladeControllerAutopilot mBladeController;
		public WFDivisionController mDivisionController;
		public WFRetakeCircuitControllerAutopilot mRetakeCircuitController;
		protected RetakeCircuit m_RetakeCircuit;

		protected WFUIHeadrigG4ProgrammingOrder.Order m_Order;

		/// <summary>
		/// The order of steps matters. Cut points are shifted before their positions feed the
		/// planes. CartElement exists before its collider names fill mCollidesNames. The
		/// controllers are built after every part they are handed. m_Cuts is assigned before any
		/// billon can exist, because billons are only generated from onUpdate.
		/// </summary>
		public WFHeadrigG4Tool(MbSoundManager pSoundManager, WFCutterType pCutterType, WFSimulatorStation pStation, MbConfiguration pConfiguration, Boolean enableRetakeCircuit, MbExerciseLevel difficultyLvl):base(C_EXO_TOOL_PREFAB,C_EXO_TOOL_NAME,pCutterType,pStation)
		{
			mConfiguration = pConfiguration;
			mDifficulty = difficultyLvl;
			
			mRoot = MbGameObjectTools.BuildGameObject ("XRoot");
			mRootScraps = MbGameObjectTools.BuildGameObject ("Scraps", mRoot);
			mRootBillons = MbGameObjectTools.BuildGameObject ("Billons", mRoot);

			mSoundManager = pSoundManager;
			mDivisionProgram = new WFHeadrigG4DivisionProgram (pStation.getSawTickness());
			mConsignManager = new WFHeadrigG4ConsignsManager (enableRetakeCircuit);

			mEvacuationConveyor = MbGameObjectTools.FindByName (C_EVACUATION_CONVEYOR_ANIM_NAME, mObject);

			// Sentinel value that getLastBillonCutQuantity returns before any billon has ended.
			mLastCutQuantity = Int32.MaxValue;

			// Captured once as a world position, so later moves of that object do not change
			// getBillonSpawnPoint.
			mBillonSpawnPoint = MbGameObjectTools.FindByName (C_BILLON_SPAWN_POINT_NAME, mObject).transform.position;
			
			// initialize controls
			ProvisionConveyor = new MbAnimatedObject("Tapis Appro"); //can't use currently implemented parseName due to specific billon naming in layout 2
			Butee = new MbAnimatedObject("Butee");
			RotateMeca = new MbAnimatedObject("Element de retournement");
			RotateMecaWheel = new MbAnimatedObject("Roulettes Element de retournement");
			RotateLock1 = new MbAnimatedObject("Bloqueur 1", "bloqueur01");
			RotateLock2 = new MbAnimatedObject("Bloqueur 2", "bloqueur02");
			RotateLock3 = new MbAnimatedObject("Bloqueur 3", "bloqueur03");
			RotateLock4 = new MbAnimatedObject("Bloqueur 4", "bloqueur04");

			// Zone object names are resolved per station layout before binding.
			Zone1 = new MbAnimatedObject("Zone 1", parseGOName(C_ZONE_1_NAME, WFParseGONameOption.PN_LAYOUT));
			Zone2 = new MbAnimatedObject("Zone 2", parseGOName(C_ZONE_2_NAME, WFParseGONameOption.PN_LAYOUT));
			Zone3 = new MbAnimatedObject("Zone 3", parseGOName(C_ZONE_3_NAME, WFParseGONameOption.PN_LAYOUT));
			Zone4 = new MbAnimatedObject("Zone 4", parseGOName(C_ZONE_4_NAME, WFParseGONameOption.PN_LAYOUT));

			// Uses the same object name as the retake circuit entry of the collide table.
			RetakeCircuitArm = new MbAnimatedObject("Arms Up","arm_01");

			// init the animations
			ProvisionConveyor.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			Butee.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			RotateMeca.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			RotateMecaWheel.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			RotateLock1.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			RotateLock2.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			RotateLock3.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			RotateLock4.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);

			Zone1.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			Zone2.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			Zone3.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			Zone4.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);
			RetakeCircuitArm.initialize(mAnimations,WFConstants.C_UNITY_TO_CM,WFConstants.C_ANIM_EPSILON);

			// start the saw
			MbAnimation lblade = mAnimations.getAnimation("Saw");
			// The saw animation starts as soon as the tool exists, independent of any billon.
			lblade.play(3.0f);
			Transform p1 = MbGameObjectTools.FindByName(parseGOName(C_CUT_POINT1_NAME, WFParseGONameOption.PN_LAYOUT), mObject).transform;
			Transform p2 = MbGameObjectTools.FindByName(parseGOName(C_CUT_POINT2_NAME, WFParseGONameOption.PN_LAYOUT), mObject).transform;
			// Translate works in local space here, so each point moves along its own x axis. lP1
			// and lP2 are read after the shift.
			p1.Translate(new Vector3(C_CUT_POINT_CORRECTION, 0, 0));
			p2.Translate(new Vector3(-C_CUT_POINT_CORRECTION, 0, 0));
			Vector3 lP1 = p1.position;
			Vector3 lP2 = p2.position;
			
			// The laser sits at the cut line's z. Because its light culls every layer except the
			// laser layer, the conveyor support and the cart are moved onto that layer so they are
			// lit.
			mLaser = CreateLaser(pStation.getLayout(), lP1.z, mRoot);
			MbGameObjectTools.SetLayer(WFConstants.C_LAYER_LASER, MbGameObjectTools.FindByName("tapis_support", mObject));
			MbGameObjectTools.SetLayer(WFConstants.C_LAYER_LASER, MbGameObjectTools.FindByName("chariot", mObject));
					
			GameObject lSpawnPoint = MbGameObjectTools.FindByName(C_SPAWN_POINT_NAME,mObject);
			MbTransform lTransform = MbTransform.World(lSpawnPoint);
			lTransform.setWorld(mRootBillons);
			mRefPointBladeZ = lP1.z;
			
			// init mCutterInfo
			mCutterInfo = new WFHeadrigG4Billon.WFCutterInfo();
			mCutterInfo.mCutterType = pCutterType;
			// The saw thickness comes from the station in mm and is converted to Unity units.
			mCutterInfo.mHalfSawThickness = pStation.getHalfSawTickness()*WFConstants.C_MM_TO_UNITY;
			// The cut plane faces -z through P1 and has the full saw thickness. The start and end
			// detector planes face -x at P1 and +x at P2 and have zero thickness.
			mCutterInfo.mCutPlane = new MbPlane(new Vector3(0, 0, -1), lP1, pStation.getSawTickness()*WFConstants.C_MM_TO_UNITY);
			mCutterInfo.mCutStartDetectorPlane = new MbPlane(new Vector3(-1, 0, 0), lP1, 0);
			mCutterInfo.mCutEndDetectorPlane = new MbPlane(new Vector3(1, 0, 0), lP2, 0);
			
			mCutterInfo.mRootScraps = mRootScraps;
			mCutterInfo.mScrapInitialVelocity = -mCutterInfo.mCutPlane.getNormal()*S_SCRAP_INITIAL_VELOCITY;
			mCutterInfo.mEvacuationConveyorSpeed = C_EVACUATION_CONVOYER_SPEED;
			mCutterInfo.mScrapLifeTimeS = C_SCRAP_LIFE_TIME_S;
			mCutterInfo.mScrapBoundsStation = mStationBounds;
			// Expand enlarges the scrap bounds beyond the station bounds, giving scraps a margin
			// before their bounds limit applies.
			mCutterInfo.mScrapBoundsStation.Expand(4f);
			// The evacuation conveyor 2 collider is the only collider name handed to scraps.
			mCutterInfo.mScrapColliderNames = new String[] { C_COL_EVAC_CONVEYOR_2_PATTERN };
							
			// All three evacuation colliders go onto the evacuation conveyor layer.
			MbGameObjectTools.SetLayer(WFConstants.C_LAYER_EVACUATION_CONVEYOR, MbGameObjectTools.FindByName(C_COL_EVAC_CONVEYOR_2_PATTERN, mObject));
			MbGameObjectTools.SetLayer(WFConstants.C_LAYER_EVACUATION_CONVEYOR, MbGameObjectTools.FindByName(C_COL_EVAC_CONVEYOR_G1_PATTERN, mObject));
			MbGameObjectTools.SetLayer(WFConstants.C_LAYER_EVACUATION_CONVEYOR, MbGameObjectTools.FindByName(C_COL_EVAC_CONVEYOR_G2_PATTERN, mObject));
			

			//Blade collider
			String bladeGOName = parseGOName(C_BLADE_NAME, WFParseGONameOption.PN_LAYOUT);
			String bladeCutterGOName = parseGOName(bladeGOName, WFParseGONameOption.PN_CUT_TYPE);

			GameObject lCutterGO = MbGameObjectTools.FindByName(bladeCutterGOName, mObject);
			// A trigger collider is added at runtime, so contacts are reported without a physical
			// push.
			BoxCollider cutterBoxCollider = lCutterGO.AddComponent<BoxCollider>();
			cutterBoxCollider.isTrigger = true;

			Vector3 cutterBoxColliderSize = cutterBoxCollider.size;
			// The box depth is the x span between the corrected cut points. For example, P1.x =
			// 1.0 and P2.x = 3.5 give a local z size of 2.5.
			cutterBoxColliderSize.z = (lP2 - lP1).x;
			cutterBoxCollider.size = cutterBoxColliderSize;

			mCutterInfo.cutterCollider = cutterBoxCollider;
			MbGameObjectTools.SetRendererEnabled(MbGameObjectTools.FindByName(parseGOName(bladeGOName, WFParseGONameOption.PN_CUT_TYPE_INV), mObject), false);

			// Passing true also finds an inactive RetakeCircuit. The circuit is used below even
			// when the retake feature is off, because CartElement.InitMaps reads its container
			// position.
			m_RetakeCircuit = FindObjectOfType<RetakeCircuit>(true);
			
			if(enableRetakeCircuit)
			{
				m_RetakeCircuit.gameObject.SetActive(true);
				m_RetakeCircuit.G4Tool = this;
				// The retake screen uses the layout's camera with the same vertical FOV as the
				// main view.
				GameObject pRetakeCamera = MbGameObjectTools.FindByName(parseGOName(C_CAMERA_NAME, WFParseGONameOption.PN_LAYOUT), mObject); 
				new WFScreenElement(WFScreenElementName.RETAKE,mObject, pRetakeCamera, C_CAMERA_VERTICAL_FOV);
			}
			else
			{
				m_RetakeCircuit.gameObject.SetActive(false);
			}		
			// Only layout 2 gets a lateral screen element, which uses its own FOV.
			if(getStation().getLayout() == WFSimulatorStation.WFLayout.LAYOUT2)
			{
				GameObject LPCamera = MbGameObjectTools.FindByName(parseGOName(C_CAMERA_NAME, WFParseGONameOption.PN_LAYOUT), mObject);
				new WFScreenElement(WFScreenElementName.LATERAL,mObject, LPCamera, 6f);
			}
			{
				// The array is sized to the number of claw collide entries and indexed by enum
				// value. Only the blade entry is filled, so the other slots stay null.
				String[] clawCollliders = new String[MbEnumTools.GetValuesCount<WFClawElementCollideState.WFEntry>()];
				clawCollliders[(int)(WFClawElementCollideState.WFEntry.C_BLADE)] = bladeCutterGOName;
				
				CartElement = new WFCartElement(mAnimations,clawCollliders);
				// The cart maps span from the spawn point's x to the retake circuit's container x.
				CartElement.InitMaps(lSpawnPoint.transform.position.x, m_RetakeCircuit.WoodStockContainerPosition.x);
				
				BladeGuideElement = new WFBladeGuideElement(mAnimations,this);
				
				// One collider name per billon collide state, indexed by enum value. Every created
				// billon receives this same array.
				mCollidesNames = new String[MbEnumTools.GetValuesCount<WFHeadrigG4BillonCollideState.WFEntry>()];
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_PROVISION_CONVEYOR] = C_COL_PROVISION_CONVEYOR_NAME;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_PROVISION_CONVEYOR_BUTEE] = C_COL_PROVISION_CONVEYOR_BUTEE_NAME;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART] = C_COL_CART_NAME;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_MECA_1] = C_COL_CART_ROTATE_MECA_1_NAME;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_MECA_2] = C_COL_CART_ROTATE_MECA_2_NAME;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_CLAW_2] = C_COL_CART_ROTATE_CLAW_1_NAME;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_ROTATE_CLAW_1] = C_COL_CART_ROTATE_CLAW_2_NAME;

				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_1] = CartElement.BorneElementSet.BorneElement1.CaissonColliderName;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_2] = CartElement.BorneElementSet.BorneElement2.CaissonColliderName;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_3] = CartElement.BorneElementSet.BorneElement3.CaissonColliderName;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_CAISSON_4] = CartElement.BorneElementSet.BorneElement4.CaissonColliderName;

				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_1] = CartElement.BorneElementSet.ClawElement1.ColliderName;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_2] = CartElement.BorneElementSet.ClawElement2.ColliderName;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_3] = CartElement.BorneElementSet.ClawElement3.ColliderName;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_CART_CLAW_4] = CartElement.BorneElementSet.ClawElement4.ColliderName;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_BLADE] = bladeCutterGOName;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_EVACUATION_CONVEYOR] = C_COL_EVAC_CONVEYOR_2_PATTERN;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_EVACUATION_CONVEYOR_G1] = C_COL_EVAC_CONVEYOR_G1_PATTERN;
				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_EVACUATION_CONVEYOR_G2] = C_COL_EVAC_CONVEYOR_G2_PATTERN;

				mCollidesNames[(int)WFHeadrigG4BillonCollideState.WFEntry.C_RETAKE_CIRCUIT] = C_RETAKE_CIRCUIT_NAME;

				// init controllers
				mProvisionController = new WFProvisionControllerAutopilot(this);
				mDischargeAreaController = new WFDischargeAreaControllerAutopilot(this);
				mCartRotateController = new WFCartRotateControllerAutopilot(this);
				mCartClawsController = new WFCartClawsControllerAutopilot(this);
				mCartCaissonController = new WFCartCaissonControllerAutopilot(this);
				mCartMoveController = new WFCartMoveControllerAutopilot(this);
				mBladeController = new WFBladeControllerAutopilot (this);
				// The field is typed as the base division controller but holds the autopilot
				// variant.
				mDivisionController = new WFDivisionControllerAutopilot (this, mDivisionProgram);
				mRetakeCircuitController = new WFRetakeCircuitControllerAutopilot(this, m_RetakeCircuit, RetakeCircuitArm);

				// Registers each new billon in the in-play set and creates its cut result record
				// once, with the consign and order active at that moment. A billon that already
				// has a record is not given a second one.
				onNewBillon += billon => {
					if(billon == null)
						return;

					m_CurrentBillons.Add(billon);

					BillonCutResults lResult = m_Cuts.Find(p => billon.billon.Equals(p.billon));
					if(lResult == null)
					{
						m_Cuts.Add(new BillonCutResults(billon.billon, getConsignManager().currentConsign, this.m_Order));
					}
				};
				// This is assigned after the lambda above is built, which is enough because the
				// lambda only runs when a billon is generated.
				m_Cuts = new List<BillonCutResults>();
                // Only pieces of types other than dosse and retake are measured and recorded. The
                // debug summary below is rebuilt from all records on every recorded scrap.
                onScrapDestroy += (scrap) =>
                {
                    if (scrap != null &&
						scrap.CutType != WFCutContext.CC_DOSSE &&
                        scrap.CutType != WFCutContext.CC_RETAKE)
                    {
                        var filter = scrap.GetComponent<MeshFilter>();
                        // Rotation is reset so the bounds follow the piece's own axes. The size is
                        // converted from Unity units to mm, and each axis is rounded to a whole
                        // number.
                        scrap.transform.rotation = Quaternion.identity;
                        var estimateScrapSize = filter.GetDynamicBounds().size * WFConstants.C_UNITY_TO_MM;

						for(int i = 0; i < 3; i++)
							estimateScrapSize[i] = Mathf.RoundToInt(estimateScrapSize[i]);

						// After this swap the larger of y and z is always in y, and x is
						// untouched. For example, (2000, 27, 150) becomes (2000, 150, 27).
						if(estimateScrapSize.y < estimateScrapSize.z)
						{
							float t = estimateScrapSize.z;
							estimateScrapSize.z = estimateScrapSize.y;
							estimateScrapSize.y = t;
						}

						// A piece whose parent has no record gets a new one. The new record uses
						// the consign current at destruction time, which may differ from the
						// consign the billon was cut under.
						BillonCutResults lResult = m_Cuts.Find(p => scrap.parentBillon.Equals(p.billon));
						if(lResult == null)
						{
                            MbLogger.LogError(string.Format("Unknown parent billon {0}, assign current consign {1}", scrap.parentBillon, getConsignManager().currentConsign));
							lResult = new BillonCutResults(scrap.parentBillon, getConsignManager().currentConsign, this.m_Order);
							m_Cuts.Add(lResult);
						}

						lResult.Add(scrap.CutType, estimateScrapSize);

						StringBuilder lDebugLog = new StringBuilder();
						float lGlobalPerc = 0f;
						// Sums the order percentage of every record into one global figure.
						for(int i = 0; i < m_Cuts.Count; i++)
							lGlobalPerc += m_Cuts[i].GetOrderPercentage();
						lDebugLog.AppendLine(string.Format("Order progression : {0}", lGlobalPerc));
						for(int i = 0; i < m_Cuts.Count; i++)
						{
							WFBillon lBillon = m_Cuts[i].billon;
							lDebugLog.AppendLine(string.Format("Billon [{0}] ({1}; {2}) (yield : {3}%) (global:{4}%):", (uint)lBillon.GetHashCode(), lBillon.Type, lBillon.getDiameterMM(), m_Cuts[i].yield, m_Cuts[i].GetOrderPercentage()));
							for(int j = 0; j < m_Cuts[i].products.Count; j++)
								lDebugLog.AppendLine(string.Format("{0} {1}", m_Cuts[i].products[j].cutType, m_Cuts[i].products[j].dimensions));
							for(int j = 0; j < m_Cuts[i].results.Count; j++)
							{
								// Float division, so a target of 0 yields infinity, or NaN when
								// there are also no valid cuts. For example, 3 valid cuts against
								// a target of 4 gives 75.
								float lPercTargetReached = (((float)m_Cuts[i].results[j].totalValidCut) / ((float)m_Cuts[i].results[j].targetResult)) * 100f;
								lDebugLog.AppendLine(string.Format("{0} : {1}% of the target ({2})", m_Cuts[i].results[j].product, lPercTargetReached, m_Cuts[i].results[j].targetResult));
							}
							lDebugLog.AppendLine();
						}
						Debug.Log(lDebugLog);
                    }
                };

				// Sends the station's device bindings to the UI once, at construction.
				addMessageToSend(EX_MSG_UPDATE_DEVICE_BINDINGS.ID, EX_MSG_UPDATE_DEVICE_BINDINGS.BuildData(getStation().getDeviceBindings(), null));
			}
		}

		/// <summary>
		/// The requested FOV is ignored and the fixed vertical FOV is always used.
		/// </summary>
		protected override void assignCamera(UnityEngine.Camera pCamera, float pFOV)
		{
			base.assignCamera(pCamera, C_CAMERA_VERTICAL_FOV);
		}

		/// <summary>
		/// Returns null when the billon has no record.
		/// </summary>
		public BillonCutResults GetBillonCutResult(WFBillon billon)
		{
			return m_Cuts.Find(p => p.billon.Equals(billon));
		}

		/// <summary>
		/// The set ignores a billon that is already present.
		/// </summary>
		public void AddBillon(WFHeadrigG4Billon billon)
		{
			m_CurrentBillons.Add(billon);
		}

		protected override void loadCabin(UnityEngine.Transform pCamera, UnityEngine.Vector3 pTarget)
		{
			base.loadCabin(pCamera, pTarget);
			// Adds the top screen element on the cabin camera, using the tool's vertical FOV.
			new WFScreenElement(WFScreenElementName.TOP,mObject, pCamera.gameObject, C_CAMERA_VERTICAL_FOV);
		}
		
		protected override String getCabinPrefabName()
		{
			return WFConstants.C_CABIN_TABLET_PREFAB;
		}	
		public Vector3 getBillonSpawnPoint()
		{
			return mBillonSpawnPoint;
		}

		public float getCartInertia()
		{
			// The value is read from configuration on each call, with no caching.
			return mConfiguration.getKeyValueAsFloat("HEADRIG_G4_3dOptions", "cartInertia");
		}

		public float getCartDeceleration()
		{
			return mConfiguration.getKeyValueAsFloat("HEADRIG_G4_3dOptions", "cartDeceleration");
		}

		protected override List<WFBillonParameters.WFWoodType> CompatibleWoodTypes
		{
			get
            {
				// A new list is built on every get, so callers can modify it freely.
				List<WFBillonParameters.WFWoodType> ret = new List<WFBillonParameters.WFWoodType>();
				ret.Add(WFBillonParameters.WFWoodType.HARDWOOD);
				ret.Add(WFBillonParameters.WFWoodType.SOFTWOOD);
				ret.Add(WFBillonParameters.WFWoodType.AYOUS);
				ret.Add(WFBillonParameters.WFWoodType.SAPELE);
				ret.Add(WFBillonParameters.WFWoodType.AZOBE);
                return ret;
            }
		}

		/// <summary>
		/// Needs a current billon. In Unity, renderer.materials returns per-renderer instances, so
		/// setting _Amount to 0 affects only this billon's first material.
		/// </summary>
		public void ConicButtonPressed()
		{
			this.mSoundManager.getSound(C_TOOL_SND_CAISSON_MOVE).PlayOneShot();
			m_CurrentBillon.getGameObject().GetComponent<Renderer>().materials[0].SetFloat("_Amount", 0);
			m_ConicBillonButtonRequired = false;
		}

		public Boolean isCartRetakeCircuitProvisioningAllowed()
		{
			// With no scraps waiting, the answer is always yes. Otherwise the first waiting
			// scrap's length decides.
			if(!m_RetakeCircuit.WaitingScraps)
				return true;
			return CartElement.isRetakeCircuitProvisioningAllowed(m_RetakeCircuit.FirstWaitingScrapLength);
		}

		public Boolean isCartProvisioningAllowed()
		{
			// With no current billon, provisioning is allowed. Otherwise the cart checks the
			// billon's length in mm.
			if(getProcessedBillon()==null)
			{
				return true;
			}
			
			return CartElement.isProvisioningAllowed(mBillon.getLengthMM());
		}

		public void SetOrder(WFUIHeadrigG4ProgrammingOrder.Order order)
		{
			// The order is kept for consign selection, billon length and new cut records. The UI
			// is told at once.
			this.m_Order = order;
			addMessageToSend(EX_MSG_TO_UI_PROGRAMMING_ORDER.ID,
			                 EX_MSG_TO_UI_PROGRAMMING_ORDER.BuildData(order));
		}

		public bool RetakeCircuitWaitingScraps()
		{
			return m_RetakeCircuit.WaitingScraps;
		}

		/// <summary>
		/// Builds one state per division binding layer, with the on/off actions of the four bornes
		/// flagged by whether each borne is enabled. Layers with no matching buttons are dropped.
		/// If no layer remains, nothing is sent and the UI keeps its last state.
		/// </summary>
		public void updateBorneSelectionDivisionUI()
		{
			WFDeviceBindings.WFDivisionBindings lBindings = getStation().getDeviceBindings().Division;
			List<WFUIDivisionLayerState> lLayers = new List<WFUIDivisionLayerState>();
			for(Int32 lI = 0; lI < lBindings.Count; lI++)
			{
				WFUIDivisionLayerState lLayerState = new WFUIDivisionLayerState(lI);
				lLayerState.addFromBindings(lBindings, CartElement.BorneElementSet.BorneElement1.isEnabled(),
				                            WFAction.ACT_BORNE_1_ON, WFAction.ACT_BORNE_1_OFF);
				lLayerState.addFromBindings(lBindings, CartElement.BorneElementSet.BorneElement2.isEnabled(),
				                            WFAction.ACT_BORNE_2_ON, WFAction.ACT_BORNE_2_OFF);
				lLayerState.addFromBindings(lBindings, CartElement.BorneElementSet.BorneElement3.isEnabled(),
				                            WFAction.ACT_BORNE_3_ON, WFAction.ACT_BORNE_3_OFF);
				lLayerState.addFromBindings(lBindings, CartElement.BorneElementSet.BorneElement4.isEnabled(),
				                            WFAction.ACT_BORNE_4_ON, WFAction.ACT_BORNE_4_OFF);
				
				if(lLayerState.Buttons.Count > 0)
					lLayers.Add(lLayerState);
			}
			
			if(lLayers.Count>0)
			{
				WFUIDivisionState lComponentsState = new WFUIDivisionState(lLayers);
				addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_BUTTON_STATE.ID, EX_MSG_TO_UI_SET_DIVISION_BUTTON_STATE.BuildData(lComponentsState));
			}
		}

		/// <summary>
		/// Same layer building as for the bornes. Exactly one zone action is flagged, the one
		/// matching pArea; none is flagged if pArea is another value.
		/// </summary>
		public void updateZoneSelectionDivisionUI(DischargeAreaController.WFDischargeAreaZoneState pArea)
		{
			WFDeviceBindings.WFDivisionBindings lBindings = getStation().getDeviceBindings().Division;
			List<WFUIDivisionLayerState> lLayers = new List<WFUIDivisionLayerState>();
			for(Int32 lI = 0; lI < lBindings.Count; lI++)
			{
				WFUIDivisionLayerState lLayerState = new WFUIDivisionLayerState(lI);
				lLayerState.addFromBindings(lBindings, pArea == DischargeAreaController.WFDischargeAreaZoneState.DAZS_1,
				                            WFAction.ACT_SELECT_ZONE_1);
				lLayerState.addFromBindings(lBindings, pArea == DischargeAreaController.WFDischargeAreaZoneState.DAZS_2,
				                            WFAction.ACT_SELECT_ZONE_2);
				lLayerState.addFromBindings(lBindings, pArea == DischargeAreaController.WFDischargeAreaZoneState.DAZS_3,
				                            WFAction.ACT_SELECT_ZONE_3);
				lLayerState.addFromBindings(lBindings, pArea == DischargeAreaController.WFDischargeAreaZoneState.DAZS_4,
				                            WFAction.ACT_SELECT_ZONE_4);
				
				if(lLayerState.Buttons.Count > 0)
					lLayers.Add(lLayerState);
			}
			
			if(lLayers.Count>0)
			{
				WFUIDivisionState lComponentsState = new WFUIDivisionState(lLayers);
				addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_BUTTON_STATE.ID, EX_MSG_TO_UI_SET_DIVISION_BUTTON_STATE.BuildData(lComponentsState));
			}
		}

		/// <summary>
		/// Returns false to end the exercise. The base update and all controllers run only while a
		/// billon is current, so on frames without one, pEvents is not passed on. The controllers
		/// run in the fixed order below.
		/// </summary>
		public override bool onUpdate(Queue<String> pEvents)
		{
			//update components
			if(mBillon != null)
			{
				base.onUpdate (pEvents);				
				mProvisionController.update(); // update the autopilot
				mDischargeAreaController.update();
				mDivisionController.update ();
				mCartClawsController.update();
				mCartRotateController.update();
				mCartCaissonController.update();
				mCartMoveController.update();
				mBladeController.update ();
				mRetakeCircuitController.update();
			}

			// Pieces that are no longer valid leave the set before the count checks below.
			m_CurrentBillons.RemoveWhere(p => !p.isValid());

			if(mBillon == null || !mBillon.isValid())
			{
				// The one remaining piece is adopted only if it has a scrap component whose
				// needRetake is false. A missing component makes the null-conditional compare
				// false, so such a piece is not adopted. The break leaves after the single
				// element.
				if(m_CurrentBillons.Count == 1)
				{
					foreach(var lOnlyBillon in m_CurrentBillons)
					{
						if(lOnlyBillon.getGameObject().GetComponent<WFBillonScrapComponent>()?.needRetake == false)
							mBillon = lOnlyBillon;
						break;
					}
				}
			}

			if(mBillon!=null && mBillon.isValid())
			{
				// eventually clear 
				if(!mBillon.isLocked() && mDivisionProgram.getCommandsQuantity()>0)
				{
					mDivisionProgram.clear();
				}

				// Read before update, so the division program can be told whether this cut had no
				// reference yet.
				Boolean lHadCutReference = mBillon.hasCutReference();
				// cut
				if(mBillon.isOnCart() && mBillon.update(getRefDistanceMM()))
				{
					if(onBillonCut != null)
						onBillonCut(mBillon);
					// we inform the program of a cut
					mDivisionProgram.onCutStepPerformed(!lHadCutReference);					
					// A cut step is consumed. A rotation-only step stays on the stack and records
					// a manipulation error. An evacuation step is left as it is.
					if(mConsignManager.hasActiveStep())
					{
						WFHeadrigG4ConsignStep lStep = mConsignManager.getActiveStep ();
						if(!lStep.isEvacuation() && !lStep.isRotationOnly())
						{
							Double lCutSize = lStep.getCutSize();
							mConsignManager.unstackStep ();
						}
						else if (lStep.isRotationOnly())
						{
							MbLogger.LogWarning("A cut has been done but a rotation was expected");
							addManipulationError(WFCouldPerformResultCode.CPRC_CUT_DONE_AND_ROTATION_EXPECTED);
						}
					}
				}
				updateDivisionTexts ();


				// The cut sound follows the billon's cutting state on every frame.
				if(getProcessedBillon().isCutting())
				{
					mSoundManager.getSound(C_TOOL_SND_CUT).play();
				}
				else
				{
					mSoundManager.getSound(C_TOOL_SND_CUT).stop();
				}			
			}
			else
			{
				// Reached when there is no current billon or it is invalid. The cut quantity is
				// saved, an obsolete billon is destroyed, and a new billon is generated only if
				// work remains and no piece is in play.
				if(mBillon!=null)
				{
					mLastCutQuantity = mBillon.getCutQuantity();
				}

				if(mBillon != null && mBillon.isObsolete())
				{
					mBillon.destroy();
				}

				if(hasBillonsToPerform())
				{
					// generate new one
					if(GetCurrentBillonCount() == 0)
						generateBillon();
				}
				else if(mBillon != null && mBillon.getGameObject()==null)
				{
					if(!m_RetakeCircuit.WaitingScraps)
						return false;
				}
			}
			
			return true;
		}

		public int getLastBillonCutQuantity()
		{
			return mLastCutQuantity;
		}

		public override void destroy()
		{
			// destroy is called on all three HUD indicators and on the left billons indicator. So
			// setAutoClaws, setAutoDischarge, setAutoProvision and at least one generateBillon
			// must have run before this.
			MbGameObjectTools.Destroy(ref mRoot);
			mClawsHUDAutopilot.destroy();
			mDischargeHUDAutopilot.destroy();
			mProvisionHUDAutopilot.destroy();
			mLeftBillonsIndicator.destroy();
			base.destroy ();
		}
		
		public override void onValidatedEvent(WFAction pAction, Single pValue, WFEventSender pSender)
		{
			// The base class handles the action first. This method only adds division-reference
			// checks and sounds.
			base.onValidatedEvent(pAction, pValue, pSender);

			if(pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
			   pAction == WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
			   pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV ||
			   pAction == WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD ||
			   pAction == WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV ||
			   pAction == WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD ||
			   pAction == WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD_INV ||
			   pAction == WFAction.ACT_CART_CAISSON_3_FORWARD_BACKWARD ||
			   pAction == WFAction.ACT_CART_CAISSON_3_FORWARD_BACKWARD_INV ||
			   pAction == WFAction.ACT_CART_CAISSON_4_FORWARD_BACKWARD ||
			   pAction == WFAction.ACT_CART_CAISSON_4_FORWARD_BACKWARD_INV)
			{
				// A non-zero caisson action while the first active caisson is between its end
				// positions loses the division reference. This applies only when the caisson
				// autopilot is off and the action is not the internal one. An error is recorded
				// only when a reference and pending commands existed. The reference and the
				// program are always cleared.
				if(pValue != 0)
				{
					//incorrect when 2caissons are not on the same animation stage
					WFBorneElement firstBorne = CartElement.BorneElementSet.getFirstActiveBorne();
					if(firstBorne != null && !firstBorne.Caisson.Animation.isAtEndPosition() && !firstBorne.Caisson.Animation.isAtStartPosition() &&
					   !mCartCaissonController.isAutopilotEnabled() && pAction != WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD)
					{
						WFHeadrigG4Billon lProcessed = getProcessedBillon();
						if(lProcessed != null && lProcessed.hasCutReference() && getDivisionProgram().getCommandsQuantity() > 0)
						{
							addManipulationError(WFCouldPerformResultCode.CPRC_MOVED_CAISSON_AND_LOOSING_DIVISION_REFERENCE);
						}
						if(lProcessed != null)
							lProcessed.resetCutReference();
						getDivisionProgram().clear();
						updateDivisionTexts();
					}
				}
			}
			else if(pAction == WFAction.ACT_CART_CHANGE_SPEED_INV)
			{
				// The sound loops while the value is non-zero and the cart can move. It stops on
				// zero or when the cart cannot move.
				if(pValue!=0 && CartElement.couldMove())
				{
					mSoundManager.getSound(C_TOOL_SND_CART_MOVE).play();
				}
				else
				{
					mSoundManager.getSound(C_TOOL_SND_CART_MOVE).stop();
				}
			}
			else if(pAction == WFAction.ACT_CART_CHANGE_SPEED)
			{
				if(pValue!=0 && CartElement.couldMove())
				{
					mSoundManager.getSound(C_TOOL_SND_CART_MOVE_R).play();
				}
				else
				{
					mSoundManager.getSound(C_TOOL_SND_CART_MOVE_R).stop();
				}
			}
			else if (pAction == WFAction.ACT_CART_ALL_CLAWS_DOWN ||
			         pAction == WFAction.ACT_CART_ALL_CLAWS_PAUSE ||
			         pAction == WFAction.ACT_CART_ALL_CLAWS_UP ||
			         pAction == WFAction.ACT_CART_ALL_CLAWS_TOGGLE ||
			         pAction == WFAction.ACT_CART_CLAW_1_DOWN ||
			         pAction == WFAction.ACT_CART_CLAW_1_PAUSE ||
			         pAction == WFAction.ACT_CART_CLAW_1_UP ||
			         pAction == WFAction.ACT_CART_CLAW_1_TOGGLE ||
			         pAction == WFAction.ACT_CART_CLAW_2_DOWN ||
			         pAction == WFAction.ACT_CART_CLAW_2_PAUSE ||
			         pAction == WFAction.ACT_CART_CLAW_2_UP ||
			         pAction == WFAction.ACT_CART_CLAW_2_TOGGLE ||
			         pAction == WFAction.ACT_CART_CLAW_3_DOWN ||
			         pAction == WFAction.ACT_CART_CLAW_3_PAUSE ||
			         pAction == WFAction.ACT_CART_CLAW_3_UP ||
			         pAction == WFAction.ACT_CART_CLAW_3_TOGGLE ||
			         pAction == WFAction.ACT_CART_CLAW_4_DOWN ||
			         pAction == WFAction.ACT_CART_CLAW_4_PAUSE ||
			         pAction == WFAction.ACT_CART_CLAW_4_UP ||
			         pAction == WFAction.ACT_CART_CLAW_4_TOGGLE)
			{
				// Any claw action plays the sound, whatever its value.
				mSoundManager.getSound(C_TOOL_SND_CLAWS).play();
			}
			else if( pAction == WFAction.ACT_BUTEE_CLOSE ||
			         pAction == WFAction.ACT_BUTEE_OPEN ||
			         pAction == WFAction.ACT_BUTEE_TOGGLE) 
			{
				this.mSoundManager.getSound(C_TOOL_SND_BUTEE).play();
			}
			else if(pAction == WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW || pAction == WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CCW)
			{
				// The analog value drives the rotate sound: any non-zero value plays it and zero
				// stops it.
				if(pValue != 0)
				{
				   this.mSoundManager.getSound(C_TOOL_SND_ROTATE_MECA).play();
				}
				else
				{
					this.mSoundManager.getSound(C_TOOL_SND_ROTATE_MECA).stop();
				}
			}
		}

		public void setConsignFilter(String pFilter)
		{
			mConsignManager.setConsignFilter(pFilter);
		}

		public int GetCurrentBillonCount()
		{
			return m_CurrentBillons.Count;
		}

		/// <summary>
		/// Counts set entries that are the billon itself or whose scrap component names it as
		/// parent. A broken null-conditional chain gives null, and null == true is false. For
		/// example, a billon split into three pieces still in play gives 3.
		/// </summary>
		public int GetBillonChildsCount(WFBillon billon)
		{
			int i = 0;
			foreach(var scrap in m_CurrentBillons)
			{
				if(scrap.billon.Equals(billon) ||
				   scrap.getGameObject()?.GetComponent<WFBillonScrapComponent>()?.parentBillon?.Equals(billon) == true)
					i++;
			}
			return i;
		}

		public WFHeadrigG4ConsignsManager getConsignManager()
		{
			return mConsignManager;
		}

		public MbSoundManager getSoundManager()
		{
			return mSoundManager;
		}

		public WFHeadrigG4DivisionProgram getDivisionProgram()
		{
			return mDivisionProgram;
		}

		public void setLaserVisibility(Boolean pStatus)
		{
			// The laser is created in the constructor, so the check only guards calls made after
			// it was cleared.
			if(mLaser!=null)
			{
				mLaser.SetActive(pStatus);
			}
		}

		/// <summary>
		/// generateBillon decrements the count each time it draws a billon of this kind.
		/// </summary>
		public void setStandardBillonCount(Int32 pCount)
		{
			mStdBillonsLeft = pCount;
		}

		public void setTrapBillonCount(Int32 pCount)
		{
			m_TrapBillonLeft = pCount;
		}

		public void setConicBillonCount(Int32 pCount)
		{
			mConBillonsLeft = pCount;
		}

		public void setHumpbackBillonCount(Int32 pCount)
		{
			mHbBillonsLeft = pCount;
		}

		/// <summary>
		/// Creates the HUD indicator that destroy later releases.
		/// </summary>
		public void setAutoProvision(Boolean pEnable)
		{
			mProvisionController.enableAutopilot(pEnable);
			mProvisionHUDAutopilot=new WFProvisionAutopilotIndicator(pEnable);
		}

		/// <summary>
		/// One switch drives the rotate, claws, caisson and division autopilots together, plus
		/// their shared HUD indicator.
		/// </summary>
		public void setAutoClaws(Boolean pEnable)
		{
			mCartRotateController.enableAutopilot(pEnable);
			mCartClawsController.enableAutopilot(pEnable);
			mCartCaissonController.enableAutopilot(pEnable);
			mDivisionController.enableAutopilot(pEnable);
			mClawsHUDAutopilot = new WFClawsAutopilotIndicator(pEnable);
		}

		public void setAutoMove(Boolean pEnable)
		{
			mCartMoveController.enableAutopilot(pEnable);	
		}

		public void setAutoDischarge(Boolean pEnable)
		{
			mDischargeAreaController.enableAutopilot(pEnable);
			mDischargeHUDAutopilot=new WFDischargeAutopilotIndicator(pEnable);
		}

		public void setAutoRetakeCircuit(Boolean pEnable)
		{
			mRetakeCircuitController.enableAutopilot(pEnable);
		}

		public void setAutoBladeGuide(Boolean pEnable)
		{
			mBladeController.enableAutopilot(pEnable);			
		}

		public Boolean isBladeGuideAtRightPosition()
		{
			// With no billon, or one that is not locked, the guide counts as correctly placed.
			// Otherwise the billon's distance to the guide's world position, in cm, is validated
			// by the guide element.
			if(getProcessedBillon() == null || !getProcessedBillon().isLocked())
			{
				return true;
			}
			
			Single lCurrentDist = getProcessedBillon().getDistGuideCM(BladeGuideElement.getCurrentWorldPosition());
			return BladeGuideElement.isDistanceValid(lCurrentDist);
		}

		public Boolean isRotateMecaDown()
		{
			// The start position of the rotate animation is treated as down.
			if(RotateMeca.Animation.isAtStartPosition())
			{
				return true;
			}
			return false;
		}

		public Boolean areClawsRotateMecaDown()
		{
			// Only RotateLock1 is checked; the other three locks are not read.
			if(RotateLock1.Animation.isAtStartPosition())
			{
				return true;
			}
			return false;
		}

		public Boolean areAllRotateMecaDown()
		{
			if(isRotateMecaDown() && areClawsRotateMecaDown())
			{
				return true;
			}
			return false;
		}

		public Boolean isSomeClawsCollideBlade()
		{
			return CartElement.BorneElementSet.isSomeClawsCollideBlade();
		}

		public Boolean isSomeClawsHorizontalPosStrong()
		{
			return mCartCaissonController.isSomeClawsHorizontalPosStrong();			
		}

		public Vector3 getCart3dPosition()
		{
			return CartElement.getGameObjectPosition();	
		}

		public Single getCartSpeed()
		{
			// Always in m/min, the fixed unit returned below.
			return mCartMoveController.getSpeed(getCartSpeedUnit());
		}

		public WFConstants.SpeedUnit getCartSpeedUnit()
		{
			return WFConstants.SpeedUnit.M_MIN;	
		}

		public Boolean isCaissonShifted()
		{
			return mCartCaissonController.isShifted();		
		}

		public float GetFirstActiveBorneZPoint()
		{
			// Falls back to borne 1 when no borne is active, as getRefDistanceMM does.
			return CartElement.BorneElementSet.getFirstActiveBorne()?.getRefPointZ() ?? CartElement.BorneElementSet.BorneElement1.getRefPointZ();

		}

		public Single getRefDistanceMM()
		{
			WFBorneElement firstActivatedBorne = CartElement.BorneElementSet.getFirstActiveBorne();
			if(firstActivatedBorne == null)
				firstActivatedBorne = CartElement.BorneElementSet.BorneElement1;

			// The z gap between the blade reference and the borne is converted to mm, minus half
			// the saw thickness. For example, a gap converting to 150 mm with a half thickness of
			// 2 mm gives 148 mm.
			return (mRefPointBladeZ - firstActivatedBorne.getRefPointZ())*WFConstants.C_UNITY_TO_MM - mStation.getHalfSawTickness();
		}

		// eventually we mustn't rotate the billon before a putting down of all the claws
		public Single getBillonOrientationError()
		{
			if(mBillon != null && mConsignManager.hasActiveStep())
			{
				// Returns 0 when there is no billon or no active step.
				return mBillon.getOrientationError(mConsignManager.getActiveStep());
			}
			
			return 0.0f;
		}

		/// <summary>
		/// The rotate calls act on the current billon directly, so one must exist.
		/// </summary>
		public void beginRotateBillon()
		{
			mBillon.beginRotate();
		}

		public void doRotateBillon(Single pAngle)
		{
			mBillon.doRotate(pAngle);
		}

		public void endRotateBillon()
		{
			mBillon.endRotate();
		}
			
		public WFHeadrigG4Billon getProcessedBillon()
		{
			return mBillon;
		}

		public Boolean isProcessedBillonLocked()
		{
			// False when there is no billon or when it is not locked.
			if(getProcessedBillon() != null && getProcessedBillon().isLocked())
			{
				return true;
			}
			return false;
		}

		// stete
		public Boolean hasBillonsToPerform()
		{
			// Standard, humpback, conic and pending trap billons all count as work left.
			// GetBillonLeft does not count trap billons.
			return mHbBillonsLeft != 0 || mStdBillonsLeft != 0 || mConBillonsLeft != 0 || m_TrapBillonLeft > 0;
		}

		/// <summary>
		/// generateBillon sends this same sum to the left billons indicator.
		/// </summary>
		public int GetBillonLeft()
		{
			return mHbBillonsLeft + mStdBillonsLeft + mConBillonsLeft;
		}

		private WFBillonParameters.WFDeformation GetRandomDeformation(int std, int hb, int con)
		{
			// Weighted by the count of each kind
			float total = std + hb + con;
			// With all counts at zero or below, STD is returned.
			if(total <= 0)
				return WFBillonParameters.WFDeformation.STD;

			float rand = UnityEngine.Random.value;

			// For example, std=2, hb=1, con=1 gives total 4: rand below 0.5 picks STD, below 0.75
			// picks HB, and anything higher picks CON.
			if(rand < std / total)
				return WFBillonParameters.WFDeformation.STD;
			else if(rand < (std + hb) / total)
				return WFBillonParameters.WFDeformation.HB;
			else
				return WFBillonParameters.WFDeformation.CON;
		}

		protected WFBillonParameters.WFLength GetRandomLength()
		{
			// The integer overload excludes its upper bound, so only the first three length values
			// can be returned.
			return (WFBillonParameters.WFLength)UnityEngine.Random.Range(0,3);
		}

		protected void generateBillon()
		{
			// The indicator is created lazily on the first generation.
			if(mLeftBillonsIndicator==null)
			{
				mLeftBillonsIndicator = new WFLeftBillons();
			}

			if(hasBillonsToPerform())
			{
				// A consign is chosen from the current order, and the division program starts
				// empty for every new billon.
				mConsignManager.selectConsign(m_Order);
				mDivisionProgram.clear();
				
				if(mConsignManager.hasActiveConsign())
				{
					WFBillonParameters.WFDiameter lPotentialDiam = mConsignManager.getActiveConsignDiameter();
					WFHeadrigG4Billon lBillon = null;

					bool lTrapped = false;
					int lRegularBillonsCount = mStdBillonsLeft + mHbBillonsLeft + mConBillonsLeft;
					// Trap billons are mixed in at random. For example, 2 traps against 6 regular
					// billons give a 0.25 chance. Once one regular billon or fewer remains, a trap
					// is forced, so all traps are used before the last regular billon.
					if(m_TrapBillonLeft > 0)
					{
						if(lRegularBillonsCount <= 1)
							lTrapped = true;
						else
							lTrapped = UnityEngine.Random.value < (float)m_TrapBillonLeft / (float)(m_TrapBillonLeft + lRegularBillonsCount);
                    }

                    if(lTrapped)
					{
                        WFBillonParameters.WFData data;
						if(m_Order != null)
							data = WFHeadrigG4Billon.GetBillon(getStation().getWoodType(), WFBillonParameters.WFDeformation.STD, lPotentialDiam, m_Order.length);
						else
							data = WFHeadrigG4Billon.GetRandomBillon(getStation().getWoodType(), WFBillonParameters.WFDeformation.STD, lPotentialDiam);
                        lBillon = WFHeadrigG4Billon.Create(data, WFBillonParameters.WFDeformation.STD, mCutterInfo, mRootBillons, this, mCollidesNames, true);
                        m_TrapBillonLeft--;
						// The trap consign is strict unless the difficulty is beginner.
						mConsignManager.SetTrapConsign(mDifficulty != MbExerciseLevel.BEGINNER);
                    }
					else
                    {
						// Get the left billon parameters
						if(lRegularBillonsCount > 0)
						{
							// The order advances only for regular billons, never for trap ones.
							m_Order?.PopNextBillon();

							WFBillonParameters.WFDeformation lDeformation = GetRandomDeformation(mStdBillonsLeft, mHbBillonsLeft, mConBillonsLeft);
							// update billon cpt
							switch(lDeformation)
							{
								case WFBillonParameters.WFDeformation.STD:
								{
									--mStdBillonsLeft;
									break;
								}
								case WFBillonParameters.WFDeformation.HB:
								{
									--mHbBillonsLeft;
									break;
								}
								case WFBillonParameters.WFDeformation.CON:
								{
									--mConBillonsLeft;
									break;
								}
							}
							if(lDeformation==WFBillonParameters.WFDeformation.CON)
							{
								m_ConicBillonButtonRequired = true;
							}
							// create new billon
							WFBillonParameters.WFData data;
							if(m_Order != null)
								data = WFHeadrigG4Billon.GetBillon(getStation().getWoodType(), lDeformation == WFBillonParameters.WFDeformation.CON ? WFBillonParameters.WFDeformation.STD : lDeformation, lPotentialDiam, m_Order.length);
							else
								data = WFHeadrigG4Billon.GetRandomBillon(getStation().getWoodType(), lDeformation == WFBillonParameters.WFDeformation.CON ? WFBillonParameters.WFDeformation.STD : lDeformation, lPotentialDiam);
							// second parameter in deformation are we on a conic billon
							lBillon = WFHeadrigG4Billon.Create(data, lDeformation, mCutterInfo,mRootBillons,this,mCollidesNames, false);
						}
					}
                    
					//setup billon
					if(lBillon!=null)
					{
						// The new billon becomes current, is given a random starting rotation, and
						// is then announced. The announcement registers it in the in-play set and
						// the cut results.
						mBillon=lBillon;
						doRotateBillon((Single)MbRandom.Range(0,360));
						updateDivisionTexts();
					
						if(onNewBillon!=null)
						{
							onNewBillon.Invoke(lBillon);
						}
					}
					
				}
				
				// update left billons indicator
				mLeftBillonsIndicator.synchronize(mHbBillonsLeft+mStdBillonsLeft+mConBillonsLeft);	
			}
			else
			{
				MbLogger.LogWarning("No more billon to perform");
			}
		}

		public void updateDivisionTexts()
		{
			mDivisionController.updateUI ();
		}
		
		public void AddMCQError()
		{
			addManipulationError(WFCouldPerformResultCode.CPRC_MCQ_ERROR);
		}

		public void OnBillonEvacuate(WFHeadrigG4Billon billon)
		{
			// A forwarder, so outside code can raise the event. Nothing happens if no handler is
			// attached.
			onBillonEvacuate?.Invoke(billon);
		}

        public void OnScrapDestroy(WFBillonScrapComponent scrap)
        {
			onScrapDestroy?.Invoke(scrap);
        }

        protected static GameObject CreateLaser(WFSimulatorStation.WFLayout pLayout, Single pZComponent,GameObject pParent)
		{
			// A directional light whose culling mask limits it to the laser layer. Its cookie
			// texture is loaded from Resources.
			GameObject ret = MbGameObjectTools.BuildGameObject("Laser",pParent,MbAttachOptions.AO_NONE);
			Light lLight = ret.AddComponent<Light>();

			lLight.type = LightType.Directional;
			lLight.color = new Color32(15,191,53,255);
			lLight.range = 20;
			lLight.intensity = 6.4f;
			lLight.bounceIntensity = 0;
			lLight.cookieSize = 0.1f;
			lLight.cullingMask = 1 << WFConstants.C_LAYER_LASER;

			lLight.cookie = Resources.Load<Texture2D>("Laser/cookie");
			
			// Only the z coordinate comes from the caller. A layout other than the two handled
			// keeps the default pose.
			if(pLayout == WFSimulatorStation.WFLayout.LAYOUT1)
			{
				lLight.spotAngle = 2;
				ret.transform.rotation = Quaternion.Euler(63.82f, 90, 0);
				ret.transform.position = new Vector3(-5.065049f, 6.610807f, pZComponent);
			}
			else if(pLayout == WFSimulatorStation.WFLayout.LAYOUT2)
			{
				lLight.spotAngle = 4;
				ret.transform.rotation = Quaternion.Euler(44.72168f, 270, 180);
				ret.transform.position = new Vector3(2.115906f, 4.000339f, pZComponent);
			}

			return ret;
		}
	}
}
