/*
 * Holds the single 350 diameter cutting plan, which is registered with the consigns manager and
 * fixed at WFDiameter._350 through an abstract base. Its step queue covers four faces, and each
 * face gets a no-reference dosse cut followed by flacheux cuts of 15 and 32. The faces are joined
 * by a half turn, a quarter turn with sawing rest 180 and another half turn, and the plan ends
 * with an evacuation.
 */
using static Factory.Application.WFBillonParameters;
using System.Collections.Generic;

namespace Factory.Exercise.Headrig
{
    public class WFd350
    {
        static public void Register(WFHeadrigConsignsManager pConsignStack)
        {
            // Adds a new plan instance each time it is called.
            pConsignStack.add(new WFd350_01());

        } // Register //

        //##########################################################################

        public abstract class WFAHeadrigConsign_d350 : WFAHeadrigConsign
        {
            override public WFDiameter getDiameter()
            {
                return WFDiameter._350;

            } // getDiameter //

        } // WFAHeadrigConsign_d350 //
        
        //#########################################################################
        //#########################################################################
        //#########################################################################

        public class WFd350_01 : WFAHeadrigConsign_d350
        {
            /// <summary>
            /// Returns a fresh queue per call, with steps dequeued in the order they are enqueued
            /// here.
            /// </summary>
            override protected Queue<WFHeadrigConsignStep> buildSteps()
            {
                Queue<WFHeadrigConsignStep> _steps = new Queue<WFHeadrigConsignStep>();

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                // Quarter turn: orientation 90, with 180 sent to the base's first argument.
                _steps.Enqueue(new WFHeadrigConsignStepRotate(90.0f, 180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                // The fourth face uses the last-claw variant, which still counts as a no-reference
                // cut.
                _steps.Enqueue(new WFHeadrigConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                // Evacuation size 180 repeats the quarter turn's sawing rest.
                _steps.Enqueue(new WFHeadrigConsignStepEvacuate(WFCutContext.CC_AVIVE, 180.0f));

                return _steps;

            } // buildSteps //

        } // WFd350_01 //


    } // WFd350 //

} // Factory.Exercise.Headrig //
