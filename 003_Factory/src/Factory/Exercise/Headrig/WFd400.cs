/*
 * Defines the six 400 diameter cutting plans and registers them with a consigns manager in the
 * order _01 to _06. A shared abstract base fixes the diameter at WFDiameter._400, so each nested
 * plan only supplies buildSteps. Plans _01 to _05 share a four-face pattern: a no-reference cut,
 * two flacheux cuts and a rotation, with half turns between faces one and two and between faces
 * three and four, and a quarter turn with sawing rest between faces two and three. These plans
 * differ in their cut consigns and in how the final face ends. Plan _06 uses two faces only.
 */
using static Factory.Application.WFBillonParameters;
using System.Collections.Generic;

namespace Factory.Exercise.Headrig
{
    public class WFd400
    {
        /// <summary>
        /// Each call adds six new plan instances; the order here is the order in which the manager
        /// receives them.
        /// </summary>
        static public void Register(WFHeadrigConsignsManager pConsignStack)
        {
            pConsignStack.add(new WFd400_01());
            pConsignStack.add(new WFd400_02());
            pConsignStack.add(new WFd400_03());
            pConsignStack.add(new WFd400_04());
            pConsignStack.add(new WFd400_05());
            pConsignStack.add(new WFd400_06());

        } // Register //

        //##########################################################################

        public abstract class WFAHeadrigConsign_d400 : WFAHeadrigConsign
        {
            /// <summary>
            /// Pins the diameter for all six plans below, none of which overrides getDiameter.
            /// </summary>
            override public WFDiameter getDiameter()
            {
                return WFDiameter._400;

            } // getDiameter //

        } // WFAHeadrigConsign_d400 //

        //#########################################################################
        //#########################################################################
        //#########################################################################

