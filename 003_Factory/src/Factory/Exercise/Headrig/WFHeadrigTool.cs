using Factory.Application;
using Factory.Application.Guides.HUD;
using Factory.Exercise.Headrig;
using Quarevo;
using Quarevo.Animations;
using Quarevo.Configuration;
using Quarevo.Logger;
using Quarevo.Rendering;
using Quarevo.Sound;
using Quarevo.Tools;
using System.Collections.Generic;
using UnityEngine;

#region file documentation
/**
* \file WFHeadrigTool.cs
* \date 2018-04 
* \brief The Headrig exercise dedicated tool
* \remarks 
* - !! UNITY COORDINATES SYSTEM IS LEFTHANDED !! Z axis is reversed.
* - CM_CONST = value in cm.
*/
#endregion
namespace Factory.Exercise.Headrig
{
  /*!\brief The Headrig tool. */
  public class WFHeadrigTool : WFExerciseTool
  {
    /*!\brief The Headrig tool name. */
    public static readonly string C_EXO_TOOL_NAME = "HEADRIG";
    public ProvisionControllerAutopilot.WFProvisionControllerAutopilot mProvisionController;
    public DischargeAreaControllerAutopilot.WFDischargeAreaControllerAutopilot mDischargeAreaController;
    public CartRotateControllerAutopilot.WFCartRotateControllerAutopilot mCartRotateController;
    public CartClawsControllerAutopilot.WFCartClawsControllerAutopilot mCartClawsController;
    public CartCaissonControllerAutopilot.WFCartCaissonControllerAutopilot mCartCaissonController;
    public CartMoveControllerAutopilot.WFCartMoveControllerAutopilot mCartMoveController;
    public BladeControllerAutopilot.WFBladeControllerAutopilot mBladeController;
    public DivisionController.WFDivisionController mDivisionController;
    /*!\brief Cut point correction in view of computing optimal X-axis position. */
    protected static readonly float C_CUT_POINT_CORRECTION = 0.02f;

    /*!\brief Tool sound "cut". */
    protected static readonly string C_TOOL_SND_CUT = "cut";
    /*!\brief Tool sound "cartMove". */
    protected static readonly string C_TOOL_SND_CART_MOVE = "cartMove";
    /*!\brief Tool sound "cartMoveReverse". */
    protected static readonly string C_TOOL_SND_CART_MOVE_R = "cartMoveReverse";
    /*!\brief Tool sound "rotateMeca". */
    protected static readonly string C_TOOL_SND_ROTATE_MECA = "rotateMeca";
    /*!\brief Tool sound "claws". */
    protected static readonly string C_TOOL_SND_CLAWS = "claws";
    /*!\brief Tool sound "butee". */
    protected static readonly string C_TOOL_SND_BUTEE = "butee";
    /*!\brief Tool sound "buteeEjector". */
    protected static readonly string C_TOOL_SND_BUTEE_EJECTOR = "buteeEjector";

    /*!\brief Tool prefab name.  */
    protected static readonly string C_EXO_TOOL_PREFAB =
    MbConstants.C_RES_MODELS_FOLDER + "ScieDeTete/scie-de-tete";
    /*!\brief Tool animation start point name.  */
    protected static readonly string C_CUT_POINT1_NAME =
      "cutPoint1_" + WFConstants.C_LAYOUT_TAG;
    /*!\brief Tool animation end point name.  */
    protected static readonly string C_CUT_POINT2_NAME =
      "cutPoint2_" + WFConstants.C_LAYOUT_TAG;
    /*!\brief Name of the blade. */
    protected static readonly string C_LAME_NAME =
      "lame_" + WFConstants.C_CUT_TYPE_TAG + "_" + WFConstants.C_LAYOUT_TAG;

    /*!\brief Name of trash the zone process. */
    protected static readonly string C_ZONE_TRASH_NAME =
      "zoneTrash_" + WFConstants.C_LAYOUT_TAG;
    /*!\brief Name of the A zone process. */
    protected static readonly string C_ZONE_A_NAME =
      "zoneA_" + WFConstants.C_LAYOUT_TAG;
    /*!\brief Name of the F zone process. */
    protected static readonly string C_ZONE_F_NAME =
      "zoneF_" + WFConstants.C_LAYOUT_TAG;
    /*!\brief Name of the blade GI zone process. */
    protected static readonly string C_BLADE_GUIDE_NAME =
      "guideLame_" + WFConstants.C_LAYOUT_TAG;

    /*!\brief Name of the provision conveyor mesh collider parsable gameobject name. */
    protected static readonly string C_COL_PROVISION_CONVEYOR_NAME =
      MbConstants.C_MESH_COLLIDERS_PATTERN + "TapisAppro01";
    /*!\brief Name of the cart mesh collider parsable gameobject name. */
    protected static readonly string C_COL_CART_NAME =
      MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "chariot";
    /*!\brief Name of the cart rotate meca mesh collider parsable gameobject name. */
    protected static readonly string C_COL_CART_ROTATE_MECA_NAME =
      MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "organeRetournement";
    /*!\brief Name of the cart rotate meca mesh collider parsable gameobject name. */
    protected static readonly string C_COL_CART_ROTATE_CLAW_1_NAME =
      MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "bloqueur01";
    /*!\brief Name of the cart rotate meca mesh collider parsable gameobject name. */
    protected static readonly string C_COL_CART_ROTATE_CLAW_2_NAME =
      MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "bloqueur02";
    /*!\brief Name of the cart caisson 1 mesh collider parsable gameobject name. */
    protected static readonly string C_COL_CART_CAISSON_1_NAME =
      MbConstants.C_MOVABLE_BOX_COLLIDERS_PATTERN + "caisson01";
    /*!\brief Name of the cart caisson 2 mesh collider parsable gameobject name. */
    protected static readonly string C_COL_CART_CAISSON_2_NAME =
      MbConstants.C_MOVABLE_BOX_COLLIDERS_PATTERN + "caisson02";
    /*!\brief Name of the first claw mesh collider parsable gameobject name. */
    protected static readonly string C_COL_CLAW1_NAME =
      MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "griffe01";
    /*!\brief Name of the second claw mesh collider parsable gameobject name. */
    protected static readonly string C_COL_CLAW2_NAME =
      MbConstants.C_MOVABLE_MESH_COLLIDERS_PATTERN + "griffe02";
    /*!\brief Name of the evacuation conveyor 2 pattern. */
    protected static readonly string C_COL_EVAC_CONVEYOR_2_PATTERN =
      MbConstants.C_BOX_COLLIDERS_PATTERN + "tapis2_" + WFConstants.C_LAYOUT_TAG;
    /*!\brief Name of the evacuation conveyor G1 pattern. */
    protected static readonly string C_COL_EVAC_CONVEYOR_G1_PATTERN =
      MbConstants.C_BOX_COLLIDERS_PATTERN + "glissiere1_" + WFConstants.C_LAYOUT_TAG;
    /*!\brief Name of the evacuation conveyor G2 pattern. */
    protected static readonly string C_COL_EVAC_CONVEYOR_G2_PATTERN =
      MbConstants.C_BOX_COLLIDERS_PATTERN + "glissiere2_" + WFConstants.C_LAYOUT_TAG;

