/*
 * Drives the headrig cart's four bornes and their caissons from validated actions and from a
 * per-frame update. Actions switch bornes on or off, set the claws support position, move one or
 * all caissons, start a backward shift, or start and stop a billon rotation. Each frame, update
 * ends a finished shift, steers the caissons toward the division program's command when autopilot
 * is off, and keeps a rotation going with factors computed when it began. It also plays or stops
 * the move sound for each caisson. The division program's internal action comes back through the
 * same validated-event path as a manual all-caissons move.
 */
using Factory.Application;
using Quarevo.Sound;

namespace Factory.Exercise.HeadrigG4.CartCaissonController
{
    public class WFCartCaissonController : WFExerciseAController<WFHeadrigG4Tool>
    {
        /// <summary>
        /// Horizontal claws support positions given to the borne set as its strong and weak ends;
        /// 0.85 is also the threshold used to ask whether any support is in the strong position.
        /// </summary>
        protected static readonly float C_CLAWS_SUPPORT_HORIZONTAL_POS_STRONG = 0.85f;
        protected static readonly float C_CLAWS_SUPPORT_HORIZONTAL_POS_WEAK = 0.45f;
        /// <summary>
        /// Speed passed to the borne set each time the claws supports switch between weak and
        /// strong.
        /// </summary>
        protected static readonly float C_CLAWS_SUPPORT_HORIZONTAL_SPEED = 2.0f;

        /// <summary>
        /// Distance the caissons move back when a shift begins; a non-zero caisson move, any
        /// rotation command, or all caisson animation speeds reaching zero ends the shift.
        /// </summary>
        protected static readonly float C_CLAWS_BACKWARD_SHIFT_DELTA = 0.03f;      //in unity unit
        protected static readonly float C_CLAWS_BACKWARD_SHIFT_SPEED = 0.2f;

        /// <summary>
        /// Manual, division and rotation caisson speeds are all divided by this before they reach a
        /// caisson, so a value of 1 becomes 0.02.
        /// </summary>
        protected static readonly float C_CAISSONS_SPEED_DIVISOR = 50.0f;
        /// <summary>
        /// Speed the division program uses while the caissons are farther than
        /// C_CAISSON_SLOW_DISTANCE_UNITY from their target.
        /// </summary>
        protected static readonly float C_CAISSONS_DIVISION_HIGH_SPEED = 0.4f;
        protected static readonly float C_CAISSONS_DIVISION_LOW_SPEED = 0.1f;
        /// <summary>
        /// Within 50 mm of the target, the division program drops the fixed speed and uses a speed
        /// proportional to the remaining distance.
        /// </summary>
        protected static readonly float C_CAISSON_SLOW_DISTANCE_UNITY = 50.0f * WFConstants.C_MM_TO_UNITY;

        /// <summary>
        /// Name of the sound that each WFState starts when its caisson begins to move and stops
        /// once the caisson has stood still.
        /// </summary>
        protected static readonly string C_TOOL_SND_CAISSON_MOVE = "caissonMove";
        /// <summary>
        /// Number of still frames counted before a caisson counts as stopped; the sound stops on
        /// the next still frame after the count is reached.
        /// </summary>
        protected static readonly int C_STOP_MOVE_DETECTION_FRAME_QUANTITY = 2;
        /// <summary>
        /// Marks a WFState that has not yet seen a position; a position equal to this value is
        /// taken as unseen, and the state seeds itself again.
        /// </summary>
        protected static readonly float C_ANIM_POS_NULL_VALUE = -100.0f;

        /// <summary>
        /// Speed factors for the current rotation, indexed 0 to 3 for bornes 1 to 4. Each is signed
        /// by its direction and scaled so the largest magnitude is 1.
        /// </summary>
        protected float[] m_RotationSpeedMultiplier = new float[4];

