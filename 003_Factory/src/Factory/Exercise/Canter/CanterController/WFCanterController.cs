/*
 * Drives the main canter machine of the chain: a conveyor animation carries billons through it,
 * while three jaw sets and a rotation stage animate toward positions picked from the billon's
 * diameter. Validated actions reach onValidatedEventImpl and switch between automatic mode
 * (conveyor at a fixed speed) and manual mode, select the element, jog the conveyor, rotate
 * billons or clear cell incidents. Each update advances only the first billon in
 * mProcessingBillons and moves it to mProcessedBillons once it is no longer processed. Both lists
 * count toward capacity until removeBillon destroys the entry. The constructor looks up named
 * animations, anchor points and sounds from the tool, then calls start().
 */
using System;
using System.Collections.Generic;
using Factory.Application;
using UnityEngine;
using Factory.Exercise.Canter.Element;
using Quarevo.Rendering;
using Quarevo.Animations;
using Quarevo.Logger;
using Quarevo.Sound;

namespace Factory.Exercise.Canter.CanterController
{
    // classic canter machining king
    public class WFCanterController : WFExerciseAController<WFCanterTool>, WFICanterChainElement
    {
        /// <summary>
        /// True while the conveyor is under manual analog control; false while start() has it
        /// running at the fixed automatic speed.
        /// </summary>
        protected bool mManualMode;
        /// <summary>
        /// Set by the select actions in onValidatedEventImpl; element start/stop and conveyor
        /// jogging act only while it is true.
        /// </summary>
        protected bool mSelected;
        protected WFSimulatorStationCanterElement mConfiguration;
        protected GameObject mRoot;
        /// <summary>
        /// Billons still travelling through the machine; update advances only the first of them.
        /// </summary>
        protected List<WFCanterProcessedBillon> mProcessingBillons;
        /// <summary>
        /// Billons whose processing has ended; they stay here and count toward capacity until
        /// removeBillon destroys them.
        /// </summary>
        protected List<WFCanterProcessedBillon> mProcessedBillons;
        protected MbAnimatedObject mConveyor;
        protected MbAnimatedObject mRotation;
        /// <summary>
        /// World positions of the three jaw anchor points, copied once in the constructor; the
        /// couldUse methods compare billon positions against them along z only.
        /// </summary>
        protected Vector3 mRotationJawsPointPos;
        protected Vector3 mAlignmentJawsPointPos;
        protected Vector3 mMovingJawsPointPos;
        protected MbAnimatedObject mRotationJaws;
        protected MbAnimatedObject mMovingJaws;
        protected MbAnimatedObject mAlignmentJaws;
        /// <summary>
        /// Dead band around a jaw target position, inside which the jaw pauses instead of hunting
        /// back and forth.
        /// </summary>
        protected static readonly float C_ANIM_TOLERANCE = 0.04f;
        /// <summary>
        /// Ratio of billon animation speed to conveyor speed: at the automatic 0.18 the billon
        /// animation plays at 0.126.
        /// </summary>
        protected static readonly float C_ANIM_SPEED_COR = 0.7f;
        protected static readonly float C_CONVEYOR_PLAY_SPEED = 0.18f;
        protected static readonly float C_MAX_ROTATION_PLAY_SPEED = 1.0f;
        protected static readonly float C_MAX_ROTATION_SPEED = 2.0f;
        protected static readonly float C_ROTATION_JAWS_PLAY_SPEED = 0.7f;
        protected static readonly float C_MOVING_JAWS_PLAY_SPEED = 0.9f;
        protected static readonly float C_ALIGNMENT_JAWS_PLAY_SPEED = 1.2f;
        /// <summary>
        /// Jaws that cannot grip retract at their play speed divided by this, e.g. the moving jaws
        /// at -0.9 / 2 = -0.45.
        /// </summary>
        protected static readonly float C_REVERSE_PLAY_SPEED_DIV = 2.0f;
        protected MbISound mMovingJawsSound;
        protected MbISound mAlignmentJawsSound;
        protected MbISound mRotationJawsSound;
        protected MbISound mRotationSound;
        protected static readonly string C_ROTATE_JAWS_SOUND = "rotateJaws";
        protected static readonly string C_ALIGNMENT_JAWS_SOUND = "alignmentJaws";
        protected static readonly string C_MOVING_JAWS_SOUND = "movingJaws";
        protected static readonly string C_ROTATION_SOUND = "rotation";
        protected WFCanterElementCells mCells;