    /*!\brief Reference point GameObject name.  */
    protected static readonly string C_REF_POINT_NAME = "refPoint";
    /*!\brief Spawn point name.  */
    protected static readonly string C_SPAWN_POINT_NAME = "spawnPoint";

    /*!\brief Billon initial velocity in unity unit from [STATION]="C_BILLON_VELOCITY[m/s]". */
    protected static readonly float C_INITIAL_BILLON_VELOCITY = 4f;
    /*!\brief Provision conveyor speed [cm/s]. */
    protected static readonly float C_PROVIDER_CONVOYER_SPEED = 50f * WFConstants.C_CM_TO_UNITY;
    /*!\brief Evacuation conveyor speed [cm/s]. */
    protected static readonly float C_EVACUATION_CONVOYER_SPEED = 200f * WFConstants.C_CM_TO_UNITY;
    /*!\brief Lifetime of scraps in the game simulation.[s] */
    protected static readonly float C_SCRAP_LIFE_TIME_S = 10f;
    /*!\brief Scrap initial velocity [m/s]. */
    protected static readonly float S_SCRAP_INITIAL_VELOCITY = 0.8f;

    /*!\brief Evacuation conveyor animation name. */
    protected static readonly string C_EVACUATION_CONVEYOR_ANIM_NAME =
      "tapis_anim_" + WFConstants.C_LAYOUT_TAG;
    /*!\brief Evacuation conveyor animation speed */
    protected static readonly float C_EVACUATION_CONVEYOR_ANIM_SPEED = 0.57f;

    /*!\brief Provision conveyor animated object. */
    public MbAnimatedObject ProvisionConveyor { get; protected set; }
    /*!\brief Cart animated object. */
    public MbAnimatedObject Cart { get; protected set; }
    /*!\brief Claw 1 animated object. */
    public MbAnimatedObject Claw1 { get; protected set; }
    /*!\brief Claw 1 support animated object. */
    public MbAnimatedObject Claw1Support { get; protected set; }
    /*!\brief Claw 1 caisson animated object. */
    public MbAnimatedObject Claw1Caisson { get; protected set; }
    /*!\brief Claw 2 animated object. */
    public MbAnimatedObject Claw2 { get; protected set; }
    /*!\brief Claw 2 support animated object. */
    public MbAnimatedObject Claw2Support { get; protected set; }
    /*!\brief Claw 2 caisson animated object. */
    public MbAnimatedObject Claw2Caisson { get; protected set; }
    /*!\brief Butee animated object. */
    public MbAnimatedObject Butee { get; protected set; }
    /*!\brief Butee Ejector animated object. */
    public MbAnimatedObject ButeeEjector { get; protected set; }
    /*!\brief Rotate meca animated object. */
    public MbAnimatedObject RotateMeca { get; protected set; }
    /*!\brief Rotate meca animated object. */
    public MbAnimatedObject RotateMecaWheel { get; protected set; }
    /*!\brief Rotate lock 1 animated object. */
    public MbAnimatedObject RotateLock1 { get; protected set; }
    /*!\brief Rotate lock 2 animated object. */
    public MbAnimatedObject RotateLock2 { get; protected set; }
    /*!\brief Zone Trash animated object. */
    public MbAnimatedObject ZoneTrash { get; protected set; }
    /*!\brief Zone F animated object. */
    public MbAnimatedObject ZoneF { get; protected set; }
    /*!\brief Zone A animated object. */
    public MbAnimatedObject ZoneA { get; protected set; }
    /*!\brief Guide Lame animated object. */
    public MbAnimatedObject BladeGuide { get; protected set; }

    /*!\brief Root GameObject. */
    protected GameObject mRoot;
    /*!\brief Laser GameObject. */
    protected GameObject mLaser;
    /*!\brief Billons GameObject root. */
    protected GameObject mRootBillons;
    /*!\brief Scraps GameObject root. */
    protected GameObject mRootScraps;
    /*!\brief The reference point used to compute cut length. */
    protected Transform mRefPoint;
    /*!\brief The blade advancement reference position. */
    protected float mRefPointBladeZ;
    /*!\brief Cut information used when generating billons. */
    protected WFHeadrigBillon.WFCutterInfo mCutterInfo;
    /*!\brief The count of standard billons. */
    protected int mStdBillonsLeft;
    /*!\brief The count of humpbacked billons. */
    protected int mHbBillonsLeft;
    /*!\brief Current processed billon. */
    protected WFHeadrigBillon mBillon;
    /*!\brief Sounds loaded are managed by the sound manager. */
    protected MbSoundManager mSoundManager;
    /*!\brief To manage orders. */
    protected WFHeadrigConsignsManager mConsignManager;
    /*!\brief To manage Headrig division program. */
    protected WFHeadrigDivisionProgram mDivisionProgram;
    /*!\brief Names of tool colliders. */
    protected string[] mCollidesNames;
    /*!\brief Evcuation Conveyor GameObject.  */
    protected GameObject mEvacuationConveyor;
    /*!\brief Discharge zone autopilot HUD indicator. */
    protected WFAutopilotIndicator mDischargeHUDAutopilot;
    /*!\brief Claws autopilot HUD indicator. */
    protected WFAutopilotIndicator mClawsHUDAutopilot;
    /*!\brief Provision autopilot HUD indicator. */
    protected WFAutopilotIndicator mProvisionHUDAutopilot;
    /*!\brief Left Billons autopilot HUD indicator. */
    protected WFLeftBillons mLeftBillonsIndicator;
    /*!\brief The claws that handle billons. */
    protected WFClaws mClaws;
    /*!\brief The last billon cut quantity. Used to manage score as-if billon was still alive. */
    protected int mLastCutQuantity;
    /*!\brief Ref to configuration.*/
    protected MbConfiguration mConfiguration;
    /*!\brief Billons spawn point. */
    protected Vector3 mBillonSpawnPoint;