        /// <summary>
        /// Set by ACT_CART_SHIFT and cleared by a non-zero caisson move or any rotation command;
        /// while it is set, further shift actions are ignored.
        /// </summary>
        protected bool mShifted;
        /// <summary>
        /// Rotation in progress. It stays set across frames until ACT_BILLON_ROTATE_STOP, so update
        /// keeps driving the caissons toward their targets.
        /// </summary>
        protected RotationState m_RotationState;
        /// <summary>
        /// One movement tracker per caisson, in borne order, used only for the move sound.
        /// </summary>
        protected WFState[] mStates;

        protected enum RotationState
        {
            None,
            Left,
            Right
        }

        /// <summary>
        /// Tracks whether one caisson's animation position changes from frame to frame, and plays
        /// or stops the move sound only on each change of state, so the sound is not restarted
        /// every frame.
        /// </summary>
        public class WFState
        {
            protected bool mIsMoving;
            protected float mLastAnimPos;
            protected int mUnchangedAnimPosFrameQuantity;

            public WFState()
            {
                mIsMoving = false;
                mLastAnimPos = C_ANIM_POS_NULL_VALUE;
                mUnchangedAnimPosFrameQuantity = 0;
            }

            public void update(float pCurrentPosition, MbSoundManager pSoundManager)
            {
                // The first call only records the position, so the starting value can never start
                // the sound.
                if (mLastAnimPos == C_ANIM_POS_NULL_VALUE)
                {
                    mIsMoving = false;
                    mLastAnimPos = pCurrentPosition;
                    mUnchangedAnimPosFrameQuantity = 0;
                    return;
                }

                // Floats are compared exactly: any change in position, however small, counts as
                // movement and resets the still-frame count.
                if (mLastAnimPos == pCurrentPosition)
                {
                    // A change resets the count to 0, two still frames raise it to 2, and the
                    // third still frame stops the sound; later still frames do nothing more.
                    if (mUnchangedAnimPosFrameQuantity >= C_STOP_MOVE_DETECTION_FRAME_QUANTITY)
                    {
                        if (mIsMoving == true)
                        {
                            pSoundManager.getSound(C_TOOL_SND_CAISSON_MOVE).stop();
                            mIsMoving = false;
                        }
                    }
                    else
                    {
                        ++mUnchangedAnimPosFrameQuantity;
                    }
                }
                else
                {
                    mLastAnimPos = pCurrentPosition;
                    mUnchangedAnimPosFrameQuantity = 0;
                    // Only the step from still to moving plays the sound, so steady motion plays
                    // it once.
                    if (mIsMoving == false)
                    {
                        pSoundManager.getSound(C_TOOL_SND_CAISSON_MOVE).play();
                        mIsMoving = true;
                    }
                }
            }

        }

        public WFCartCaissonController(WFHeadrigG4Tool pTool)
            : base(pTool)
        {
            // One state per borne; update indexes them 0 to 3 against BorneElement1 to
            // BorneElement4.
            mStates = new WFState[] { new WFState(), new WFState(), new WFState(), new WFState() };

            // Gives the borne set its weak and strong claws support positions before any claws
            // action uses them.
            mTool.CartElement.BorneElementSet.initializeClawsSupportAnimation(C_CLAWS_SUPPORT_HORIZONTAL_POS_WEAK, C_CLAWS_SUPPORT_HORIZONTAL_POS_STRONG, true);
        }

        protected void setClawsHorizontalPosStrong(bool pStrong)
        {
            // Acts on the whole borne set, so one action puts every claws support in the same
            // position.
            mTool.CartElement.BorneElementSet.onClawsSupportPosChanged(pStrong, C_CLAWS_SUPPORT_HORIZONTAL_SPEED);
        }

        //-------------------------------------------------------------------------
        public bool isSomeClawsHorizontalPosStrong()
        {
            // True when at least one claws support is strong. The toggle therefore sends all
            // supports to weak if any one of them is strong, and to strong only when none is.
            if (mTool.CartElement.BorneElementSet.isSomeClawsSupportStrongPos(C_CLAWS_SUPPORT_HORIZONTAL_POS_STRONG) == true)
                return true;

            return false;
        }
        //-------------------------------------------------------------------------
        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            // The division program sends this internal action. Remapping it here lets it share the
            // all-caissons move code below, with the sign of the value choosing the direction.
            if (pAction == WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD)
            {
                pAction = WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD;
            }