        // Constructor
        public WFCanterController(WFCanterTool pTool, WFSimulatorStationCanterElement pData) : base(pTool)
        {
            mConfiguration = pData;
            mProcessingBillons = new List<WFCanterProcessedBillon>();
            mProcessedBillons = new List<WFCanterProcessedBillon>();
            // Starts true so that the start() call at the end of the constructor passes its guard
            // and switches to automatic mode.
            mManualMode = true;
            mCells = new WFCanterElementCells();

            // Each animation name must exist in the tool's animation set; every one is initialised
            // with the C_UNITY_TO_CM scale.
            mConveyor = new MbAnimatedObject("TapisPrincipal").initialize(mTool.getAnimations(), WFConstants.C_UNITY_TO_CM);
            mRotation = new MbAnimatedObject("Rotation").initialize(mTool.getAnimations(), WFConstants.C_UNITY_TO_CM);
            mRotationJaws = new MbAnimatedObject("RotationMachoire").initialize(mTool.getAnimations(), WFConstants.C_UNITY_TO_CM);
            mAlignmentJaws = new MbAnimatedObject("AligneuseMachoires").initialize(mTool.getAnimations(), WFConstants.C_UNITY_TO_CM);
            mMovingJaws = new MbAnimatedObject("EntrainementMachoire").initialize(mTool.getAnimations(), WFConstants.C_UNITY_TO_CM);

            mRotationJawsPointPos = MbGameObjectTools.FindByName("ptRotation", mTool.getAnimations().getRootObject()).transform.position;
            mAlignmentJawsPointPos = MbGameObjectTools.FindByName("ptAligneuse", mTool.getAnimations().getRootObject()).transform.position;
            mMovingJawsPointPos = MbGameObjectTools.FindByName("ptEntrainement", mTool.getAnimations().getRootObject()).transform.position;

            mMovingJawsSound = mTool.getSoundManager().getSound(C_MOVING_JAWS_SOUND);
            mAlignmentJawsSound = mTool.getSoundManager().getSound(C_ALIGNMENT_JAWS_SOUND);
            mRotationJawsSound = mTool.getSoundManager().getSound(C_ROTATE_JAWS_SOUND);
            mRotationSound = mTool.getSoundManager().getSound(C_ROTATION_SOUND);

            // Root object named from the configured element name; it is passed to every billon
            // wrapper created by addNewBillon and removed by destroy().
            mRoot = MbGameObjectTools.BuildGameObject("cMain" + WFConstants.C_DEF_SEPARATOR + pData.getName());

            start();
        }

        /// <summary>
        /// Leaves automatic mode and pauses the conveyor; when already manual it does nothing, so a
        /// jogged conveyor keeps its speed.
        /// </summary>
        public void stop()
        {
            if (!mManualMode)
            {
                mManualMode = true;
                mConveyor.Animation.pause();
            }
        }

        public WFCanterElementCells getCells()
        {
            return mCells;
        }

        /// <summary>
        /// Enters automatic mode and runs the conveyor at C_CONVEYOR_PLAY_SPEED; when already
        /// automatic it does nothing.
        /// </summary>
        public void start()
        {
            if (mManualMode)
            {
                mManualMode = false;
                mConveyor.Animation.play(C_CONVEYOR_PLAY_SPEED);
            }
        }

        public bool isSelected()
        {
            return mSelected;
        }

