/*
 * Sets up a headrig exercise after creation. It reads billon quantities and automation flags from
 * the simulation variables. It registers an analyzer for each sampled learning variable it
 * recognises, plus a fixed set of cut analyzers, and passes the settings to the headrig tool. For
 * the two order-management exercises it also opens the programming-order screen bound to that
 * tool. The exercise runs as the single step built by buildSteps.
 */
using System;
using System.Collections.Generic;
using Factory;

namespace Factory.Exercise.HeadrigG4
{
    public class WFHeadrigG4Exercise : WFExercise
    {
        public WFHeadrigG4Exercise(WFExerciseContext pContext)
            : base(pContext)
        {
        }

        public override void initializeAfterCreation()
        {
            // ----------------------------------------------------------
            base.initializeAfterCreation();
            // ----------------------------------------------------------

            WFHeadrigG4Tool lTool = getContext().getTool() as WFHeadrigG4Tool;
            // The tool above is obtained with as, so a tool of another type gives null, and the
            // first setter call on lTool below throws.
            Quarevo.Vulcan.Object.MbSimulationVarSet lSimulationVarSet = getContext().getExercise().SimulationVars;
            Quarevo.Vulcan.Object.MbLearningVarSet lLearningVarSet = getContext().getExercise().LearningVars;
            Quarevo.Vulcan.Object.MbExerciseLevel lExoLevel = getContext().getExercise().Level;

            // Only learning variables in the results sampling set drive the loop below, so
            // unsampled variables get no analyzer from it.
            Quarevo.Vulcan.Object.MbLearningVarSamplingSet lLearningVarSampling = getContext().getResults().Sampling.LearningVarSamplingSet;

            int lBillonStandardQuantity = WFComConstants.HeadrigG4.GetBillonStandardQuantity(lSimulationVarSet);
            int lBillonTrapQuantity = WFComConstants.HeadrigG4.GetBillonTrapQuantity(lSimulationVarSet);
            int lBillonConicQuantity = WFComConstants.HeadrigG4.GetBillonConicQuantity(lSimulationVarSet);
            int lBillonHumpbackQuantity = WFComConstants.HeadrigG4.GetBillonHumpbackQuantity(lSimulationVarSet);

            foreach (Quarevo.Vulcan.Object.MbLearningVarSampling lResultObj in lLearningVarSampling)
            {
                // Looks up the exercise's definition of the sampled variable by UId; List.Find
                // returns null when none matches, and that null is what the analyzer receives.
                Quarevo.Vulcan.Object.MbLearningVar lLearningVar = lLearningVarSet.Values.Find(x => x.UId == lResultObj.UId);

                // A UId that matches none of these branches is skipped without an analyzer.
                if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_G4_ERR_MANIP)
                {
                    getContext().getAnalyzer().addAnalyzer(new WFErrManipAnalyzer(lLearningVar, lTool, lResultObj, lExoLevel), true);
                }

                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_G4_CART_SPEED)
                {
                    getContext().getAnalyzer().addAnalyzer(new WFCartSpeedAnalyzer(lLearningVar, lTool, lResultObj, lExoLevel), true);
                }

                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_G4_ACHIEVEMENT_RATE)
                {
                    // The achievement target is the total billon count: for example, 3 standard +
                    // 1 humpback + 2 conic + 0 trap gives 6.
                    getContext().getAnalyzer().addAnalyzer(new WFAchievementRateAnalyzer(lLearningVar, lTool, lResultObj, lBillonStandardQuantity + lBillonHumpbackQuantity + lBillonConicQuantity + lBillonTrapQuantity, lExoLevel), true);
                }

                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_G4_BILLON_ORIENTATION)
                {
                    getContext().getAnalyzer().addAnalyzer(new WFBillonOrientationAnalyzer(lLearningVar, lTool, lResultObj, lExoLevel), true);
                }

                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_G4_SAWING_OFF_DURATION)
                {
                    getContext().getAnalyzer().addAnalyzer(new WFSawingOffAnalyzer(lLearningVar, lTool, lResultObj, lExoLevel), true);
                }
                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_G4_YIELD)
                {
                    // Unlike the other analyzers in this loop, the yield analyzer is not given the
                    // exercise level.
                    getContext().getAnalyzer().addAnalyzer(new WFYieldAnalyzer(lLearningVar, lTool, lResultObj), true);
                }
            }

            // The per-kind billon counts are the same values summed for the achievement analyzer,
            // so the tool and that analyzer agree on the total.
            lTool.setLaserVisibility(WFComConstants.HeadrigG4.GetLaserActivation(lSimulationVarSet));
            lTool.setStandardBillonCount(lBillonStandardQuantity);
            lTool.setTrapBillonCount(lBillonTrapQuantity);
            lTool.setConicBillonCount(lBillonConicQuantity);
            lTool.setHumpbackBillonCount(lBillonHumpbackQuantity);

            // Filtre pour la valeur de consigne
            lTool.setConsignFilter(WFComConstants.HeadrigG4.GetConsignOrder(lSimulationVarSet));

            lTool.setExerciseWoodTypeOverride(WFComConstants.HeadrigG4.GetExerciseWoodTypeOverride(lSimulationVarSet));

            // Parametres d'automatisation
            lTool.setAutoProvision(WFComConstants.HeadrigG4.GetAutopilotProvision(lSimulationVarSet));
            // Retake-circuit automation reads the provision autopilot setting, so it is on exactly
            // when automatic provision is.
            lTool.setAutoRetakeCircuit(WFComConstants.HeadrigG4.GetAutopilotProvision(lSimulationVarSet));
            lTool.setAutoClaws(WFComConstants.HeadrigG4.GetAutopilotClaws(lSimulationVarSet));
            lTool.setAutoDischarge(WFComConstants.HeadrigG4.GetAutopilotDischargeArea(lSimulationVarSet));
            lTool.setAutoMove(WFComConstants.HeadrigG4.GetAutopilotMoveCart(lSimulationVarSet));
            lTool.setAutoBladeGuide(WFComConstants.HeadrigG4.GetAutopilotBladeGuide(lSimulationVarSet));

            // Miscellaneous
            getContext().getAnalyzer().addAnalyzer(new WFCutConicBillonAnalyzer(lTool), true);
            // These and the conic-billon analyzer above are registered for every exercise,
            // whatever learning variables are sampled.
            getContext().getAnalyzer().addAnalyzer(new WFCutChangingDirectionAnalyzer(lTool), true);
            getContext().getAnalyzer().addAnalyzer(new WFCutMiscAnalyzer(lTool), true);

            // The cut-direction analyzer is added only when the tool reports a MONO_CUT cutter.
            if (lTool.getCutterType() == WFCutterType.MONO_CUT)
            {
                getContext().getAnalyzer().addAnalyzer(new WFCutDirectionAnalyzer(lTool), true);
            }

            // The pre-exercise order screen opens only for the two order-management exercise UIds.
            if (getContext().getExercise().UId.Equals(WFComConstants.C_EXERCISE_HEADRIG_G4_BC_ORDER_MANAGEMENT)
            ||  getContext().getExercise().UId.Equals(WFComConstants.C_EXERCISE_HEADRIG_G4_MC_ORDER_MANAGEMENT))
            {
                Quarevo.Logger.MbLogger.LogDebug("Include pre-exercise wood selection");
                // Order Management screen
                WFUICameraScreen.Get().Show(true);
                // The tool is attached before the page is shown and initialized, so initialize
                // runs with the tool already set.
                WFUICameraScreen.HeadrigG4ProgrammingOrder.SetTool(lTool);
                WFUICameraScreen.HeadrigG4ProgrammingOrder.Show(true);
                WFUICameraScreen.HeadrigG4ProgrammingOrder.initialize();
            }
        }

        /// <summary>
        /// Returns a list with one running step, so the whole exercise happens inside
        /// WFHeadrigG4Step.
        /// </summary>
        protected override List<WFExerciseStep> buildSteps(WFExerciseContext pContext)
        {
            List<WFExerciseStep> lSteps = new List<WFExerciseStep>();
            lSteps.Add(new WFHeadrigG4Step());
            return lSteps;
        }
    }
}