            if (pAction == WFAction.ACT_CART_SHIFT)
            {
                // Repeated shift actions are ignored until mShifted is cleared, so the caissons
                // move back by C_CLAWS_BACKWARD_SHIFT_DELTA at most once per shift.
                if (mShifted == false)
                {
                    onShiftCaissons(true);
                    mShifted = true;
                }
            }
            else if (pAction == WFAction.ACT_BORNE_1_TOGGLE || pAction == WFAction.ACT_BORNE_1_ON || pAction == WFAction.ACT_BORNE_1_OFF ||
                        pAction == WFAction.ACT_BORNE_2_TOGGLE || pAction == WFAction.ACT_BORNE_2_ON || pAction == WFAction.ACT_BORNE_2_OFF ||
                        pAction == WFAction.ACT_BORNE_3_TOGGLE || pAction == WFAction.ACT_BORNE_3_ON || pAction == WFAction.ACT_BORNE_3_OFF ||
                        pAction == WFAction.ACT_BORNE_4_TOGGLE || pAction == WFAction.ACT_BORNE_4_ON || pAction == WFAction.ACT_BORNE_4_OFF)
            {
                // The borne number comes from the action name, and the switch below then picks the
                // operation. The outer condition ensures that only the _OFF actions reach its
                // default case.
                WFBorneId lBorneId = WFBorneId.BID_1;
                if (pAction == WFAction.ACT_BORNE_1_TOGGLE || pAction == WFAction.ACT_BORNE_1_ON || pAction == WFAction.ACT_BORNE_1_OFF)
                    lBorneId = WFBorneId.BID_1;
                else if (pAction == WFAction.ACT_BORNE_2_TOGGLE || pAction == WFAction.ACT_BORNE_2_ON || pAction == WFAction.ACT_BORNE_2_OFF)
                    lBorneId = WFBorneId.BID_2;
                else if (pAction == WFAction.ACT_BORNE_3_TOGGLE || pAction == WFAction.ACT_BORNE_3_ON || pAction == WFAction.ACT_BORNE_3_OFF)
                    lBorneId = WFBorneId.BID_3;
                else if (pAction == WFAction.ACT_BORNE_4_TOGGLE || pAction == WFAction.ACT_BORNE_4_ON || pAction == WFAction.ACT_BORNE_4_OFF)
                    lBorneId = WFBorneId.BID_4;

                WFBorneElement lBorne = mTool.CartElement.BorneElementSet.getBorne(lBorneId);

                switch (pAction)
                {
                    case WFAction.ACT_BORNE_1_TOGGLE:
                    case WFAction.ACT_BORNE_2_TOGGLE:
                    case WFAction.ACT_BORNE_3_TOGGLE:
                    case WFAction.ACT_BORNE_4_TOGGLE:
                        {
                            lBorne.setEnabled(!lBorne.isEnabled());
                        }
                        break;
                    case WFAction.ACT_BORNE_1_ON:
                    case WFAction.ACT_BORNE_2_ON:
                    case WFAction.ACT_BORNE_3_ON:
                    case WFAction.ACT_BORNE_4_ON:
                        {
                            lBorne.setEnabled(true);
                        }
                        break;
                    default:    // _OFF
                        {
                            lBorne.setEnabled(false);
                        }
                        break;
                }
            }
            else if (pAction == WFAction.ACT_CART_CLAWS_POS_STRONG)
            {
                setClawsHorizontalPosStrong(true);
            }
            else if (pAction == WFAction.ACT_CART_CLAWS_POS_WEAK)
            {
                setClawsHorizontalPosStrong(false);
            }
            else if (pAction == WFAction.ACT_CART_CLAWS_POS_TOGGLE)
            {
                setClawsHorizontalPosStrong(!isSomeClawsHorizontalPosStrong());
            }
            else if (pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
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
                // INV actions negate the value, so an INV action with 0.5 moves at -0.5 before
                // division.
                float lVel = pValue;
                switch (pAction)
                {
                    case WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV:
                    case WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV:
                    case WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD_INV:
                    case WFAction.ACT_CART_CAISSON_3_FORWARD_BACKWARD_INV:
                    case WFAction.ACT_CART_CAISSON_4_FORWARD_BACKWARD_INV:
                        {
                            lVel = -pValue;
                        }
                        break;
                    default: { }
                        break;
                }
                // A zero value is ignored entirely: no caisson moves and an active shift is kept.
                if (lVel != 0f)
                {
                    // Any non-zero move ends an active shift before the caissons are moved.
                    if (mShifted == true)
                    {
                        mShifted = false;
                        onShiftCaissons(false);
                    }


                    // Each caisson is tested on its own, so an all-caissons action enters all four
                    // blocks and a single-caisson action enters one. For example, a value of 1.0
                    // reaches moveCaisson as 1.0 / 50 = 0.02.
                    if (pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
                        pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV ||
                        pAction == WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD ||
                        pAction == WFAction.ACT_CART_CAISSON_1_FORWARD_BACKWARD_INV)
                    {
                        mTool.CartElement.BorneElementSet.BorneElement1.moveCaisson(lVel / C_CAISSONS_SPEED_DIVISOR);
                    }
                    if (pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
                        pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV ||
                        pAction == WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD ||
                        pAction == WFAction.ACT_CART_CAISSON_2_FORWARD_BACKWARD_INV)
                    {
                        mTool.CartElement.BorneElementSet.BorneElement2.moveCaisson(lVel / C_CAISSONS_SPEED_DIVISOR);
                    }
                    if (pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
                        pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV ||
                        pAction == WFAction.ACT_CART_CAISSON_3_FORWARD_BACKWARD ||
                        pAction == WFAction.ACT_CART_CAISSON_3_FORWARD_BACKWARD_INV)
                    {
                        mTool.CartElement.BorneElementSet.BorneElement3.moveCaisson(lVel / C_CAISSONS_SPEED_DIVISOR);
                    }
                    if (pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD ||
                        pAction == WFAction.ACT_CART_ALL_CAISSONS_FORWARD_BACKWARD_INV ||
                        pAction == WFAction.ACT_CART_CAISSON_4_FORWARD_BACKWARD ||
                        pAction == WFAction.ACT_CART_CAISSON_4_FORWARD_BACKWARD_INV)
                    {
                        mTool.CartElement.BorneElementSet.BorneElement4.moveCaisson(lVel / C_CAISSONS_SPEED_DIVISOR);
                    }
                }
            }
            //Rotation Billon
            else if (pAction == WFAction.ACT_BILLON_ROTATE_LEFT)
            {
                if (mShifted == true)
                {
                    mShifted = false;
                    onShiftCaissons(false);
                }
                // A left rotation targets 1.0, 0.72, 0.46 and 0.2 for bornes 1 to 4. Each factor
                // is the target minus the caisson's current position, so a caisson past its target
                // gets a negative factor. The factors are computed only here, not every frame.
                m_RotationState = RotationState.Left;
                m_RotationSpeedMultiplier[0] = 1.0f - mTool.CartElement.BorneElementSet.BorneElement1.Caisson.Animation.getPosition();
                m_RotationSpeedMultiplier[1] = 0.72f - mTool.CartElement.BorneElementSet.BorneElement2.Caisson.Animation.getPosition();
                m_RotationSpeedMultiplier[2] = 0.46f - mTool.CartElement.BorneElementSet.BorneElement3.Caisson.Animation.getPosition();
                m_RotationSpeedMultiplier[3] = 0.2f - mTool.CartElement.BorneElementSet.BorneElement4.Caisson.Animation.getPosition();
                // Starting at -1 ensures that the first absolute distance replaces it.
                float lMaxDistance = -1.0f;
                // Normalizes by the largest absolute distance, so the farthest caisson moves at
                // full rate and all caissons arrive together. For example, distances 0.5, 0.2,
                // 0.1, 0.0 give factors 1, 0.4, 0.2, 0. If every caisson is already at its target
                // the maximum is 0, and the factors are left at 0.
                for(int i = 0; i < m_RotationSpeedMultiplier.Length; ++i)
                {
                    float lTmp = System.Math.Abs(m_RotationSpeedMultiplier[i]);
                    if(lTmp > lMaxDistance)
                    {
                        lMaxDistance = lTmp;
                    }
                }
                for(int lIdx = 0; lMaxDistance > 0f && lIdx < m_RotationSpeedMultiplier.Length; ++lIdx)
                {
                    m_RotationSpeedMultiplier[lIdx] /= lMaxDistance;
                }
            }
            else if (pAction == WFAction.ACT_BILLON_ROTATE_RIGHT)
            {
                if (mShifted == true)
                {
                    mShifted = false;
                    onShiftCaissons(false);
                }
                // A right rotation mirrors the left one, with targets 0.2, 0.46, 0.72 and 1.0 for
                // bornes 1 to 4, normalized the same way.
                m_RotationState = RotationState.Right;
                m_RotationSpeedMultiplier[0] = 0.2f - mTool.CartElement.BorneElementSet.BorneElement1.Caisson.Animation.getPosition();
                m_RotationSpeedMultiplier[1] = 0.46f - mTool.CartElement.BorneElementSet.BorneElement2.Caisson.Animation.getPosition();
                m_RotationSpeedMultiplier[2] = 0.72f - mTool.CartElement.BorneElementSet.BorneElement3.Caisson.Animation.getPosition();
                m_RotationSpeedMultiplier[3] = 1.0f - mTool.CartElement.BorneElementSet.BorneElement4.Caisson.Animation.getPosition();
                float lMaxDistance = -1.0f;
                for (int i = 0; i < m_RotationSpeedMultiplier.Length; ++i)
                {
                    float lTmp = System.Math.Abs(m_RotationSpeedMultiplier[i]);
                    if (lTmp > lMaxDistance)
                    {
                        lMaxDistance = lTmp;
                    }
                }
                for (int lIdx = 0; lMaxDistance > 0f && lIdx < m_RotationSpeedMultiplier.Length; ++lIdx)
                {
                    m_RotationSpeedMultiplier[lIdx] /= lMaxDistance;
                }
            }
            else if(pAction == WFAction.ACT_BILLON_ROTATE_STOP)
            {
                // Stopping a rotation also ends an active shift, and RotateBillonAnimation then
                // stops issuing moveCaissonToPosition calls.
                if(mShifted == true)
                {
                    mShifted = false;
                    onShiftCaissons(false);
                }
                m_RotationState = RotationState.None;
            }
        }

