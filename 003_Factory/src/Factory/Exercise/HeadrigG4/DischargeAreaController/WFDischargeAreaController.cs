/*
 * Manages four discharge zones and checks that each evacuated cut goes to the zone its cut type
 * requires. The zone-select actions call setArea, which makes one zone active and plays its
 * animation forward. The other three zones play back and become transparent. Each update fades the
 * active zone in and watches the active consign step. While the billon is cutting, update checks
 * the selected zone after a delay. When an evacuation step's billon reaches the conveyor, update
 * evacuates it, checks the zone, pops the step and clears the division program. mLastStep limits
 * wrong-zone errors to one per step.
 */
using Factory.Application;
using Quarevo;
using Quarevo.Animations;
using Quarevo.Logger;
using Quarevo.Rendering;
using Quarevo.Tools;
using UnityEngine;

namespace Factory.Exercise.HeadrigG4.DischargeAreaController
{
    /// <summary>
    /// Each of the four zone classes here pairs one select action, through C_ACTION, with a check
    /// that returns valid unconditionally.
    /// </summary>
    public static class WFCouldPerform_ACT_SELECT_ZONE_1
    {
        //#Could perform
        //Select Zone 1 : Aucune condition
        public static WFCouldPerformResult CouldPerform(float pValue,
                                                        WFEventSender pSender,
                                                        WFHeadrigG4Tool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }

        // ACTION
        public static WFAction C_ACTION = WFAction.ACT_SELECT_ZONE_1;
    }

    public static class WFCouldPerform_ACT_SELECT_ZONE_2
    {
        //#Could perform
        //Select Zone 2 : Aucune condition
        public static WFCouldPerformResult CouldPerform(float pValue,
                                                        WFEventSender pSender,
                                                        WFHeadrigG4Tool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }

        // ACTION
        public static WFAction C_ACTION = WFAction.ACT_SELECT_ZONE_2;
    }

    public static class WFCouldPerform_ACT_SELECT_ZONE_3
    {
        //#Could perform
        //Select Zone 3 : Aucune condition
        public static WFCouldPerformResult CouldPerform(float pValue,
                                                        WFEventSender pSender,
                                                        WFHeadrigG4Tool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }

        // ACTION
        public static WFAction C_ACTION = WFAction.ACT_SELECT_ZONE_3;
    }

    public static class WFCouldPerform_ACT_SELECT_ZONE_4
    {
        //#Could perform
        //Select Zone 4 : Aucune condition
        public static WFCouldPerformResult CouldPerform(float pValue,
                                                        WFEventSender pSender,
                                                        WFHeadrigG4Tool pTool)
        {
            return WFCouldPerformResult.C_VALID;
        }

        // ACTION
        public static WFAction C_ACTION = WFAction.ACT_SELECT_ZONE_4;
    }


    public class WFDischargeAreaController : WFExerciseAController<WFHeadrigG4Tool>
    {
        /// <summary>
        /// Delay, in the units returned by MbUtilities.GetExecutionTime, that cutting must last
        /// before the zone is checked.
        /// </summary>
        protected static readonly long C_CUT_TIME_TRESHOLD = 200L;

        /**
         * Current discharge area state, DAZS_4 by default
         */
        protected WFDischargeAreaZoneState mDischargeState;
        /**
         * Current active disharge area animation
         */
        protected MbAnimatedObject mActiveArea;
        /**
         * Current disabled disharge area animation
         */
        protected MbAnimatedObject[] mDisabledArea;

        /// <summary>
        /// Execution time of the last update in which a new step was active and the billon was not
        /// cutting.
        /// </summary>
        protected long mCutTime;

        /// <summary>
        /// Step for which a wrong-zone error was last recorded. While the active step is still this
        /// one, update skips both the cutting check and the evacuation branch.
        /// </summary>
        protected WFHeadrigG4ConsignStep mLastStep;