        /// <summary>
        /// Chain start/stop act whatever the selection, element start/stop only when this element
        /// is selected.
        /// </summary>
        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if (pAction == WFAction.ACT_STOP_CHAIN)
            {
                stop();
            }
            else if (pAction == WFAction.ACT_START_CHAIN)
            {
                start();
            }
            else if (pAction == WFAction.ACT_ELT_STOP)
            {
                if (mSelected)
                {
                    stop();
                }
            }
            else if (pAction == WFAction.ACT_ELT_START)
            {
                if (mSelected)
                {
                    start();
                }
            }
            else if ((pAction == WFAction.ACT_ANALOG_ELT_MOVE) || (pAction == WFAction.ACT_ANALOG_ELT_MOVE_INV))
            {
                if ((mManualMode) && (mSelected))
                {
                    // Jogs the conveyor only in manual mode at ±pValue × 0.18: an inverted move of
                    // 0.5 gives -0.09, and a value of 0 halts it.
                    mConveyor.Animation.play(((pAction == WFAction.ACT_ANALOG_ELT_MOVE) ? pValue : -pValue) * C_CONVEYOR_PLAY_SPEED);
                }
            }
            else if ((pAction == WFAction.ACT_SELECT_MAIN_ELEMENT) ||
                (pAction == WFAction.ACT_SELECT_ELEMENT_1) ||
                (pAction == WFAction.ACT_SELECT_ELEMENT_2) ||
                (pAction == WFAction.ACT_SELECT_ELEMENT_3) ||
                (pAction == WFAction.ACT_SELECT_ELEMENT_4) ||
                (pAction == WFAction.ACT_SELECT_ELEMENT_5) ||
                (pAction == WFAction.ACT_SELECT_ELEMENT_6) ||
                (pAction == WFAction.ACT_SELECT_ELEMENT_7) ||
                (pAction == WFAction.ACT_SELECT_ELEMENT_8) ||
                (pAction == WFAction.ACT_SELECT_RECYCLE_ELEMENT))
            {
                // Any selection action re-evaluates mSelected, so choosing another element
                // deselects this one.
                if (pAction == getConfiguration().getSelectAction())
                {
                    mSelected = true;
                }
                else
                {
                    mSelected = false;
                }
            }
            else if (pAction == WFAction.ACT_CLEAN_CELLS)
            {
                if (mCells.hasIncident())
                {
                    mCells.setIncident(false);
                }
            }
            else if ((pAction == WFAction.ACT_ANALOG_BILLON_ROTATE_CW) || (pAction == WFAction.ACT_ANALOG_BILLON_ROTATE_CCW))
            {
                if (getBillonsCount() != 0)
                {
                    // A non-zero value drives rotation; zero is the release signal that pauses the
                    // rotation stage and stops its sound.
                    if (pValue != 0)
                    {
                        foreach (var billon in getProcessingBillons())
                        {
                            // Only billons flagged for orientation whose length spans the rotation
                            // jaws point are turned; if none qualify, the event has no effect.
                            if ((billon.shouldBeOriented()) && (couldUseRotateJaws(billon.getBillon())))
                            {
                                mRotation.Animation.play(((pAction == WFAction.ACT_ANALOG_BILLON_ROTATE_CW) ? pValue : -pValue) * C_MAX_ROTATION_PLAY_SPEED);
                                mRotationSound.play();
                                // The billon turns at twice the animation rate: a CCW value of 0.5
                                // plays the stage at -0.5 and rotates the billon by -1.0.
                                billon.getBillon().rotate(((pAction == WFAction.ACT_ANALOG_BILLON_ROTATE_CW) ? pValue : -pValue) * C_MAX_ROTATION_SPEED);
                            }
                        }
                    }
                    else
                    {
                        mRotation.Animation.pause();
                        mRotationSound.stop();
                    }
                }
            }
        }

        /// <summary>
        /// True when the jaw point lies within half the billon's length of the billon position
        /// along z, that is, when the billon spans the jaw; the length is scaled by C_MM_TO_UNITY
        /// before halving.
        /// </summary>
        public bool couldUseRotateJaws(WFCanterBillon pBillon)
        {
            return (Mathf.Abs((mRotationJawsPointPos - pBillon.getPosition()).z) <= (pBillon.getLenght() * WFConstants.C_MM_TO_UNITY) / 2.0f);
        }

        /// <summary>
        /// Same span test as couldUseRotateJaws, against the alignment jaws point.
        /// </summary>
        protected bool couldUseAlignmentJaws(WFCanterBillon pBillon)
        {
            return (Mathf.Abs((mAlignmentJawsPointPos - pBillon.getPosition()).z) <= (pBillon.getLenght() * WFConstants.C_MM_TO_UNITY) / 2.0f);
        }

        /// <summary>
        /// Same span test as couldUseRotateJaws, against the moving jaws point.
        /// </summary>
        protected bool couldUseMovingJaws(WFCanterBillon pBillon)
        {
            return (Mathf.Abs((mMovingJawsPointPos - pBillon.getPosition()).z) <= (pBillon.getLenght() * WFConstants.C_MM_TO_UNITY) / 2.0f);
        }