        public bool isShifted()
        {
            return mShifted;
        }

        protected void onShiftCaissons(bool pBegin)
        {
            if (pBegin == true)
            {
                // Checking the borne set's own shifting state keeps a shift from being begun twice
                // or ended when none is running.
                if (mTool.CartElement.BorneElementSet.isSomeCaissonsShifting() == false)
                {
                    mTool.CartElement.BorneElementSet.beginShiftCaissons(C_CLAWS_BACKWARD_SHIFT_DELTA);
                }
            }
            else
            {
                if (mTool.CartElement.BorneElementSet.isSomeCaissonsShifting() == true)
                {
                    mTool.CartElement.BorneElementSet.endShiftCaissons();
                }
            }
        }

        protected void RotateBillonAnimation()
        {
            // Runs every frame. Each caisson is driven toward its fixed target at its factor
            // divided by 50: a factor of 1 gives 0.02 and a factor of 0.4 gives 0.008. With no
            // rotation set, nothing is sent.
            if(m_RotationState == RotationState.Left)
            {
                mTool.CartElement.BorneElementSet.BorneElement1.moveCaissonToPosition(1.0f, m_RotationSpeedMultiplier[0] / C_CAISSONS_SPEED_DIVISOR);
                mTool.CartElement.BorneElementSet.BorneElement2.moveCaissonToPosition(0.72f, m_RotationSpeedMultiplier[1] / C_CAISSONS_SPEED_DIVISOR);
                mTool.CartElement.BorneElementSet.BorneElement3.moveCaissonToPosition(0.46f, m_RotationSpeedMultiplier[2] / C_CAISSONS_SPEED_DIVISOR);
                mTool.CartElement.BorneElementSet.BorneElement4.moveCaissonToPosition(0.2f, m_RotationSpeedMultiplier[3] / C_CAISSONS_SPEED_DIVISOR);
            }
            else if(m_RotationState == RotationState.Right)
            {
                mTool.CartElement.BorneElementSet.BorneElement1.moveCaissonToPosition(0.2f, m_RotationSpeedMultiplier[0] / C_CAISSONS_SPEED_DIVISOR);
                mTool.CartElement.BorneElementSet.BorneElement2.moveCaissonToPosition(0.46f, m_RotationSpeedMultiplier[1] / C_CAISSONS_SPEED_DIVISOR);
                mTool.CartElement.BorneElementSet.BorneElement3.moveCaissonToPosition(0.72f, m_RotationSpeedMultiplier[2] / C_CAISSONS_SPEED_DIVISOR);
                mTool.CartElement.BorneElementSet.BorneElement4.moveCaissonToPosition(1.0f, m_RotationSpeedMultiplier[3] / C_CAISSONS_SPEED_DIVISOR);
            }
        }