    /*!\copydoc WFExerciseTool::CompatibleWoodTypes */
    protected override List<WFBillonParameters.WFWoodType> CompatibleWoodTypes
    {
      // A new list is built on each read, so callers may change it freely.
      get
      {
        List<WFBillonParameters.WFWoodType> woodTypes = new List<WFBillonParameters.WFWoodType>();
        woodTypes.Add(WFBillonParameters.WFWoodType.PINUS_PINASTER);
        return woodTypes;
      }
    }

    /*!\brief Accessors. */
    public Vector3 getBillonSpawnPoint() { return mBillonSpawnPoint; }
    /*!\brief Accessors. */
    public float getCartInertia() { return mConfiguration.getKeyValueAsFloat("HEADRIG_3dOptions", "cartInertia"); }
    /*!\brief Accessors. */
    public float getCartDeceleration() { return mConfiguration.getKeyValueAsFloat("HEADRIG_3dOptions", "cartDeceleration"); }

    /*!\brief Default constructor.
    * \param pSoundManager The simulator sound manager.
    * \param pCutterType The cutter type to initialize the instance with.
    * \param pStation The simulator exercise station.
    * \param pConfiguration Ref to the configuration. 
    */
    public WFHeadrigTool(MbSoundManager pSoundManager, WFCutterType pCutterType, WFSimulatorStation pStation, MbConfiguration pConfiguration)
      : base(C_EXO_TOOL_PREFAB, C_EXO_TOOL_NAME, pCutterType, pStation)
    {
      mConfiguration = pConfiguration;

      // Root
      mRoot = MbGameObjectTools.BuildGameObject("XRoot");
      mRootScraps = MbGameObjectTools.BuildGameObject("Scraps", mRoot);
      mRootBillons = MbGameObjectTools.BuildGameObject("Billons", mRoot);

      mSoundManager = pSoundManager;

      //To manage division program
      mDivisionProgram = new WFHeadrigDivisionProgram(pStation.getSawTickness());

      //To manage orders
      mConsignManager = new WFHeadrigConsignsManager();

      //Evacaution conveyor
      mEvacuationConveyor = MbGameObjectTools.FindByName(parseGOName(C_EVACUATION_CONVEYOR_ANIM_NAME, WFParseGONameOption.PN_LAYOUT), mObject);
      // int.MaxValue stands for "no billon finished yet" until the first billon leaves the update.
      mLastCutQuantity = int.MaxValue;

      //Billon spawn point
      mBillonSpawnPoint = MbGameObjectTools.FindByName(C_BILLON_SPAWN_POINT_NAME, mObject).transform.position;

      // Animated objects 
      ProvisionConveyor = new MbAnimatedObject("Tapis Appro");
      Cart = new MbAnimatedObject("Chariot", "chariot");
      Claw1 = new MbAnimatedObject("Griffe 1", "griffe01");
      Claw1Support = new MbAnimatedObject("Support griffe 1", "supportGriffe01");
      Claw1Caisson = new MbAnimatedObject("Caisson 1", "caisson01");
      Claw2 = new MbAnimatedObject("Griffe 2", "griffe02");
      Claw2Support = new MbAnimatedObject("Support griffe 2", "supportGriffe02");
      Claw2Caisson = new MbAnimatedObject("Caisson 2", "caisson02");
      Butee = new MbAnimatedObject("Butee");
      ButeeEjector = new MbAnimatedObject("Sous-element butee");
      RotateMeca = new MbAnimatedObject("Element de retournement", "organeRetournement");
      RotateMecaWheel = new MbAnimatedObject("Roulettes Element de retournement");
      RotateLock1 = new MbAnimatedObject("Bloqueur 1", "bloqueur01");
      RotateLock2 = new MbAnimatedObject("Bloqueur 2", "bloqueur02");
      ZoneTrash = new MbAnimatedObject("Zone Trash", parseGOName(C_ZONE_TRASH_NAME, WFParseGONameOption.PN_LAYOUT));
      ZoneF = new MbAnimatedObject("Zone F", parseGOName(C_ZONE_F_NAME, WFParseGONameOption.PN_LAYOUT));
      ZoneA = new MbAnimatedObject("Zone A", parseGOName(C_ZONE_A_NAME, WFParseGONameOption.PN_LAYOUT));
      BladeGuide = new MbAnimatedObject("Guide Lame", parseGOName(C_BLADE_GUIDE_NAME, WFParseGONameOption.PN_LAYOUT));

      ProvisionConveyor.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      Cart.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      Claw1.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      Claw1Support.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      Claw1Caisson.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      Claw2.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      Claw2Support.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      Claw2Caisson.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      Butee.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      ButeeEjector.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      RotateMeca.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      RotateMecaWheel.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      RotateLock1.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      RotateLock2.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      ZoneTrash.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      ZoneF.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      ZoneA.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);
      BladeGuide.initialize(mAnimations, WFConstants.C_UNITY_TO_CM);

      //Init blade even if it's not used for cutting
      mAnimations.getAnimation("Saw").play(1f);

      //Cut points
      Transform tTransform1 = MbGameObjectTools.FindByName(parseGOName(C_CUT_POINT1_NAME, WFParseGONameOption.PN_LAYOUT), mObject).transform;
      Transform tTransform2 = MbGameObjectTools.FindByName(parseGOName(C_CUT_POINT2_NAME, WFParseGONameOption.PN_LAYOUT), mObject).transform;
      // The two cut points are moved 0.02 toward each other along their own local X axis
      // (Translate works in self space by default). Their positions are read only after this
      // shift, so the laser, the blade Z reference and all cut planes use the corrected points.
      tTransform1.Translate(new Vector3(C_CUT_POINT_CORRECTION, 0, 0));
      tTransform2.Translate(new Vector3(-C_CUT_POINT_CORRECTION, 0, 0));
      Vector3 tCutPoint1 = tTransform1.position;
      Vector3 tCutPoint2 = tTransform2.position;

