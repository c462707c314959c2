/*
 * Holds the single 240 diameter cutting plan: Register hands it to a consigns manager, an abstract
 * base fixes its diameter at WFDiameter._240, and buildSteps supplies the ordered steps. The plan
 * works four faces, each with a no-reference dosse cut and one 15 flacheux cut. The faces are
 * separated by half, quarter and half turns, and the plan ends with an avive evacuation in place
 * of a fourth rotation.
 */
using static Factory.Application.WFBillonParameters;
using System.Collections.Generic;

namespace Factory.Exercise.Headrig
{
    public class WFd240
    {
        /// <summary>
        /// Adds a new plan instance on every call.
        /// </summary>
        static public void Register(WFHeadrigConsignsManager pConsignStack)
        {
            pConsignStack.add(new WFd240_01());

        } // Register //

        //##########################################################################

        public abstract class WFAHeadrigConsign_d240 : WFAHeadrigConsign
        {
            override public WFDiameter getDiameter()
            {
                return WFDiameter._240;

            } // getDiameter //

        } // WFAHeadrigConsign_d240 //
        
        //#########################################################################
        //#########################################################################
        //#########################################################################

        public class WFd240_01 : WFAHeadrigConsign_d240
        {
            /// <summary>
            /// Builds new steps in a new queue on every call; they leave it in the order they are
            /// enqueued.
            /// </summary>
            override protected Queue<WFHeadrigConsignStep> buildSteps()
            {
                Queue<WFHeadrigConsignStep> _steps = new Queue<WFHeadrigConsignStep>();

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                // Quarter turn with 150 as the base's first argument; the evacuation below reuses
                // 150.
                _steps.Enqueue(new WFHeadrigConsignStepRotate(90.0f, 150.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepEvacuate(WFCutContext.CC_AVIVE, 150.0f));

                return _steps;

            } // buildSteps //

        } // WFd240_01 //


    } // WFd240 //

} // Factory.Exercise.Headrig //