        public override void update()
        {
            // The base update runs first; then the shift-end check, division program, rotation and
            // sound tracking follow in this order within the same frame.
            base.update(); // Don't forget!

            // The shift is ended once no caisson is animating, but mShifted stays true, so
            // ACT_CART_SHIFT is still ignored until a move or rotation command clears it.
            if (mShifted == true)
            {
                if (mTool.CartElement.BorneElementSet.areAllCaissonsAnimationSpeedZero() == true)
                {
                    onShiftCaissons(false);
                }
            }

            // The division program steers the caissons only while autopilot is off.
            if (isAutopilotEnabled() == false)
            {
                applyDivisionProgram();
            }

            RotateBillonAnimation();

            // Sound tracking reads each caisson's position after this frame's commands have been
            // issued.
            mStates[0].update(mTool.CartElement.BorneElementSet.BorneElement1.Caisson.Animation.getPosition(), mTool.getSoundManager());
            mStates[1].update(mTool.CartElement.BorneElementSet.BorneElement2.Caisson.Animation.getPosition(), mTool.getSoundManager());
            mStates[2].update(mTool.CartElement.BorneElementSet.BorneElement3.Caisson.Animation.getPosition(), mTool.getSoundManager());
            mStates[3].update(mTool.CartElement.BorneElementSet.BorneElement4.Caisson.Animation.getPosition(), mTool.getSoundManager());
        }

