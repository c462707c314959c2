/*
 * Sets up a canter exercise after it is created. It reads the simulation settings, then walks the
 * result sampling set and registers one analyzer for each recognised canter learning variable.
 * Finally it pushes incident count, product quantities, echoes, level and wood-type override into
 * the canter tool. buildSteps gives the exercise a single canter step.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarevo.Logger;
using Quarevo.Rendering;
using Quarevo.Vulcan.Object;
using Quarevo.Tools;
using Factory.Application;


namespace Factory.Exercise.Canter
{
    public class WFCanterExercise : WFExercise
    {
        public WFCanterExercise(WFExerciseContext pContext) : base(pContext)
        {
        }

        public override void    initializeAfterCreation ()
        {
            base.        initializeAfterCreation ();

            // Every configuration call below goes through this reference, so the context tool is
            // expected to be a WFCanterTool.
            WFCanterTool lTool = getContext ().getTool () as WFCanterTool;
            
            MbSimulationVarSet lSimVars     = getContext ().getExercise ().SimulationVars;
            MbLearningVarSet   lLearnVars   = getContext ().getExercise ().LearningVars;
            MbExerciseLevel    lLevel       = getContext ().getExercise ().Level;
            // Analyzers are created only for variables that appear in this sampling set, not for
            // every learning variable of the exercise.
            MbLearningVarSamplingSet lResultSamplings = getContext().getResults().Sampling.LearningVarSamplingSet;

            //SIMULATION SETTINGS
            int lIncidentQuantity           = WFComConstants.Canter.GetIncidentQuantity (lSimVars);
            int lProductP1Quantity          = WFComConstants.Canter.GetP1Quantity       (lSimVars);
            int lProductP2Quantity          = WFComConstants.Canter.GetP2Quantity       (lSimVars);
            int lProductP3Quantity          = WFComConstants.Canter.GetP3Quantity       (lSimVars);
            bool lEchoVisual                = WFComConstants.Canter.GetEchoVisual       (lSimVars);
            bool lEchoSound                 = WFComConstants.Canter.GetEchoSound        (lSimVars);

            //LEARNING VARS
            bool lShouldSetIncidentCount    = false;
            
            // Sampling entries whose UId matches none of the four canter constants are skipped
            // without adding an analyzer.
            foreach (MbLearningVarSampling lResultObj in lResultSamplings) {
                // Finds the exercise's learning variable with the same UId as the sampled one, so
                // the analyzer gets both the definition and the result slot.
                MbLearningVar lLearnObj = lLearnVars.Values.Find (x => x.UId == lResultObj.UId);

                // Reaction time and resolution time are both measured on incidents, so either one
                // switches on incident injection below; flow and billon orientation do not.
                if (lResultObj.UId == WFComConstants.C_LEARN_VAR_CANTER_REACTION_TIME) {
                    lShouldSetIncidentCount = true;
                    getContext ().getAnalyzer ().addAnalyzer (new WFReactionTimeAnalyzer (lTool, lResultObj, lLearnObj, lLevel), true);
                }
                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_CANTER_RESOLUTION_TIME) {
                    lShouldSetIncidentCount = true;
                    getContext ().getAnalyzer ().addAnalyzer (new WFResolutionTimeAnalyzer (lTool, lResultObj, lLearnObj, lLevel), true);
                }
                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_CANTER_FLOW) {
                    getContext ().getAnalyzer ().addAnalyzer (new WFFlowManagementAnalyzer (lTool, lResultObj, lLearnObj, lLevel), true);
                }
                else if (lResultObj.UId == WFComConstants.C_LEARN_VAR_CANTER_BILLON_ORIENTATION) {
                    getContext ().getAnalyzer ().addAnalyzer (new WFBillonOrientationAnalyzer (lTool, lResultObj, lLearnObj, lLevel), true);
                } 
            }

            // Unless a timing variable is sampled, the tool's incident count is not touched here.
            if (lShouldSetIncidentCount) {
                lTool.setIncidentCount (lIncidentQuantity);
            }

            lTool.setProductsQuantitiesToProduce (lProductP1Quantity, lProductP2Quantity, lProductP3Quantity);
            lTool.setEchos (lEchoVisual, lEchoSound);
            lTool.setLevel (lLevel);

            lTool.setExerciseWoodTypeOverride (WFComConstants.Canter.GetExerciseWoodTypeOverride (lSimVars));
            // This analyzer is added on every run, whatever the sampling set contains.
            getContext ().getAnalyzer ().addAnalyzer (new WFTooManyPassAnalyzer (lTool), true);
        }

        /// <summary>
        /// The canter exercise runs as one step from start to end, so the list always holds exactly
        /// one WFCanterStep.
        /// </summary>
        protected override List<WFExerciseStep> buildSteps (WFExerciseContext pContext)
        {
            List<WFExerciseStep> lSteps = new List<WFExerciseStep> ();

            //CANTER: unique step
            lSteps.Add       (new WFCanterStep ());
            
            return lSteps;
        }

    }
}
