/*
 * Tracks which discharge zone (trash, A or F) is selected and records a manipulation error when a
 * cut is evacuated to the wrong zone. setArea plays the chosen zone's animation forward, reverses
 * the other two and hides them at once with alpha 0. update then sets the active zone's alpha from
 * its animation position, so the zone fades in. update also watches the consign manager for a new
 * active step. While cutting, it checks the step once cutting has lasted past a threshold.
 * Otherwise, an evacuation step finished without claw contact is checked, unstacked and the
 * program cleared. check remembers the step, so it is not checked again while it stays active.
 */
using UnityEngine;
using Quarevo;
using Quarevo.Animations;
using Quarevo.Logger;
using Quarevo.Rendering;
using Quarevo.Tools;
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Headrig;

namespace Factory.Exercise.Headrig.DischargeAreaController
{
    public static class WFCouldPerform_ACT_SELECT_ZONE_F
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            // Selecting any zone is always allowed.
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SELECT_ZONE_F;
    }

    public static class WFCouldPerform_ACT_SELECT_ZONE_A
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }

        public static WFAction C_ACTION = WFAction.ACT_SELECT_ZONE_A;
    }

    public static class WFCouldPerform_ACT_SELECT_ZONE_TRASH
    {
        public static WFCouldPerformResult CouldPerform(float pValue, WFEventSender pSender, WFHeadrigTool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }
        public static WFAction C_ACTION = WFAction.ACT_SELECT_ZONE_TRASH;
    }

    public class WFDischargeAreaController : WFExerciseAController<WFHeadrigTool>
    {
        public WFDischargeAreaController(WFHeadrigTool pTool) : base(pTool)
        {
            // Holds the two zones that are not selected, rebuilt on each setArea call.
            mDisabledArea = new MbAnimatedObject[2];
            // Reference time for the cutting-duration threshold in update.
            mCutTime = MbUtilities.GetExecutionTime();

            // get shader, assign to game objects
            Shader lUnlitShader = Shader.Find(MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_DIFFUSE);
            // Without the shader, the zone materials keep their current shader and an error is
            // logged.
            if (lUnlitShader != null)
            {
                mTool.ZoneTrash.Object.GetComponent<Renderer>().material.shader = lUnlitShader;
                mTool.ZoneA.Object.GetComponent<Renderer>().material.shader = lUnlitShader;
                mTool.ZoneF.Object.GetComponent<Renderer>().material.shader = lUnlitShader;
            }
            else
            {
                MbLogger.LogError("WFDischargeAreaController: could not find " + MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_DIFFUSE + " shader");
            }

            // Trash starts selected; pInit is true so no UI message is sent during construction,
            // and the active zone's alpha then starts at 0.
            setArea(WFDischargeAreaZoneState.DAZS_TRASH, true);
            // init area editor material
            MbGameObjectTools.SetMainColorAlpha(0f, mActiveArea.Object);
        }

        protected override void onValidatedEventImpl(WFAction pAction, float pValue, WFEventSender pSender)
        {
            if (pAction == WFAction.ACT_SELECT_ZONE_F)
            {
                // F maps to DAZS_1 and A to DAZS_2; check uses the same mapping (flacheux to
                // DAZS_1, avive to DAZS_2).
                setArea(WFDischargeAreaZoneState.DAZS_1, false);
            }
            else if (pAction == WFAction.ACT_SELECT_ZONE_A)
            {
                setArea(WFDischargeAreaZoneState.DAZS_2, false);
            }
            else if (pAction == WFAction.ACT_SELECT_ZONE_TRASH)
            {
                setArea(WFDischargeAreaZoneState.DAZS_TRASH, false);
            }
        }

        protected void setArea(WFDischargeAreaZoneState pArea, bool pInit = false)
        {
            if (pArea == WFDischargeAreaZoneState.DAZS_TRASH)
            {
                mActiveArea = mTool.ZoneTrash;
                mDisabledArea[0] = mTool.ZoneA;
                mDisabledArea[1] = mTool.ZoneF;
            }
            else if (pArea == WFDischargeAreaZoneState.DAZS_1)
            {
                mActiveArea = mTool.ZoneF;
                mDisabledArea[0] = mTool.ZoneA;
                mDisabledArea[1] = mTool.ZoneTrash;
            }
            else if (pArea == WFDischargeAreaZoneState.DAZS_2)
            {
                mActiveArea = mTool.ZoneA;
                mDisabledArea[0] = mTool.ZoneF;
                mDisabledArea[1] = mTool.ZoneTrash;
            }
            else // invalid value
            {
                // Unknown values use the F layout, but mDischargeState below still stores pArea as
                // passed.
                mActiveArea = mTool.ZoneF;
                mDisabledArea[0] = mTool.ZoneA;
                mDisabledArea[1] = mTool.ZoneTrash;
            }

            // Activate the animation of the selected area
            if (!mActiveArea.Animation.isAtEnd())
            {
                // The forward play starts only when the animation is not already at its end.
                mActiveArea.Animation.play(1f);
            }

            // Desactivate the animations of the other area
            for (int i = 0; i < 2; i++)
            {
                // Each unselected zone reverses if not at its start, and its alpha is forced to 0
                // immediately rather than fading.
                if (!mDisabledArea[i].Animation.isAtStart())
                {
                    mDisabledArea[i].Animation.playReverse();
                }
                MbGameObjectTools.SetMainColorAlpha(0f, mDisabledArea[i].Object);
            }

            mDischargeState = pArea;

            // send division text to Quarevo UI
            if (!pInit)
            {
                // The UI hears of a selection only for user-driven changes.
                mTool.updateZoneSelectionDivisionUI(pArea);
            }
        }

        public override void update()
        {
            // trigger animation according to animation editor value
            MbGameObjectTools.SetMainColorAlpha(mActiveArea.Animation.getPosition(), mActiveArea.Object);

            // Alpha is set before base.update runs.
            base.update();

            // Only a step not yet checked is considered.
            if (mTool.getConsignManager().hasActiveStep() && mTool.getConsignManager().getActiveStep() != mLastStep)
            {
                if (mTool.getProcessedBillon().isCutting())
                {
                    // mCutTime is refreshed on every frame spent not cutting, so this measures
                    // time since cutting began. The check fires once that exceeds
                    // C_CUT_TIME_TRESHOLD.
                    if (MbUtilities.GetExecutionTimeSince(mCutTime) > C_CUT_TIME_TRESHOLD)
                    {
                        check(mTool.getConsignManager().getActiveStep());
                    }
                }
                else
                {
                    mCutTime = MbUtilities.GetExecutionTime();
                    var lCurrentStep = mTool.getConsignManager().getActiveStep();
                    // An evacuation step reached while the billon does not touch the claws is
                    // checked, removed and the program cleared.
                    if (lCurrentStep.isEvacuation() && !mTool.getProcessedBillon().getState().CollideClaws)
                    {
                        //unstack and remove last cut from program if performed outside of discharge area
                        check(lCurrentStep);
                        mTool.getConsignManager().unstackStep();
                        mTool.getDivisionProgram().clear();
                        mTool.updateDivisionTexts();
                    }
                }
            }
        }

        protected void check(WFHeadrigConsignStep pStep)
        {
            var lCutContext = pStep.getCutType();

            // Each cut type has one correct zone. For example, a flacheux cut with trash selected
            // adds CPRC_FLACHEUX_EVACUATED_TO_A_WRONG_ZONE. Other cut types never raise an error
            // here.
            if(lCutContext == WFCutContext.CC_DOSSE && mDischargeState != WFDischargeAreaZoneState.DAZS_TRASH) {
                MbLogger.LogWarning("A dosse cut has been evacuated to a wrong zone");
                mTool.addManipulationError(WFCouldPerformResultCode.CPRC_DOSSE_EVACUATED_TO_A_WRONG_ZONE);
            }
            else if(lCutContext == WFCutContext.CC_FLACHEUX && mDischargeState != WFDischargeAreaZoneState.DAZS_1) {
                MbLogger.LogWarning("A flacheux cut has been evacuated to a wrong zone");
                mTool.addManipulationError(WFCouldPerformResultCode.CPRC_FLACHEUX_EVACUATED_TO_A_WRONG_ZONE);
            }
            else if(lCutContext == WFCutContext.CC_AVIVE && mDischargeState != WFDischargeAreaZoneState.DAZS_2) {
                MbLogger.LogWarning("A avive cut has been evacuated to a wrong zone");
                mTool.addManipulationError(WFCouldPerformResultCode.CPRC_AVIVE_EVACUATED_TO_A_WRONG_ZONE);
            }

            // Stored even when no error occurred, so update will not check this step again.
            mLastStep = pStep;
        }

        protected WFDischargeAreaZoneState mDischargeState;
        protected MbAnimatedObject mActiveArea;
        protected MbAnimatedObject[] mDisabledArea;

        protected long mCutTime;
        /// <summary>
        /// Compared with MbUtilities.GetExecutionTimeSince, in that function's units.
        /// </summary>
        protected static readonly long C_CUT_TIME_TRESHOLD = 200;
        protected WFHeadrigConsignStep mLastStep;

    }
}