        protected void applyDivisionProgram()
        {
            // The program acts only on a valid, locked billon that has a positive current command
            // not yet marked as applied.
            WFHeadrigG4Billon lBillon = mTool.getProcessedBillon();
            if (lBillon != null && lBillon.isValid() == true && lBillon.isLocked() == true)
            {
                float lCommand = mTool.getDivisionProgram().getCurrentCommand();
                if (lCommand > 0f && mTool.getDivisionProgram().isApplyed() == false)
                {
                    bool lHasReference = false;
                    // In floating mode, a billon with no cut reference yet sets lHasReference to
                    // false, and nothing is sent this frame.
                    float lDeltaPositionUnity = getDeltaPosition(lCommand, (mTool.getDivisionProgram().getMode() == WFHeadrigG4DivisionProgram.WFMode.WF_FLOTTANT), mTool.getRefDistanceMM(), out lHasReference);
                    if (lHasReference == true)
                    {
                        float lDeltaPostionAbsoluteUnity = System.Math.Abs(lDeltaPositionUnity);
                        // Outside the tolerance the caissons are moved. Inside it the command is
                        // logged and marked applied, so later frames skip it while isApplyed stays
                        // true.
                        if (lDeltaPostionAbsoluteUnity > (WFConstants.C_GLOBAL_POSITION_TOLERANCE * 0.01f))
                        {
                            float lSpeed = C_CAISSONS_DIVISION_HIGH_SPEED;
                            // Near the target the speed shrinks with the remaining distance. For
                            // example, 25 mm left with an AnimationDistance of 500 gives 25 / 500
                            // = 0.05, because the mm-to-unity factor cancels out. Farther away,
                            // the fixed speed of 0.4 is used.
                            if (lDeltaPostionAbsoluteUnity <= C_CAISSON_SLOW_DISTANCE_UNITY)
                            {
                                float lCaissonAnimationDistanceUnity = mTool.CartElement.BorneElementSet.getFirstActiveBorne().Caisson.AnimationDistance * WFConstants.C_MM_TO_UNITY;
                                lSpeed = lDeltaPostionAbsoluteUnity / lCaissonAnimationDistanceUnity;
                            }

                            // The sign of the delta picks the direction. The action is checked
                            // before it is sent, and it returns through onValidatedEventImpl as an
                            // all-caissons move.
                            if (lDeltaPositionUnity > 0f)
                            {
                                checkAndSendIfValid(WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD, lSpeed, WFEventSender.INTERNAL, false);
                            }
                            else if (lDeltaPositionUnity < 0f)
                            {
                                checkAndSendIfValid(WFAction.ACT_INTERNAL_CART_ALL_CAISSONS_FORWARD_BACKWARD, -lSpeed, WFEventSender.INTERNAL, false);   
                            }
                        }
                        else
                        {
                            Quarevo.Logger.MbLogger.LogInfo("Applying division program command with value " + lCommand + " mm in " + mTool.getDivisionProgram().getMode() + " mode");
                            mTool.getDivisionProgram().onApplyed();
                        }
                    }
                }
            }
        }