        /// <summary>
        /// Motion is read from the conveyor animation speed, so a paused or zero-jogged conveyor
        /// counts as stopped in either mode.
        /// </summary>
        public bool isMoving()
        {
            return (getConveyorSpeed() != 0);
        }

        public float getConveyorSpeed()
        {
            return mConveyor.Animation.getSpeed();
        }

        /// <summary>
        /// Counts both lists, so processed billons still take up capacity in isFull until they are
        /// removed.
        /// </summary>
        public int getBillonsCount()
        {
            return getProcessedBillons().Count + getProcessingBillons().Count;
        }

        public List<WFCanterProcessedBillon> getProcessingBillons()
        {
            return mProcessingBillons;
        }

        public bool isFull()
        {
            return getBillonsCount() >= getConfiguration().getMaxProductCount();
        }

        public bool addNewBillon(WFCanterBillon pBillon, WFCanterIncident pIncident)
        {
            if (!isFull())
            {
                // Wraps the billon with a name built from the lowercased tool name, the separator
                // and the station layout, together with the element root.
                mProcessingBillons.Add(new WFCanterProcessedBillon(pBillon, WFCanterTool.C_EXO_TOOL_NAME.ToLower() + WFConstants.C_DEF_SEPARATOR + mTool.getStation().getLayout(), false, mRoot));
                return true;
            }
            // When full, nothing is added and the false return tells the caller the billon was not
            // taken.
            MbLogger.LogError("The element " + mRoot.name + " is currently full");
            return false;
        }

        public List<WFCanterProcessedBillon> getProcessedBillons()
        {
            return mProcessedBillons;
        }

        public bool hasProcessedBillons()
        {
            return getProcessedBillons().Count != 0;
        }

        public bool hasProcessingBillons()
        {
            return getProcessingBillons().Count != 0;
        }

        /// <summary>
        /// Constant answers: this element never reports trouble, error or a pending reaction.
        /// </summary>
        public bool isInTrouble()
        {
            return false;
        }

        public bool isInError()
        {
            return false;
        }

        public bool isWaitingForReactionAfterTrouble()
        {
            return false;
        }

        public RenderTexture getScreenTexture()
        {
            return null;
        }

        /// <summary>
        /// The alert is switched only while the cells hold an incident; otherwise the call has no
        /// effect.
        /// </summary>
        public void setVisualAlert(bool pEnable)
        {
            if (getCells().hasIncident())
            {
                getCells().setAlert(pEnable);
            }
        }

        public void setScreenState(bool pPower)
        {
        }

        public WFSimulatorStationCanterElement getConfiguration()
        {
            return mConfiguration;
        }

        public bool isManuallyControlled()
        {
            return mManualMode;
        }

        /// <summary>
        /// Order matters: the base update runs first, the cells see the processing list before any
        /// billon leaves it, and removal happens after the loop because changing a list inside its
        /// own foreach throws.
        /// </summary>
        public override void update()
        {
            base.update();
            getCells().update(mProcessingBillons);
            foreach (WFCanterProcessedBillon billon in mProcessingBillons)
            {
                if (isMoving())
                {
                    // The billon animation follows the conveyor scaled by C_ANIM_SPEED_COR,
                    // including negative speeds when the conveyor is jogged backward.
                    billon.getAnimation().play(C_ANIM_SPEED_COR * getConveyorSpeed());
                    // A finished billon is only queued here; it leaves mProcessingBillons in the
                    // loop below.
                    if (!billon.isStillProcessed())
                    {
                        mProcessedBillons.Add(billon);
                    }
                }
                else
                {
                    billon.getAnimation().pause();
                }
                // Jaw animations update whether or not the conveyor moves, so the jaws keep
                // seeking their targets while it is stopped.
                updateCanterAnimations(billon.getBillon());
                // currently only one...
                break;
            }
            // Removes every processed entry from the processing list; entries already gone are
            // simply not found.
            foreach (WFCanterProcessedBillon billon in mProcessedBillons)
            {
                mProcessingBillons.Remove(billon);
            }
        }

