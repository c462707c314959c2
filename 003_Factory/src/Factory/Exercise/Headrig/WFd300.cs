/*
 * Holds the two 300 diameter cutting plans: Register adds _01 and then _02 to the consigns
 * manager, and a shared abstract base returns WFDiameter._300, so each plan only builds its step
 * queue. Plan _01 turns the piece through four faces, using a quarter turn that carries sawing
 * rest 200. Plan _02 cuts only two faces, split by one half turn.
 */
using static Factory.Application.WFBillonParameters;
using System.Collections.Generic;

using UnityEngine;

namespace Factory.Exercise.Headrig
{
    public class WFd300
    {
        /// <summary>
        /// Each call adds fresh instances of both plans, in this order.
        /// </summary>
        static public void Register(WFHeadrigConsignsManager pConsignStack)
        {
            pConsignStack.add(new WFd300_01());
            pConsignStack.add(new WFd300_02());

        } // Register //

        //##########################################################################

        public abstract class WFAHeadrigConsign_d300 : WFAHeadrigConsign
        {
            override public WFDiameter getDiameter()
            {
                return WFDiameter._300;

            } // getDiameter //

        } // WFAHeadrigConsign_d300 //
        
        //#########################################################################
        //#########################################################################
        //#########################################################################

        public class WFd300_01 : WFAHeadrigConsign_d300
        {
            override protected Queue<WFHeadrigConsignStep> buildSteps()
            {
                Queue<WFHeadrigConsignStep> _steps = new Queue<WFHeadrigConsignStep>();

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                // Half turn to reach the opposite face; the next no-reference cut then carries the
                // same 180 as its orientation.
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                // Orientation 90, with 200 passed as the base's first argument under
                // consign_RotateSR.
                _steps.Enqueue(new WFHeadrigConsignStepRotate(90.0f, 200.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                // Size 200 equals the sawing rest of the quarter turn above.
                _steps.Enqueue(new WFHeadrigConsignStepEvacuate(WFCutContext.CC_AVIVE, 200.0f));

                return _steps;

            } // buildSteps //

        } // WFd300_01 //
        
        //#########################################################################

        public class WFd300_02 : WFAHeadrigConsign_d300
        {
            /// <summary>
            /// Only one rotation, so the plan has two faces and eight steps in all.
            /// </summary>
            override protected Queue<WFHeadrigConsignStep> buildSteps()
            {
                Queue<WFHeadrigConsignStep> _steps = new Queue<WFHeadrigConsignStep>();

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                // The first face takes a second flacheux cut of 59 after the 15.
                _steps.Enqueue(new WFHeadrigConsignStepCut(59.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                // This second face is already the last, hence the last-claw variant right after
                // the single half turn.
                _steps.Enqueue(new WFHeadrigConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(59.0f, WFCutContext.CC_FLACHEUX));
                // Evacuates under CC_FLACHEUX with 59, the consign of the preceding cut, where _01
                // uses CC_AVIVE.
                _steps.Enqueue(new WFHeadrigConsignStepEvacuate(WFCutContext.CC_FLACHEUX, 59.0f));

                return _steps;

            } // buildSteps //

        } // WFd300_02 //


    } // WFd300 //

} // Factory.Exercise.Headrig //