        protected float getDeltaPositionFromDivisionProgram(out bool pHasReference)
        {
            return getDeltaPosition(mTool.getDivisionProgram().getCurrentCommand(), (mTool.getDivisionProgram().getMode() == WFHeadrigG4DivisionProgram.WFMode.WF_FLOTTANT), mTool.getRefDistanceMM(), out pHasReference);
        }

        /// <summary>
        /// Returns, in unity units, how far the caissons are from the commanded position; the
        /// result is positive when the current reference is larger than the target.
        /// </summary>
        public float getDeltaPosition(float pCommand, bool pIsFlottant, float pCurrentRef, out bool pHasReference)
        {
            pHasReference = true;
            // Floating mode measures from the billon's cut reference, with target = cut reference
            // - command - saw thickness. For example, a reference of 400, a command of 100 and a
            // thickness of 5 give a target of 295, so a current reference of 300 yields 5 mm,
            // converted to unity.
            if (pIsFlottant == true)
            {
                WFHeadrigG4Billon lBillon = mTool.getProcessedBillon();
                if (lBillon.hasCutReference() == false)
                {
                    pHasReference = false;
                    return 0f;
                }
                float lRef = lBillon.getCutReference();
                return (pCurrentRef - (lRef - pCommand - mTool.getStation().getSawTickness()))
                       * WFConstants.C_MM_TO_UNITY;
            }
            else
            {
                // Fixed mode measures straight from the command: a current reference of 300 and a
                // command of 250 give 50 mm, converted to unity.
                return (pCurrentRef - pCommand) * WFConstants.C_MM_TO_UNITY;
            }
        }
    }
}
