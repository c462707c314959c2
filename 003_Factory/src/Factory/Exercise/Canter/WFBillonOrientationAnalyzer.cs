/*
 * Scores how well billons leaving the canter controller are oriented, and shows a 3D arrow hint
 * while a billon is being oriented. The constructor finds the first canter controller among the
 * tool's elements and turns off its autopilot. Each update drives the 3D guide from the single
 * billon in process, then checks the rotation of finished billons against the variable's maximum.
 * Any excess sets an error flag, and clear then gives a score of 0 instead of 100.
 */
using System.Collections.Generic;
using Factory.Analyzer;
using Factory.Application;
using Factory.Exercise.Canter.CanterController;
using Factory.Exercise.Canter.Element;
using Quarevo.Logger;
using Quarevo.Vulcan.Object;
using UnityEngine;

namespace Factory.Exercise.Canter
{
    public class WFBillonOrientationAnalyzer : Quarevo.Analyzer.MbAAnalyzer<WFExerciseContext>
    {
        protected WFCanterTool mTool;
        protected MbExerciseLevel mLevel;
        protected MbLearningVarSampling mVarResultObject;
        /// <summary>
        /// Largest accepted absolute rotation, taken from the learning variable's Max; it also
        /// scales the 3D guide's fade.
        /// </summary>
        protected double mMaxValue;

        /// <summary>
        /// Null when the tool has no canter controller; updates then only record 0.
        /// </summary>
        protected WFCanterController mMainElement;

        protected bool mError;

        protected WFBillonOrientationGuide mGuide;
        protected WFBillonOrientation3DGuide m3DGuide;

        public WFBillonOrientationAnalyzer(WFCanterTool pTool, MbLearningVarSampling pVarResultObject, MbLearningVar pVar, MbExerciseLevel pLevel) : base(Quarevo.Analyzer.MbAnalyzerID.MAID_0, "WFBillonOrientationAnalyzer")
        {
            mTool = pTool;
            mLevel = pLevel;
            mVarResultObject = pVarResultObject;
            mMaxValue = pVar.Max;

            mGuide = new WFBillonOrientationGuide();
            m3DGuide = new WFBillonOrientation3DGuide(new Vector3(0.875f, 1.3f, 15.0f));

            // Only the first WFCanterController found in the element enumeration is used.
            foreach (KeyValuePair<WFAction, WFICanterChainElement> lElement in mTool.getElements())
            {
                if (lElement.Value is WFCanterController)
                {
                    mMainElement = lElement.Value as WFCanterController;
                    break;
                }
            }

            if (mMainElement != null)
            {
                mMainElement.enableAutopilot(false);

                // The guide and the checks follow at most one processing billon, hence the warning
                // when the controller allows several.
                if (mMainElement.getConfiguration().getMaxProductCount() > 1)
                {
                    MbLogger.LogWarning("The main element can have more than one billon at a time. WFBillonOrientationAnalyzer will only take one and have some limits");
                }
            }

            MbLogger.LogInfo("Created a WFBillonOrientationAnalyzer");
        }

        // Called every update if the tool enables it
        protected override long updateImpl(WFExerciseContext pContext)
        {
            double lVal = 0.0f;
            if (mMainElement != null)
            {
                // The guide is updated only when exactly one billon is in process; otherwise it
                // keeps its last shown or hidden state.
                if (mMainElement.getProcessingBillons().Count == 1)
                {
                    WFCanterProcessedBillon lPB = mMainElement.getProcessingBillons()[0];

                    if (lPB.shouldBeOriented() && mMainElement.couldUseRotateJaws(lPB.getBillon()))
                    {
                        m3DGuide.show();
                        m3DGuide.synchronize(lPB.getRotation(), mMaxValue, true);
                    }
                    else
                    {
                        m3DGuide.hide();
                    }
                }

                if (mMainElement.hasProcessedBillons())
                {
                    // Stops at the first oriented billon whose absolute rotation exceeds
                    // mMaxValue, and mError is never cleared after that. The sampled value is the
                    // rotation of the last oriented billon examined, or 0 when there was none.
                    foreach (WFCanterProcessedBillon lPB in mMainElement.getProcessedBillons())
                    {
                        if (lPB.shouldBeOriented())
                        {
                            lVal = lPB.getRotation();
                            if (System.Math.Abs(lVal) > mMaxValue)
                            {
                                mError = true;
                                mTool.addManipulationError(WFCouldPerformResultCode.CPRC_WRONG_ORIENTATION);
                                break;
                            }
                        }
                    }
                }
            }

            mVarResultObject.addValue((float)lVal);

            return WFAnalyserResultsCode.WF_RC_NOTHING;
        }

        public override void clear()
        {
            // One orientation error during the exercise is enough for a score of 0.
            mVarResultObject.Score = mError ? 0.0f : 100.0f;

            mGuide.destroy();
            mGuide = null;

            m3DGuide.destroy();
        }
    }
}
