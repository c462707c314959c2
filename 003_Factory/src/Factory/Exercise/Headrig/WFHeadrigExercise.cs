/*
 * Sets up the headrig exercise. It first runs the base initialization, then reads the simulation
 * variables, level data and requested learning-variable samplings from the exercise context. For
 * each sampling whose UId matches a headrig learning variable it registers a matching analyzer. It
 * then pushes the scenario parameters into the headrig tool and adds the analyzers every run gets,
 * plus a direction analyzer when the cutter is mono-cut. The exercise has a single step.
 */
using System.Collections.Generic;

using Quarevo.Vulcan.Object;

namespace Factory.Exercise.Headrig
{
	public class WFHeadrigExercise : WFExercise
	{
		public WFHeadrigExercise (WFExerciseContext pContext) : 
            base(pContext)
		{}

        public override void initializeAfterCreation()
        {
            base.initializeAfterCreation();

            //retrieve pattern and parameters for the exercise
            WFHeadrigTool lTool = getContext().getTool() as WFHeadrigTool;
            MbSimulationVarSet lVarSet = getContext().getExercise().SimulationVars;
            MbLearningVarSet lLearningVarSet = getContext().getExercise().LearningVars;
            MbExerciseLevel lLevelData = getContext().getExercise().Level;
            MbLearningVarSamplingSet lLearningVarSamplingSet = getContext().getResults().Sampling.LearningVarSamplingSet;
            // These two counts are read once here. They feed both the achievement-rate analyzer
            // and the tool's billon counts.
            int lBillonStandardNumber = WFComConstants.Headrig.GetBillonStandardQuantity(lVarSet);
            int lBillonHumpbackNumber = WFComConstants.Headrig.GetBillonHumpbackQuantity(lVarSet);

            //get analyzer objective values
            foreach (MbLearningVarSampling lResultObj in lLearningVarSamplingSet)
            {
                // List.Find returns null when no learning variable has this UId, and that null is
                // passed on to the analyzer.
                MbLearningVar lLearningVar = lLearningVarSet.Values.Find(x => x.UId == lResultObj.UId);
                 
                //c error manip
                if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_ERR_MANIP)
                {
                    getContext().getAnalyzer().addAnalyzer(new WFErrManipAnalyzer(lLearningVar, lTool, lResultObj, lLevelData), true);    
                }

                //c cart speed
                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_CART_SPEED)
                {
                     getContext().getAnalyzer().addAnalyzer(new WFCartSpeedAnalyzer(lLearningVar,lTool, lResultObj, lLevelData), true);
                }

                //c achievement rate
                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_ACHIEVEMENT_RATE)
                {
                     // The achievement target is the total billon count. For example, 5 standard
                     // and 2 humpback billons give 7.
                     getContext().getAnalyzer().addAnalyzer(new WFAchievementRateAnalyzer(lLearningVar,lTool, lResultObj, lBillonStandardNumber+lBillonHumpbackNumber, lLevelData), true);
                }

                //c billon orientation
                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_BILLON_ORIENTATION)
                {
                     getContext().getAnalyzer().addAnalyzer(new WFBillonOrientationAnalyzer(lLearningVar,lTool, lResultObj, lLevelData), true);
                }

                //c sawing off duration
                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_HEADRIG_SAWING_OFF_DURATION)
                {
                     getContext().getAnalyzer().addAnalyzer(new WFSawingOffAnalyzer(lLearningVar,lTool, lResultObj, lLevelData), true);
                }
            }

			//scenario parameters
            lTool.setLaserVisibility(WFComConstants.Headrig.GetLaserActivation(lVarSet));
            lTool.setStandardBillonCount(lBillonStandardNumber);
            lTool.setHumpbackBillonCount(lBillonHumpbackNumber);
            lTool.setConsignFilter(WFComConstants.Headrig.GetConsignOrder(lVarSet));
            lTool.setExerciseWoodTypeOverride(WFComConstants.Headrig.GetExerciseWoodTypeOverride(lVarSet));
            lTool.setAutoProvision(WFComConstants.Headrig.GetAutopilotProvision(lVarSet));
            lTool.setAutoClaws(WFComConstants.Headrig.GetAutopilotClaws(lVarSet));
            lTool.setAutoDischarge(WFComConstants.Headrig.GetAutopilotDischargeArea(lVarSet));
            lTool.setAutoMove(WFComConstants.Headrig.GetAutopilotMoveCart(lVarSet));
            lTool.setAutoBladeGuide(WFComConstants.Headrig.GetAutopilotBladeGuide(lVarSet));

            //analyzers setup (always constructed)
            getContext().getAnalyzer().addAnalyzer(new WFCutChangingDirectionAnalyzer(lTool), true);
            getContext().getAnalyzer().addAnalyzer(new WFCutMiscAnalyzer(lTool), true);

            //mono cut analyzer
            if(lTool.getCutterType() == WFCutterType.MONO_CUT)
                getContext().getAnalyzer().addAnalyzer(new WFCutDirectionAnalyzer(lTool), true);
        }

        /// <summary>
        /// Returns a list with just one WFHeadrigStep, so the whole exercise runs inside that one
        /// step.
        /// </summary>
        protected override List<WFExerciseStep> buildSteps(WFExerciseContext pContext)
        {
            List<WFExerciseStep> lExerciseSteps = new List<WFExerciseStep>();

            //create the exercise
            lExerciseSteps.Add(new WFHeadrigStep());

            return lExerciseSteps;
        }
	}
}