      // Create the laser
      mLaser = WFHeadrigTool.CreateLaser(pStation.getLayout(), tCutPoint1.z, mRoot);
      // Ignore the layer Laser in lasers colliders
      MbGameObjectTools.SetLayer(WFConstants.C_LAYER_LASER,
        MbGameObjectTools.FindByName(parseGOName("tapis_support_" + WFConstants.C_LAYOUT_TAG, WFParseGONameOption.PN_LAYOUT), mObject));
      MbGameObjectTools.SetLayer(WFConstants.C_LAYER_LASER,
        MbGameObjectTools.FindByName("chariot", mObject));

      // The billon root is placed at the spawn point's world transform, so new billons appear
      // relative to it.
      MbTransform.World(MbGameObjectTools.FindByName(WFHeadrigTool.C_SPAWN_POINT_NAME, mObject)).setWorld(mRootBillons);

      //Reference point
      mRefPoint = MbGameObjectTools.FindByName(WFHeadrigTool.C_REF_POINT_NAME, mObject).transform;
      // The blade reference Z comes from the corrected cut point 1. It is the same Z as the laser
      // source and the cut plane, so the distance display and the real cut stay in agreement.
      mRefPointBladeZ = tCutPoint1.z;

      // The rotate meca collider mesh is replaced by a generated cube of fixed size. Billon
      // contact against this part therefore uses that box, not the model mesh.
      MbGameObjectTools.FindByName(WFHeadrigTool.C_COL_CART_ROTATE_MECA_NAME, mObject).GetComponent<MeshCollider>().sharedMesh =
        MbMeshTools.BuildCube(new Vector3(0.3f, 0.1f, 2f), 0.09f);

      //Cutter info
      mCutterInfo = new WFHeadrigBillon.WFCutterInfo();
      mCutterInfo.mCutterType = pCutterType;
      mCutterInfo.mHalfSawThickness = pStation.getHalfSawTickness() * WFConstants.C_MM_TO_UNITY;
      // The cut plane faces -Z (Unity is left-handed) and passes through cut point 1. Its
      // thickness is the full saw thickness, converted from mm to Unity units.
      mCutterInfo.mCutPlane = new MbPlane(new Vector3(0, 0, -1), tCutPoint1, pStation.getSawTickness() * WFConstants.C_MM_TO_UNITY);
      // The start and end detector planes face opposite X directions at the two cut points. This
      // lets a cut be detected from where the billon enters to where it leaves.
      mCutterInfo.mCutStartDetectorPlane = new MbPlane(new Vector3(-1, 0, 0), tCutPoint1, 0f);
      mCutterInfo.mCutEndDetectorPlane = new MbPlane(new Vector3(1, 0, 0), tCutPoint2, 0f);
      mCutterInfo.mRootScraps = mRootScraps;
      // Scraps start out against the cut plane normal, so they move along +Z at 0.8 per second.
      mCutterInfo.mScrapInitialVelocity = -mCutterInfo.mCutPlane.getNormal() * WFHeadrigTool.S_SCRAP_INITIAL_VELOCITY;
      mCutterInfo.mEvacuationConveyorSpeed = C_EVACUATION_CONVOYER_SPEED;
      mCutterInfo.mScrapLifeTimeS = C_SCRAP_LIFE_TIME_S;
      mCutterInfo.mScrapBoundsStation = mStationBounds;
      // Bounds is a struct, so this expands only the copy held by the cutter info and leaves
      // mStationBounds as it was. Scraps are bounded by a box 4 units larger than the station.
      mCutterInfo.mScrapBoundsStation.Expand(4f);
      mCutterInfo.mScrapColliderNames = new string[1] {
        parseGOName(C_COL_EVAC_CONVEYOR_2_PATTERN, WFParseGONameOption.PN_LAYOUT)
      };

      //Create Evacuation conveyor colliders
      MbGameObjectTools.SetLayer(WFConstants.C_LAYER_EVACUATION_CONVEYOR,
        MbGameObjectTools.FindByName(parseGOName(C_COL_EVAC_CONVEYOR_2_PATTERN, WFParseGONameOption.PN_LAYOUT), mObject));
      MbGameObjectTools.SetLayer(WFConstants.C_LAYER_EVACUATION_CONVEYOR,
        MbGameObjectTools.FindByName(parseGOName(C_COL_EVAC_CONVEYOR_G1_PATTERN, WFParseGONameOption.PN_LAYOUT), mObject));
      MbGameObjectTools.SetLayer(WFConstants.C_LAYER_EVACUATION_CONVEYOR,
        MbGameObjectTools.FindByName(parseGOName(C_COL_EVAC_CONVEYOR_G2_PATTERN, WFParseGONameOption.PN_LAYOUT), mObject));

      //Create tool cutter collider (mainly for scraps)
      string tLameName = parseGOName(C_LAME_NAME, WFParseGONameOption.PN_LAYOUT);
      // The blade name is parsed in two steps, first the layout tag and then the cut-type tag. The
      // inverse cut type selects the other blade, whose renderer is hidden below.
      string tLame = parseGOName(tLameName, WFParseGONameOption.PN_CUT_TYPE);
      ((Collider)MbGameObjectTools.FindByName(tLame, mObject).AddComponent<BoxCollider>()).isTrigger = true;
      //Remove visuals
      MbGameObjectTools.SetRendererEnabled(MbGameObjectTools.FindByName(parseGOName(tLameName, WFParseGONameOption.PN_CUT_TYPE_INV), mObject), false);

