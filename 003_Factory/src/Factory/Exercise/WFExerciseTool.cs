/*
 * Base for exercise tools. It instantiates the station's 3D prefab, aims the main camera from
 * named points in it and attaches a cabin model. It also keeps the cutter type, station,
 * manipulation error count and a map of outgoing messages. Each update passes incoming JSON input
 * events to the station; messages queued through addMessageToSend are drained by
 * getAndClearMessagesToSend. Object names carry layout and cut type tags, which parseGOName fills
 * in from the station layout and cutter type.
 */
using System.Collections.Generic;
using UnityEngine;

using Quarevo.Tools;
using Factory.Application;
using Factory.Application.Guides;
using Quarevo.Analyzer;
using Quarevo.Animations;
using Quarevo.Device;
using Quarevo.Exercise;
using Quarevo.Rendering;
using Quarevo.Logger;
using UnityEngine.Rendering;

namespace Factory.Exercise
{
    public abstract class WFExerciseTool : MbExerciseTool
    {
        /// <summary>
        /// Chooses which tag parseGOName replaces. For the cut type options, it also chooses
        /// whether the current or the opposite cut type name is used.
        /// </summary>
        public enum WFParseGONameOption
        {
            PN_LAYOUT,
            PN_CUT_TYPE,
            PN_CUT_TYPE_INV,
        }

        protected static readonly float C_DEFAULT_CAMERA_VERTICAL_FOV = 64.0f;
        protected static readonly string C_BILLBOARD_PATTERN         = "billboard";
        protected static readonly string C_CAMERA_NAME               = "camera_" + WFConstants.C_LAYOUT_TAG;
        protected static readonly string C_CAMERA_TARGET_NAME        = C_CAMERA_NAME + ".Target";
        protected static readonly string C_BILLON_SPAWN_POINT_NAME   = "spawnPoint";
        /// <summary>
        /// The constructor assigns this to RenderSettings.ambientLight, so building any tool sets
        /// the scene's ambient light to black.
        /// </summary>
        protected static readonly Color C_AMBIENT_COLOR              = new Color(0,0,0);

        protected static readonly string C_CUT_TYPE_MC = "monocoupe";
        protected static readonly string C_CUT_TYPE_BC = "bicoupe";


        protected GameObject mObject;
        protected WFWarnManipulationError mWarnManipError;
        protected MbAnimations mAnimations;
        protected WFCutterType mCutterType;
        protected WFSimulatorStation mStation;
        protected Bounds mStationBounds;
        protected int mManipErrorsCount;
        /// <summary>
        /// Keyed by message id, so a second message with the same id queued before draining
        /// replaces the first.
        /// </summary>
        protected Dictionary<int, JSONNode> mMessagesToSend;


        protected abstract List<WFBillonParameters.WFWoodType> CompatibleWoodTypes
        {
            get;
        }



        public WFExerciseTool(string pPrefabName, string pToolName, WFCutterType pCutterType, WFSimulatorStation pStation) : base(pToolName)
        {
            // The loaded prefab name is the given name, then an underscore, then the station
            // layout as text.
            mObject = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(pPrefabName + "_" + pStation.getLayout(), pToolName);
            mWarnManipError = new WFWarnManipulationError();
            mCutterType = pCutterType;
            mStation = pStation;
            mMessagesToSend = new Dictionary<int, JSONNode>();

            RenderSettings.ambientLight = C_AMBIENT_COLOR;
            // When the prefab fails to load, animations, bounds and camera setup are skipped, and
            // isValid then returns false.
            if (mObject != null)
            {
                mAnimations = new MbAnimations(mObject);
                mStationBounds = MbGameObjectTools.GetBounds(mObject);

                // Camera init
                assignCamera(Camera.main, C_DEFAULT_CAMERA_VERTICAL_FOV);

                // Temp fix for light
                MbGameObjectTools.ApplyToComponent<Renderer>((pComponent) => { pComponent.lightProbeUsage = LightProbeUsage.BlendProbes; }, mObject);
            }
            else
            {
                MbLogger.LogError("Cannot load 3D model of prefab " + pPrefabName + ".");
            }
        }

        /**
          * Allows to edit a GameObject's name with the station's layout and/or cutting mode
          */
        public string parseGOName(string pName, WFParseGONameOption pOption = WFParseGONameOption.PN_LAYOUT)
        {
            switch (pOption)
            {
                case WFParseGONameOption.PN_LAYOUT:
                    return pName.Replace(WFConstants.C_LAYOUT_TAG, mStation.getLayout().ToString());
                case WFParseGONameOption.PN_CUT_TYPE:
                    // Writes monocoupe for MONO_CUT and bicoupe for any other cutter type; the
                    // _INV option below swaps the two.
                    return pName.Replace(WFConstants.C_CUT_TYPE_TAG, mCutterType == WFCutterType.MONO_CUT ? C_CUT_TYPE_MC : C_CUT_TYPE_BC);
                case WFParseGONameOption.PN_CUT_TYPE_INV:
                    return pName.Replace(WFConstants.C_CUT_TYPE_TAG, mCutterType == WFCutterType.MONO_CUT ? C_CUT_TYPE_BC : C_CUT_TYPE_MC);
            }
            return pName;
        }