        public class WFd400_01 : WFAHeadrigConsign_d400
        {
            /// <summary>
            /// Builds a new queue and new steps per call; a Queue is first in, first out, so the
            /// order of the Enqueue calls below is the order in which steps leave it.
            /// </summary>
            override protected Queue<WFHeadrigConsignStep> buildSteps()
            {
                Queue<WFHeadrigConsignStep> _steps = new Queue<WFHeadrigConsignStep>();

                // The first no-reference cut passes no orientation, so the base receives 0 for
                // both consign and orientation.
                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                // Orientation 180 repeats the angle of the rotation just before it; the same
                // pairing recurs at 90 and 180 on the later faces.
                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                // Quarter turn: 90 goes to orientation, and 220 goes to the base's first argument
                // under consign_RotateSR.
                _steps.Enqueue(new WFHeadrigConsignStepRotate(90.0f, 220.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                // Unlike the earlier no-reference cuts, this one is the last-claw variant, which
                // still reports isNoReferenceCut.
                _steps.Enqueue(new WFHeadrigConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                // After the two flacheux cuts, three 55 cuts switch the context to CC_AVIVE.
                _steps.Enqueue(new WFHeadrigConsignStepCut(55.0f, WFCutContext.CC_AVIVE));
                _steps.Enqueue(new WFHeadrigConsignStepCut(55.0f, WFCutContext.CC_AVIVE));
                _steps.Enqueue(new WFHeadrigConsignStepCut(55.0f, WFCutContext.CC_AVIVE));
                // The evacuation repeats 55, the consign of the cuts just before it; plan _02 does
                // the same with 110 and plan _04 with 75.
                _steps.Enqueue(new WFHeadrigConsignStepEvacuate(WFCutContext.CC_AVIVE, 55.0f));

                return _steps;

            } // buildSteps //

        } // WFd400_01 //

        //#########################################################################

        public class WFd400_02 : WFAHeadrigConsign_d400
        {
            /// <summary>
            /// Same faces as _01; only the ending differs, with one 110 avive cut before evacuating
            /// at 110 instead of three 55 cuts.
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
                _steps.Enqueue(new WFHeadrigConsignStepRotate(90.0f, 220.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                // One 110 cut here replaces the three 55 cuts of plan _01.
                _steps.Enqueue(new WFHeadrigConsignStepCut(110.0f, WFCutContext.CC_AVIVE));
                _steps.Enqueue(new WFHeadrigConsignStepEvacuate(WFCutContext.CC_AVIVE, 110.0f));

                return _steps;

            } // buildSteps //

        } // WFd400_02 //

        //#########################################################################

        public class WFd400_03 : WFAHeadrigConsign_d400
        {
            /// <summary>
            /// Same four-face pattern, but with a second flacheux cut of 42 instead of 32 and a
            /// sawing rest of 200; no avive cuts come before the evacuation.
            /// </summary>
            override protected Queue<WFHeadrigConsignStep> buildSteps()
            {
                Queue<WFHeadrigConsignStep> _steps = new Queue<WFHeadrigConsignStep>();

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(42.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(42.0f, WFCutContext.CC_FLACHEUX));
                // Sawing rest 200 here matches the evacuation size at the end of this plan.
                _steps.Enqueue(new WFHeadrigConsignStepRotate(90.0f, 200.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(42.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(42.0f, WFCutContext.CC_FLACHEUX));
                // Evacuates straight after the flacheux cuts with 200, as the 240 plan and the
                // first 300 plan do with their own sawing rest.
                _steps.Enqueue(new WFHeadrigConsignStepEvacuate(WFCutContext.CC_AVIVE, 200.0f));

                return _steps;

            } // buildSteps //

        } // WFd400_03 //

        //#########################################################################

        public class WFd400_04 : WFAHeadrigConsign_d400
        {
            /// <summary>
            /// Like _01, but every face opens with a 27 flacheux cut instead of 15, and the last
            /// face ends with two 75 avive cuts.
            /// </summary>
            override protected Queue<WFHeadrigConsignStep> buildSteps()
            {
                Queue<WFHeadrigConsignStep> _steps = new Queue<WFHeadrigConsignStep>();

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                // 27 replaces the 15 used as the first flacheux cut by plans _01, _02, _03 and
                // _05.
                _steps.Enqueue(new WFHeadrigConsignStepCut(27.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(27.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(90.0f, 220.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(27.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(27.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                // Two 75 cuts here, against three 55 cuts in _01 and one 110 cut in _02.
                _steps.Enqueue(new WFHeadrigConsignStepCut(75.0f, WFCutContext.CC_AVIVE));
                _steps.Enqueue(new WFHeadrigConsignStepCut(75.0f, WFCutContext.CC_AVIVE));
                _steps.Enqueue(new WFHeadrigConsignStepEvacuate(WFCutContext.CC_AVIVE, 75.0f));

                return _steps;

            } // buildSteps //

        } // WFd400_04 //

        //#########################################################################

        public class WFd400_05 : WFAHeadrigConsign_d400
        {
            /// <summary>
            /// Same faces as _01, ending like _03 with an immediate evacuation; its evacuation
            /// size, 220, equals the sawing rest of its quarter turn.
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
                _steps.Enqueue(new WFHeadrigConsignStepRotate(90.0f, 220.0f));

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                _steps.Enqueue(new WFHeadrigConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(32.0f, WFCutContext.CC_FLACHEUX));
                // Compare _03, which evacuates at 200 after 42 cuts; here the value is 220 after
                // 32 cuts.
                _steps.Enqueue(new WFHeadrigConsignStepEvacuate(WFCutContext.CC_AVIVE, 220.0f));

                return _steps;

            } // buildSteps //

        } // WFd400_05 //

        //#########################################################################

        public class WFd400_06 : WFAHeadrigConsign_d400
        {
            /// <summary>
            /// Two-face plan like the second 300 plan: a single half turn, then the last-claw face,
            /// with 59 flacheux cuts and a flacheux evacuation.
            /// </summary>
            override protected Queue<WFHeadrigConsignStep> buildSteps()
            {
                Queue<WFHeadrigConsignStep> _steps = new Queue<WFHeadrigConsignStep>();

                _steps.Enqueue(new WFHeadrigConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                // The first face has no cut below 59 here, while the second face still opens with
                // a 15 cut.
                _steps.Enqueue(new WFHeadrigConsignStepCut(59.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(59.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepRotate(180.0f));

                // With only one rotation, the second face is already the last, so it uses the
                // last-claw variant.
                _steps.Enqueue(new WFHeadrigConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180.0f));
                _steps.Enqueue(new WFHeadrigConsignStepCut(15.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(59.0f, WFCutContext.CC_FLACHEUX));
                _steps.Enqueue(new WFHeadrigConsignStepCut(59.0f, WFCutContext.CC_FLACHEUX));
                // The evacuation keeps CC_FLACHEUX and 59, the same ending as the second 300 plan.
                _steps.Enqueue(new WFHeadrigConsignStepEvacuate(WFCutContext.CC_FLACHEUX, 59.0f));

                return _steps;

            } // buildSteps //

        } // WFd400_06 //


    } // WFd400 //

} // Factory.Exercise.Headrig //