      //Collides names sorted following WFHeadrigBillonCollideState. 
      mCollidesNames = new string[MbEnumTools.GetValuesCount<WFHeadrigBillonCollideState.WFEntry>()];
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_PROVISION_CONVEYOR] = WFHeadrigTool.C_COL_PROVISION_CONVEYOR_NAME;
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_CART] = WFHeadrigTool.C_COL_CART_NAME;
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_CART_ROTATE_MECA] = WFHeadrigTool.C_COL_CART_ROTATE_MECA_NAME;
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_CART_ROTATE_CLAW_2] = WFHeadrigTool.C_COL_CART_ROTATE_CLAW_2_NAME;
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_CART_ROTATE_CLAW_1] = WFHeadrigTool.C_COL_CART_ROTATE_CLAW_1_NAME;
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_CART_CAISSON_1] = WFHeadrigTool.C_COL_CART_CAISSON_1_NAME;
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_CART_CAISSON_2] = WFHeadrigTool.C_COL_CART_CAISSON_2_NAME;
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_CART_CLAW_1] = WFHeadrigTool.C_COL_CLAW1_NAME;
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_CART_CLAW_2] = WFHeadrigTool.C_COL_CLAW2_NAME;
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_LAME] = tLame;
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_EVACUATION_CONVEYOR] =
        parseGOName(C_COL_EVAC_CONVEYOR_2_PATTERN, WFParseGONameOption.PN_LAYOUT);
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_EVACUATION_CONVEYOR_G1] =
        parseGOName(C_COL_EVAC_CONVEYOR_G1_PATTERN, WFParseGONameOption.PN_LAYOUT);
      mCollidesNames[(int)WFHeadrigBillonCollideState.WFEntry.C_EVACUATION_CONVEYOR_G2] =
        parseGOName(C_COL_EVAC_CONVEYOR_G2_PATTERN, WFParseGONameOption.PN_LAYOUT);

      //Animate evacuation conveyor spires
      MbDelegateComponent tDelegate = MbDelegateComponent.Add(mEvacuationConveyor, "EvcuationConveyorAutoAnim");
      // Scrolls the conveyor texture each frame at 0.57 UV per second. The step is scaled by
      // deltaTime so the speed does not depend on frame rate. Reading .material gives this
      // renderer its own material instance.
      tDelegate.setUpdateDelegate(delegate(MbDelegateComponent pThis)
      {
        Vector2 tOffset = mEvacuationConveyor.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
        tOffset.x -= C_EVACUATION_CONVEYOR_ANIM_SPEED * Time.deltaTime;//-=c'est une soustraction pas une minoration
        mEvacuationConveyor.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", tOffset);
      });

      //Collides names sorted following WFClawsCollideState. 
      string[] tClawsCollideNames = new string[MbEnumTools.GetValuesCount<WFClawCollideState.WFEntry>()];
      tClawsCollideNames[(int)WFClawCollideState.WFEntry.C_LAME] = tLame;

      //Claws
      mClaws = new WFClaws(
        MbGameObjectTools.FindByName(C_COL_CLAW1_NAME, mAnimations.getRootObject()),
        MbGameObjectTools.FindByName(C_COL_CLAW2_NAME, mAnimations.getRootObject()),
        tClawsCollideNames
        );

      // Autopilots
      mProvisionController = new ProvisionControllerAutopilot.WFProvisionControllerAutopilot(this);
      mDischargeAreaController = new DischargeAreaControllerAutopilot.WFDischargeAreaControllerAutopilot(this);
      mCartRotateController = new CartRotateControllerAutopilot.WFCartRotateControllerAutopilot(this);
      mCartClawsController = new CartClawsControllerAutopilot.WFCartClawsControllerAutopilot(this);
      mCartCaissonController = new CartCaissonControllerAutopilot.WFCartCaissonControllerAutopilot(this);
      mCartMoveController = new CartMoveControllerAutopilot.WFCartMoveControllerAutopilot(this);
      mBladeController = new BladeControllerAutopilot.WFBladeControllerAutopilot(this);
      //Division
      mDivisionController = new CartCaissonControllerAutopilot.WFDivisionControllerAutopilot(this, mDivisionProgram);

      //If someone runs the game while another one is already connected... Need resync.
      addMessageToSend(EX_MSG_UPDATE_DEVICE_BINDINGS.ID, EX_MSG_UPDATE_DEVICE_BINDINGS.BuildData(getStation().getDeviceBindings(), null));
    }

    /*!\brief Show buttons following discharge area state (yes, they are dynamics).
    * \param pArea State of left or right discharge area.
    */
    public void updateZoneSelectionDivisionUI(DischargeAreaController.WFDischargeAreaZoneState pArea)
    {
      WFDeviceBindings.WFDivisionBindings tBindings = mStation.getDeviceBindings().Division;
      List<WFUIDivisionLayerState> tLayersState = new List<WFUIDivisionLayerState>();

      for (int i = 0; i < tBindings.Count; i++)
      {
        WFUIDivisionLayerState tLayerState = new WFUIDivisionLayerState(i);
        // For each binding layer, a zone button is marked active only when it matches the current
        // discharge area.
        tLayerState.addFromBindings(tBindings, pArea == DischargeAreaController.WFDischargeAreaZoneState.DAZS_1, WFAction.ACT_SELECT_ZONE_F);
        tLayerState.addFromBindings(tBindings, pArea == DischargeAreaController.WFDischargeAreaZoneState.DAZS_2, WFAction.ACT_SELECT_ZONE_A);
        tLayerState.addFromBindings(tBindings, pArea == DischargeAreaController.WFDischargeAreaZoneState.DAZS_TRASH, WFAction.ACT_SELECT_ZONE_TRASH);
        // Layers with no zone buttons are left out. If no layer has any, no message is sent.
        if (tLayerState.Buttons.Count > 0)
          tLayersState.Add(tLayerState);
      }

      if (tLayersState.Count > 0) // no need to send the message if no buttons
      {
        WFUIDivisionState tUIState = new WFUIDivisionState(tLayersState);
        addMessageToSend(EX_MSG_TO_UI_SET_DIVISION_BUTTON_STATE.ID, EX_MSG_TO_UI_SET_DIVISION_BUTTON_STATE.BuildData(tUIState));
      }
    }

    /*!\copydoc WFExerciseTool::onUpdate(WFEvent[]) */
    public override bool onUpdate(Queue<string> pEvents)
    {
      //Movements
      if (mBillon != null)
      {
        // The base update and all autopilots run only while a billon exists.
        base.onUpdate(pEvents);
        //Autopilots
        mProvisionController.update();
        mDischargeAreaController.update();
        mDivisionController.update();

        mCartClawsController.update();
        mCartRotateController.update();
        mCartCaissonController.update();
        mCartMoveController.update();
        mBladeController.update();
      }

      //Cuts management
      if (mBillon != null && mBillon.isValid())
      {
        //Clear division program if needed
        if ((!mBillon.isLocked()) && (mDivisionProgram.getCommandsQuantity() > 0))
        {
          mDivisionProgram.clear();
        }

        // The reference flag is read before update(), because a cut performed in that update may
        // set it. Not having it beforehand marks the first cut.
        bool tHasRef = mBillon.hasCutReference();
        if (mBillon.update(getRefDistanceMM()))
        {
          //Update division program if it's the first cut
          mDivisionProgram.onCutStepPerformed(!tHasRef);

          //Manage orders count
          if (mConsignManager.hasActiveStep())
          {
            WFHeadrigConsignStep tStep = mConsignManager.getActiveStep();
            // A real cut consumes the active step only if that step is neither evacuation nor
            // rotation-only. A cut during an evacuation step is not counted.
            if (!tStep.isEvacuation() && !tStep.isRotationOnly())
            {
              //Unstack piles
              mConsignManager.unstackStep();
            }
            //Check error : we want to rotate but the kind of cut isn't matching.
            else if (tStep.isRotationOnly())
            {
              MbLogger.LogWarning("A cut has been done but a rotation was expected");
              addManipulationError(WFCouldPerformResultCode.CPRC_CUT_DONE_AND_ROTATION_EXPECTED);
            }
          }
        }
        //Update division information displays
        updateDivisionTexts();

        //Play cut sound
        if (getProcessedBillon().isCutting())
          mSoundManager.getSound(C_TOOL_SND_CUT).play();
        else
          mSoundManager.getSound(C_TOOL_SND_CUT).stop();
      }
      //No billon or obsolete billon, spawn a new billon
      else
      {
        // The cut quantity is saved before the billon may be destroyed, so the score can still
        // read it afterwards.
        if (mBillon != null)
        {
          mLastCutQuantity = mBillon.getCutQuantity();
        }

        if (mBillon != null && mBillon.isObsolete())
        {
          mBillon.destroy();
        }

        // A new billon is spawned as soon as one is still owed, whether the previous billon was
        // destroyed or not.
        if (hasBillonsToPerform())
        {
          generateBillon();
        }
        //Destroyed and empty stack -> FINISHED
        else if (mBillon != null && mBillon.getGameObject() == null)
        {
          return false;
        }
      }

      return true;
    }

    /*!\brief Accessor to last billon cut quantity, even is billon is dead.
    * \return Last cut quantity.
    */
    public int getLastBillonCutQuantity()
    {
      return mLastCutQuantity;
    }

    /*!\copydoc WFExerciseTool::destroy() */
    public override void destroy()
    {
      MbGameObjectTools.Destroy(ref mRoot);
      mClawsHUDAutopilot.destroy();
      mDischargeHUDAutopilot.destroy();
      mProvisionHUDAutopilot.destroy();
      mLeftBillonsIndicator.destroy();
      base.destroy();
    }

    /*!\copydoc WFExerciseTool::onValidatedEvent() */
    public override void onValidatedEvent(WFAction pAction, float pValue, WFEventSender pSender)
    {
      base.onValidatedEvent(pAction, pValue, pSender);
      if (pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
        pAction == WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
        pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV ||
        pAction == WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD ||
        pAction == WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV ||
        pAction == WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD ||
        pAction == WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD_INV
        )
      {
        // A caisson moved by hand, part way through its travel with a nonzero value, loses the
        // division reference. Autopilot moves and the internal all-caissons action are excluded.
        if (pValue != 0 && !Claw1Caisson.Animation.isAtEnd() && !Claw1Caisson.Animation.isAtStart() &&
          !mCartCaissonController.isAutopilotEnabled() && pAction != WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD)
        {
          WFHeadrigBillon tBillon = getProcessedBillon();
          // This counts as an error only if a reference and a program existed. The reference and
          // program are reset in every case.
          if (tBillon != null && tBillon.hasCutReference() && getDivisionProgram().getCommandsQuantity() > 0)
            addManipulationError(WFCouldPerformResultCode.CPRC_MOVED_CAISSON_AND_LOOSING_DIVISION_REFERENCE);
          if (tBillon != null)
            tBillon.resetCutReference();
          getDivisionProgram().clear();
          updateDivisionTexts();
        }
      }
      else if (pAction == WFAction.ACT_CART_CHANGE_SPEED_INV)
      {
        if (pValue != 0 && !Cart.Animation.isAtEnd() && !Cart.Animation.isAtStart())
          mSoundManager.getSound(C_TOOL_SND_CART_MOVE).play();
        else
          mSoundManager.getSound(C_TOOL_SND_CART_MOVE).stop();
      }
      else if (pAction == WFAction.ACT_CART_CHANGE_SPEED)
      {
        if (pValue != 0 && !Cart.Animation.isAtEnd() && !Cart.Animation.isAtStart())
          mSoundManager.getSound(C_TOOL_SND_CART_MOVE_R).play();
        else
          mSoundManager.getSound(C_TOOL_SND_CART_MOVE_R).stop();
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
        pAction == WFAction.ACT_CART_CLAW_2_TOGGLE
        )
      {
        mSoundManager.getSound(C_TOOL_SND_CLAWS).play();
      }
      else if (pAction == WFAction.ACT_BUTEE_CLOSE ||
        pAction == WFAction.ACT_BUTEE_OPEN ||
        pAction == WFAction.ACT_BUTEE_TOGGLE)
      {
        mSoundManager.getSound(C_TOOL_SND_BUTEE).play();
      }
      else if (pAction == WFAction.ACT_BUTEE_EJECTOR_CLOSE ||
        pAction == WFAction.ACT_BUTEE_EJECTOR_OPEN ||
        pAction == WFAction.ACT_BUTEE_EJECTOR_TOGGLE)
      {
        mSoundManager.getSound(C_TOOL_SND_BUTEE_EJECTOR).play();
      }
      else if (pAction == WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CW ||
        pAction == WFAction.ACT_ANALOG_CART_TRUNK_ROTATE_CCW)
      {
        // The rotate sound plays while the analog input is nonzero and stops at zero.
        if (pValue != 0)
          mSoundManager.getSound(C_TOOL_SND_ROTATE_MECA).play();
        else
          mSoundManager.getSound(C_TOOL_SND_ROTATE_MECA).stop();
      }
    }

    /*!\brief Set a filter to consign chosen from stack.
    * \param pFilter Cutting catgory or layer.
    * \details Set an empty string no filter.
    */
    public void setConsignFilter(string pFilter)
    {
      //Filter chosen
      mConsignManager.setConsignFilter(pFilter);
    }

    /*!\brief Accessor to the headrig consigns manager. */
    public WFHeadrigConsignsManager getConsignManager() { return mConsignManager; }
    /*!\brief Accessor to sound manager. */
    public MbSoundManager getSoundManager() { return mSoundManager; }
    /*!\brief Accessor to the diwiosn program. */
    public WFHeadrigDivisionProgram getDivisionProgram() { return mDivisionProgram; }

    /*!\brief Set the lighted line visibility.
    * \param pStatus True to show the lighted line, false otherwise.
    */
    public void setLaserVisibility(bool pStatus)
    {
      //Laser light beam
      if (mLaser != null)
        mLaser.SetActive(pStatus);
    }

    /*!\brief Set the count of billons to be cut.
    * \param pCount The count.
    */
    public void setStandardBillonCount(int pCount)
    {
      mStdBillonsLeft = pCount;
    }

    /*!\brief Set the count of billons to be cut.
    * \param pCount The count.
    */
    public void setHumpbackBillonCount(int pCount)
    {
      mHbBillonsLeft = pCount;
    }


    /*!\brief Set provision autopilot.
    * \param pEnable True to enable autopilot, false otherwise.
    */
    public void setAutoProvision(bool pEnable)
    {
      mProvisionController.enableAutopilot(pEnable);
      // A new indicator is built on each call. destroy() calls destroy() on the last one.
      mProvisionHUDAutopilot = new WFProvisionAutopilotIndicator(pEnable);
    }

    /*!\brief Set claws autopilot.
    * \param pEnable True to enable autopilot, false otherwise.
    */
    public void setAutoClaws(bool pEnable)
    {
      // The claws autopilot switches rotate, claws, caissons and division together.
      mCartRotateController.enableAutopilot(pEnable);//Rotate
      mCartClawsController.enableAutopilot(pEnable);//Claws
      mCartCaissonController.enableAutopilot(pEnable);//Caissons
      mDivisionController.enableAutopilot(pEnable);//Division
      mClawsHUDAutopilot = new WFClawsAutopilotIndicator(pEnable);
    }

    /*!\brief Set the move autopilot.
    * \param pEnable True to enable autopilot, false otherwise.
    */
    public void setAutoMove(bool pEnable)
    {
      mCartMoveController.enableAutopilot(pEnable);
    }

    /*!\brief Set the discharge autopilot.
    * \param pEnable True to enable autopilot, false otherwise.
    */
    public void setAutoDischarge(bool pEnable)
    {
      mDischargeAreaController.enableAutopilot(pEnable);
      mDischargeHUDAutopilot = new WFDischargeAutopilotIndicator(pEnable);
    }

    /*!\brief Set the blade guide up/down autopilot.
    * \param pEnable True to enable autopilot, false otherwise.
    */
    public void setAutoBladeGuide(bool pEnable)
    {
      mBladeController.enableAutopilot(pEnable);
    }

    /*!\brief Tell is blade guide is up. */
    public bool isBladeGuideUp()
    {
      return mBladeController.isGuideUp();
    }

    /*!\brief Tell is blade guide is down. */
    public bool isBladeGuideDown()
    {
      return mBladeController.isGuideDown();
    }

    /*!\brief Tell if trunk rotator is down and ready to receive a billon. */
    public bool isRotateMecaDown()
    {
      if (RotateMeca.Animation.isAtStart())
      {
        return true;
      }
      return false;
    }

    /*!\brief Tell if claws are down and ready to receive a billon. */
    public bool areClawsRotateMecaDown()
    {
      // Only lock 1 is checked; lock 2 is assumed to move with it.
      if (RotateLock1.Animation.isAtStart())
      {
        return true;
      }
      return false;
    }

    /*!\brief Tell if claws and trunk are down and ready to receive a billon. */
    public bool areAllRotateMecaDown()
    {
      if (isRotateMecaDown() && areClawsRotateMecaDown())
        return true;
      return false;
    }

    /*!\brief Check if one of the claws intersects the blade.
    * \return true if a claw intersects the blade.
    */
    public bool isClawsCollideLame()
    {
      if (mClaws.isClaw1IntersectLame() || mClaws.isClaw2IntersectLame())
        return true;
      return false;
    }

    /*!\brief Check if cart claws are 2mm gross than it is supposed to be. */
    public bool isClawsHorizontalPosStrong()
    {
      return mCartCaissonController.isClawsHorizontalPosStrong();
    }

    /*!\brief Return cart position. */
    public Vector3 getCartPosition()
    {
      return Cart.Object.transform.position;
    }

    /*!\brief The cart speed in cm/s. */
    public float getCartSpeed()
    {
      return mCartMoveController.getSpeed(getCartSpeedUnit());
    }

    /*!\brief Get cart speed unit. */
    public WFConstants.SpeedUnit getCartSpeedUnit()
    {
      return WFConstants.SpeedUnit.CM_S;
    }

    /*!\brief Tell if caisson is strengthen if cart claws are not. */
    public bool isCaissonShifted()
    {
      return mCartCaissonController.isShifted();
    }

    /*!\brief Computes the distance in mm between the reference point and the blade advancement axis. */
    public float getRefDistanceMM()
    {
      // Distance from the reference point to the blade face, in millimetres. The Z gap is
      // converted to mm and half the saw thickness is taken off, because mRefPointBladeZ lies on
      // the blade axis. Example: a 100 mm gap with a 4 mm saw gives 100 - 2 = 98 mm.
      return (mRefPointBladeZ - mRefPoint.position.z) * WFConstants.C_UNITY_TO_MM - mStation.getHalfSawTickness();
    }

    /*!\brief Accessor to the orientation distance. */
    public float getBillonOrientationError()
    {
      if (mBillon != null && mConsignManager.hasActiveStep())
        return mBillon.getOrientationError(mConsignManager.getActiveStep());
      return 0;
    }

    /*!\brief Request the current billon rotation begin. */
    public void beginRotateBillon()
    {
      mBillon.beginRotate();
    }

    /*!\brief Proceed to current billon rotation (incremental step). */
    public void doRotateBillon(float pAngle)
    {
      mBillon.doRotate(pAngle);
    }

    /*!\brief Request the current billon rotation end. */
    public void endRotateBillon()
    {
      mBillon.endRotate();
    }

    /*!\brief Request provision conveyor to begin move. */
    public void startProvisionConveyor()
    {
      if (mBillon != null)
        mBillon.beginProvisionConveyorMove();
    }

    /*!\brief Request provision conveyor to stop move. */
    public void stopProvisionConveyor()
    {
      if (mBillon != null)
        mBillon.endProvisionConveyorMove();
    }

    /*!\brief Accessor to process*/
    public WFHeadrigBillon getProcessedBillon()
    {
      return mBillon;
    }

    /*!\brief Check if remains billons to generate. */
    public bool hasBillonsToPerform()
    {
      // Any nonzero count means billons remain.
      return ((mHbBillonsLeft != 0) ||
        (mStdBillonsLeft != 0)
        );
    }

    /*!\brief Generate a random billon. */
    protected void generateBillon()
    {
      // The indicator is created lazily on the first spawn. destroy() expects it to exist by then.
      if (mLeftBillonsIndicator == null)
      {
        mLeftBillonsIndicator = new WFLeftBillons();
      }
      if (hasBillonsToPerform())
      {
        //Select one order
        mConsignManager.selectConsign();

        //Clear preceding division program (last script)
        mDivisionProgram.clear();

        WFBillonParameters.WFDiameter tBillonDiameter = mConsignManager.getActiveConsignDiameter();

        // Range(0, 100) on ints yields 0 to 99, so "> 50" picks the humpbacked kind 49 times in
        // 100.
        int tBillonDeformation = (MbRandom.Range(0, 100) > 50) ? 1 : 0;
        WFHeadrigBillon tBillon = null;
        // The standard kind is used when it was drawn, or when humpbacked was drawn but none
        // remain. The branch below mirrors this, so one kind fills in once the other runs out.
        if (((mStdBillonsLeft != 0) && (tBillonDeformation == 0)) ||
          ((mHbBillonsLeft == 0) && (tBillonDeformation == 1) && (mStdBillonsLeft != 0))
          )
        {
          mStdBillonsLeft--;
          //Generate a UNDEFORMED billon
          tBillon = WFHeadrigBillon.Create(getStation().getWoodType(),
            WFBillonParameters.WFDeformation.STD,
            tBillonDiameter,
            mCutterInfo,
            WFHeadrigTool.C_INITIAL_BILLON_VELOCITY,
            mRootBillons,
            Claw1Caisson.Object,
            mCollidesNames,
            WFHeadrigTool.C_PROVIDER_CONVOYER_SPEED);
        }
        else if (((mHbBillonsLeft != 0) && (tBillonDeformation == 1)) ||
          ((mStdBillonsLeft == 0) && (tBillonDeformation == 0) && (mHbBillonsLeft != 0))
          )
        {
          mHbBillonsLeft--;
          //Generate a DEFORMED billon
          tBillon = WFHeadrigBillon.Create(getStation().getWoodType(),
            WFBillonParameters.WFDeformation.HB,
            tBillonDiameter,
            mCutterInfo,
            WFHeadrigTool.C_INITIAL_BILLON_VELOCITY,
            mRootBillons,
            Claw1Caisson.Object,
            mCollidesNames,
            WFHeadrigTool.C_PROVIDER_CONVOYER_SPEED);
        }

        // tBillon stays null only if both counts are zero, which hasBillonsToPerform already
        // excludes.
        if (tBillon != null)
        {
          // mBillon must be assigned before doRotateBillon, because that method acts on mBillon.
          mBillon = tBillon;

          //Random rotation
          doRotateBillon(MbRandom.Range(0, 360));

          //If provision tape moves, autostart the newly born billon
          if (mProvisionController.isOn())
            mBillon.beginProvisionConveyorMove();

          //Update division information displays
          updateDivisionTexts();
        }

        // The indicator shows the total still to spawn, after this billon's count has been
        // decremented.
        mLeftBillonsIndicator.synchronize(mHbBillonsLeft + mStdBillonsLeft);
      }
      else
      {
        MbLogger.LogWarning("No more billon to perform");
      }
    }

    /*!\brief Refresh division texts. */
    public void updateDivisionTexts()
    {
      mDivisionController.updateUI();
    }

    /*!\brief Create a laser GameObject.
    * \param pLayout Simulator station layout.
    * \param pZComponent The Z position of the source.
    * \param pParent GameObject parent.
    * \return The laser GameObject.
    */
    protected static GameObject CreateLaser(WFSimulatorStation.WFLayout pLayout, float pZComponent, GameObject pParent)
    {
      //Light with "cookie" filter
      GameObject tLaser = MbGameObjectTools.BuildGameObject("Laser", pParent);
      Light tLaserLight = tLaser.AddComponent<Light>();
      tLaserLight.type = LightType.Directional;
      tLaserLight.color = new Color32(15, 191, 53, 255);
      tLaserLight.range = 20;
      tLaserLight.intensity = 6.4f;
      tLaserLight.bounceIntensity = 0;
      tLaserLight.cookieSize = 0.1f;
      // The laser lights only the laser layer. That is why the conveyor support and the cart are
      // put on that layer in the constructor.
      tLaserLight.cullingMask = 1 << WFConstants.C_LAYER_LASER;
      tLaserLight.cookie = (Texture)Resources.Load<Texture2D>("Laser/cookie");
      //Layout specific parameters
      if (pLayout == WFSimulatorStation.WFLayout.LAYOUT1)
      {
        tLaserLight.spotAngle = 2;
        tLaser.transform.rotation = Quaternion.Euler(63.82f, 90, 0);
        // The source sits at the blade Z, so the projected line marks the cut.
        tLaser.transform.position = new Vector3(-5.065049f, 6.610807f, pZComponent);
      }
      else if (pLayout == WFSimulatorStation.WFLayout.LAYOUT2)
      {
        tLaserLight.spotAngle = 4;
        tLaser.transform.rotation = Quaternion.Euler(44.72168f, 270, 180);
        tLaser.transform.position = new Vector3(2.115906f, 4.000339f, pZComponent);
      }
      return tLaser;
    }
  }
}