        public WFDischargeAreaController(WFHeadrigG4Tool pTool) : base(pTool)
        {
            // Holds the three zones that are not active; setArea refills all three slots on every
            // call.
            this.mDisabledArea = new MbAnimatedObject[3];
            mCutTime = MbUtilities.GetExecutionTime();

            // The four zone materials get the transparent shader so their alpha can fade. If the
            // shader is missing, an error is logged and the materials keep their shaders.
            Shader uberTransparentShader = Shader.Find(MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_DIFFUSE);

            if (uberTransparentShader != null)
            {
                mTool.Zone1.Object.GetComponent<Renderer>().material.shader = uberTransparentShader;
                mTool.Zone2.Object.GetComponent<Renderer>().material.shader = uberTransparentShader;
                mTool.Zone3.Object.GetComponent<Renderer>().material.shader = uberTransparentShader;
                mTool.Zone4.Object.GetComponent<Renderer>().material.shader = uberTransparentShader;
            }
            else
            {
                MbLogger.LogError("WFDischargeAreaController: could not find " + MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_DIFFUSE + " shader");
            }

            // Starts on zone 4 with pInit true, so the UI is not notified during construction. The
            // active zone then starts fully transparent and update fades it in.
            this.setArea(WFDischargeAreaZoneState.DAZS_4, true);
            MbGameObjectTools.SetMainColorAlpha(0f, mActiveArea.Object);
        }

        protected override void onValidatedEventImpl(WFAction pAction,
                                           float pValue,
                                           WFEventSender pSender)
        {
            // Each select action maps to one zone state; any other action is ignored.
            if (pAction == WFAction.ACT_SELECT_ZONE_1)
            {
                this.setArea(WFDischargeAreaZoneState.DAZS_1);
            }
            else if (pAction == WFAction.ACT_SELECT_ZONE_2)
            {
                this.setArea(WFDischargeAreaZoneState.DAZS_2);
            }
            else if (pAction == WFAction.ACT_SELECT_ZONE_3)
            {
                this.setArea(WFDischargeAreaZoneState.DAZS_3);
            }
            else if (pAction == WFAction.ACT_SELECT_ZONE_4)
            {
                this.setArea(WFDischargeAreaZoneState.DAZS_4);
            }
        }

        /// <summary>
        /// Makes pArea the active zone. A value outside the four states leaves both the active zone
        /// and the disabled zones unchanged, but mDischargeState is still set to it.
        /// </summary>
        protected void setArea(WFDischargeAreaZoneState pArea, bool pInit = false)
        {
            if (pArea == WFDischargeAreaZoneState.DAZS_4)
            {
                mActiveArea = mTool.Zone4;

                mDisabledArea[0] = mTool.Zone1;
                mDisabledArea[1] = mTool.Zone2;
                mDisabledArea[2] = mTool.Zone3;
            }
            else if (pArea == WFDischargeAreaZoneState.DAZS_3)
            {
                mActiveArea = mTool.Zone3;

                mDisabledArea[0] = mTool.Zone1;
                mDisabledArea[1] = mTool.Zone2;
                mDisabledArea[2] = mTool.Zone4;
            }
            else if (pArea == WFDischargeAreaZoneState.DAZS_2)
            {
                mActiveArea = mTool.Zone2;

                mDisabledArea[0] = mTool.Zone1;
                mDisabledArea[1] = mTool.Zone3;
                mDisabledArea[2] = mTool.Zone4;
            }
            else if (pArea == WFDischargeAreaZoneState.DAZS_1)
            {
                mActiveArea = mTool.Zone1;

                mDisabledArea[0] = mTool.Zone2;
                mDisabledArea[1] = mTool.Zone3;
                mDisabledArea[2] = mTool.Zone4;
            }

            // Animations start only when they are not already at their target end, so reselecting
            // the current zone does not replay it.
            if (!mActiveArea.Animation.isAtEndPosition())
            {
                mActiveArea.Animation.play(1f);
            }

            for (int i = 0; i < 3; i++)
            {
                if (!mDisabledArea[i].Animation.isAtStartPosition())
                {
                    mDisabledArea[i].Animation.playReverse();
                }

                // Inactive zones are hidden at once, while the active zone's alpha is driven each
                // frame by update.
                MbGameObjectTools.SetMainColorAlpha(0f, mDisabledArea[i].Object);
            }

            mDischargeState = pArea;

            // Only real selections notify the division UI; the constructor's initial call skips
            // it.
            if (!pInit)
            {
                mTool.updateZoneSelectionDivisionUI(pArea);
            }
        }