        public void setCutEnabled(bool pEnabled)
        {
        }

        public bool isCutEnabled()
        {
            return false;
        }

        /// <summary>
        /// Searches mProcessingBillons first, then mProcessedBillons; the first entry with a
        /// matching id is removed from its list and destroyed. Returns false when neither list
        /// holds the id.
        /// </summary>
        public bool removeBillon(long pBillonId)
        {
            WFCanterProcessedBillon billonRemoved = null;
            bool isFromProcessing = false;
            foreach (WFCanterProcessedBillon billon in mProcessingBillons)
            {
                if (billon.getId() == pBillonId)
                {
                    billonRemoved = billon;
                    isFromProcessing = true;
                    break;
                }
            }
            if (billonRemoved == null)
            {
                foreach (WFCanterProcessedBillon billon in mProcessedBillons)
                {
                    if (billon.getId() == pBillonId)
                    {
                        billonRemoved = billon;
                        break;
                    }
                }
            }
            if (billonRemoved != null)
            {
                if (isFromProcessing)
                {
                    mProcessingBillons.Remove(billonRemoved);
                }
                else
                {
                    mProcessedBillons.Remove(billonRemoved);
                }
                billonRemoved.destroy();
                return true;
            }
            return false;
        }

        public void destroy()
        {
            MbGameObjectTools.Destroy(ref mRoot);
        }

        /// <summary>
        /// Picks one target position for all three jaw sets from the diameter: 240→1.0, 300→0.87,
        /// 350→0.8, and 400 or any other value →0.7.
        /// </summary>
        protected void updateCanterAnimations(WFCanterBillon pBillon)
        {
            WFCanterBillonDiameter lDiameter = pBillon.getEnumDiameter();
            float target = 0;
            switch (lDiameter)
            {
                case WFCanterBillonDiameter.CBD_240:
                    target = 1.0f;
                    break;
                case WFCanterBillonDiameter.CBD_300:
                    target = 0.87f;
                    break;
                case WFCanterBillonDiameter.CBD_350:
                    target = 0.8f;
                    break;
                case WFCanterBillonDiameter.CBD_400:
                default:
                    target = 0.7f;
                    break;
            }

            updateAnimationAndSound(mMovingJaws.Animation, target, C_ANIM_TOLERANCE, C_MOVING_JAWS_PLAY_SPEED, couldUseMovingJaws(pBillon), mMovingJawsSound);
            updateAnimationAndSound(mAlignmentJaws.Animation, target, C_ANIM_TOLERANCE, C_ALIGNMENT_JAWS_PLAY_SPEED, couldUseAlignmentJaws(pBillon), mAlignmentJawsSound);
            // The rotation jaws engage on the orientation flag rather than on a span test.
            updateAnimationAndSound(mRotationJaws.Animation, target, C_ANIM_TOLERANCE, C_ROTATION_JAWS_PLAY_SPEED, pBillon.shouldBeOriented(), mRotationJawsSound);
        }

        /// <summary>
        /// Moves the animation toward pTarget when allowed, retracts it at reduced speed when not,
        /// and pauses inside the tolerance band. With target 0.87 and tolerance 0.04, position 0.5
        /// plays forward, 0.95 plays backward and 0.85 pauses.
        /// </summary>
        protected void updateAnimationAndSound(MbAnimation pAnimation, float pTarget, float pTolerance,
            float pSpeed, bool pCould, MbISound pSound)
        {
            float current = pAnimation.getPosition();
            if ((pCould) && ((current > pTarget + pTolerance) || (current < pTarget - pTolerance)))
            {
                if (current < pTarget)
                {
                    pAnimation.play(pSpeed);
                }
                else if (current > pTarget)
                {
                    pAnimation.play(-pSpeed);
                }
            }
            else if (!pCould)
            {
                pAnimation.play(-pSpeed / C_REVERSE_PLAY_SPEED_DIV);
            }
            else
            {
                pAnimation.pause();
            }

            // The sound follows the motion: it is silent when stopped or at either end, so a
            // retracting jaw already at its start makes no noise.
            if ((pAnimation.getSpeed() == 0) || pAnimation.isAtEnd() || pAnimation.isAtStart())
            {
                pSound.stop();
            }
            else
            {
                pSound.play();
            }
        }
    }
}