        /// <summary>
        /// Returns true unless overridden; a false return makes WFExerciseStep.onUpdate post a
        /// step-ended message. A null queue, meaning there was no cached input message, is skipped.
        /// </summary>
        public virtual bool onUpdate(Queue<string> pEvents)
        {
            if (pEvents != null) processEvents(pEvents);
            return true;
        }

        /// <summary>
        /// Logs the code, counts it, raises the warning and queues message 105 with the code's
        /// name. A second error before the messages are drained overwrites the first in the
        /// outgoing map.
        /// </summary>
        public void addManipulationError(WFCouldPerformResultCode pCode)
        {
            MbLogger.LogWarning(pCode);
            mManipErrorsCount++;
            mWarnManipError.onWarn();
            addMessageToSend(EX_MSG_MANIPULATION_ERROR.ID, EX_MSG_MANIPULATION_ERROR.BuildData(pCode.ToString()));
        }

        public int getManipulationErrorsCount()
        {
            return mManipErrorsCount;
        }

        public override bool isValid()
        {
            // Valid only when both the prefab instance and its animations exist.
            return mObject != null && Equals(mAnimations, null) == false;
        }

        public override void destroy()
        {
            MbGameObjectTools.Destroy(ref mObject);
        }

        public WFCutterType getCutterType()
        {
            return mCutterType;
        }

        public WFSimulatorStation getStation()
        {
            return mStation;
        }



        protected void processEvents(Queue<string> pEvents)
        {
            // One cache object is reused: each JSON event string is loaded into it and handed to
            // the station before the next one overwrites it.
            MbInputCache lCache = new MbInputCache();
            foreach (string pEvent in pEvents)
            {
                lCache.fromJsonString(pEvent);
                getStation().processEvents(lCache);
            }
        }

        protected virtual void assignCamera(Camera pCamera, float pFOV)
        {
            pCamera.fieldOfView = pFOV;

            string lCamName = parseGOName(C_CAMERA_NAME, WFParseGONameOption.PN_LAYOUT);
            string lCamTargetName = parseGOName(C_CAMERA_TARGET_NAME, WFParseGONameOption.PN_LAYOUT);

            // The camera and target points are found by name once the layout tag is replaced. The
            // cabin is then parented to the camera point, not to the camera itself.
            pCamera.transform.position = MbGameObjectTools.FindByName(lCamName, mObject).transform.position;
            pCamera.transform.LookAt(MbGameObjectTools.FindByName(lCamTargetName, mObject).transform.position);

            // Loading Cabin
            loadCabin(MbGameObjectTools.FindByName(lCamName, mObject).transform, MbGameObjectTools.FindByName(lCamTargetName, mObject).transform.position);
        }

        protected virtual void loadCabin(Transform pCamera, Vector3 pTarget)
        {
            GameObject lCabin = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(getCabinPrefabName(), "cabin");
            // The cabin is placed on the camera point and turned toward the target, and it moves
            // with that point.
            lCabin.transform.parent = pCamera;
            lCabin.transform.position = pCamera.position;
            lCabin.transform.LookAt(pTarget);
            MbGameObjectTools.ApplyToComponent<Renderer>((pComponent) => { pComponent.receiveShadows = false; }, lCabin);
        }

        protected virtual string getCabinPrefabName()
        {
            return WFConstants.C_CABIN_PREFAB;
        }

        public virtual void onValidatedEvent(WFAction pAction, float pValue, WFEventSender pSender)
        {
        }

        public void addMessageToSend(int pId, JSONNode pData)
        {
            // A null payload becomes an empty JSON object, so every queued message has a body.
            if (pData == null) pData = new JSONClass();
            mMessagesToSend[pId] = pData;
        }

        public Dictionary<int, JSONNode> getAndClearMessagesToSend()
        {
            // A copy is returned before clearing, so the caller keeps the messages while the tool
            // continues with an empty map.
            Dictionary<int, JSONNode> lRet = new Dictionary<int, JSONNode>(mMessagesToSend);
            mMessagesToSend.Clear();
            return lRet;
        }

        /// <summary>
        /// An unsupported type logs an error and falls back to the first compatible type. If the
        /// compatible list is empty, the station's wood type is left unchanged.
        /// </summary>
        public virtual void setExerciseWoodTypeOverride(WFBillonParameters.WFWoodType pExerciseWoodType)
        {
            if (CompatibleWoodTypes.Contains(pExerciseWoodType))
            {
                getStation().SetExerciseWoodType(pExerciseWoodType);
            }
            else
            {
                MbLogger.LogError("Exercise wood type not supported by the current tool " + pExerciseWoodType + " | " + ToString() + ". Picking the first compatible wood type");
                if (CompatibleWoodTypes.Count > 0)
                {
                    getStation().SetExerciseWoodType(CompatibleWoodTypes[0]);
                }
            }
        }
    }
}