        public override void update()
        {
            // Alpha follows the active zone's animation position; for example, a position of 0.5
            // draws the zone at 0.5 alpha.
            MbGameObjectTools.SetMainColorAlpha(mActiveArea.Animation.getPosition(), mActiveArea.Object);
            base.update();
            // Step handling runs only while a step is active and it is not the step already
            // recorded in mLastStep.
            if (mTool.getConsignManager().hasActiveStep() && mTool.getConsignManager().getActiveStep() != mLastStep)
            {
                if (mTool.getProcessedBillon().isCutting())
                {
                    // The zone is checked only once cutting has lasted longer than
                    // C_CUT_TIME_TRESHOLD since mCutTime. check then runs on each later update
                    // until it records an error or the step changes.
                    if (MbUtilities.GetExecutionTimeSince(mCutTime) > C_CUT_TIME_TRESHOLD)
                    {
                        check(mTool.getConsignManager().getActiveStep());
                    }

                }
                else
                {
                    // Refreshing mCutTime on every non-cutting pass makes the threshold above
                    // count from the moment cutting starts.
                    mCutTime = MbUtilities.GetExecutionTime();
                    // Evacuation needs an active evacuation step and a billon touching the
                    // evacuation conveyor. The scrap component gets the step's cut type before the
                    // tool evacuates the billon.
                    if (mTool.getConsignManager().getActiveStep().isEvacuation() && mTool.getProcessedBillon().getState().CollideEvacuationConveyor)
                    {
                        mTool.getProcessedBillon().getGameObject().GetComponent<WFBillonScrapComponent>().CutType =
                                                                                    mTool.getConsignManager().getActiveStep().getCutType();
                        mTool.OnBillonEvacuate(mTool.getProcessedBillon());
                        // The zone is checked before the step is popped and the division program
                        // cleared, so any error refers to this step.
                        check(mTool.getConsignManager().getActiveStep());
                        mTool.getConsignManager().unstackStep();
                        mTool.getDivisionProgram().clear();
                        mTool.updateDivisionTexts();
                    }
                }
            }
        }

        // On evacuation check
        protected void check(WFHeadrigG4ConsignStep pStep)
        {
            WFCutContext context = pStep.getCutType();

            // Required zones are zone 4 for dosse and related cuts, 3 for secondary, 2 for main
            // and 1 for finished. For example, a main cut with zone 3 selected logs a warning and
            // adds CPRC_MAIN_PRODUCT_EVACUATED_TO_A_WRONG_ZONE.
            if ((context == WFCutContext.CC_DOSSE || context == WFCutContext.CC_RELATED) && mDischargeState != WFDischargeAreaZoneState.DAZS_4) // if we're not on the right zone
            {
                MbLogger.LogWarning("A dosse cut has been evacuated to a wrong zone");
                mTool.addManipulationError(WFCouldPerformResultCode.CPRC_RELATED_PRODUCT_EVACUATED_TO_A_WRONG_ZONE);
            }
            else if (context == WFCutContext.CC_SECONDARY && mDischargeState != WFDischargeAreaZoneState.DAZS_3)
            {
                MbLogger.LogWarning("A Secondary Product cut has been evacuated to a wrong zone");
                mTool.addManipulationError(WFCouldPerformResultCode.CPRC_SECONDARY_PRODUCT_EVACUATED_TO_A_WRONG_ZONE);
            }
            else if (context == WFCutContext.CC_MAIN && mDischargeState != WFDischargeAreaZoneState.DAZS_2)
            {
                MbLogger.LogWarning("A Main Product cut has been evacuated to a wrong zone");
                mTool.addManipulationError(WFCouldPerformResultCode.CPRC_MAIN_PRODUCT_EVACUATED_TO_A_WRONG_ZONE);
            }
            else if (context == WFCutContext.CC_FINISHED && mDischargeState != WFDischargeAreaZoneState.DAZS_1)
            {
                MbLogger.LogWarning("A Finished Product cut has been evacuated to a wrong zone");
                mTool.addManipulationError(WFCouldPerformResultCode.CPRC_FINISHED_PRODUCT_EVACUATED_TO_A_WRONG_ZONE);
            }
            else
            {
                // A correct zone, or a cut type not listed, returns without touching mLastStep, so
                // the same step can be checked again later.
                return;
            }
            // Recording the step stops update from reporting it a second time.
            mLastStep = pStep;
        }
    }
}
