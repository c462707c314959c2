/*
 * Defines cutting sequences for WFDiameter._400 as ordered queues of step objects, and registers
 * some of them with a WFHeadrigG4ConsignsManager. Register is the entry point: it hands new
 * consign objects to the manager and always adds the trap. Each consign derives from a nested
 * abstract class that fixes the diameter, then overrides cutMethod and buildSteps. Several also
 * override LoadResultProducts and buildCutList; their counts mirror each other and the number of
 * steps that produce each size. buildSteps fills a new Queue on every call. Queue is first-in
 * first-out, so steps come back out in the order they were enqueued.
 */
using static Factory.Application.WFBillonParameters;
using Quarevo.Tools;
using System.Collections.Generic;

namespace Factory.Exercise.HeadrigG4
{
    /// <summary>
    /// Consign Bucking for diameter 400
    /// </summary>
    public class WFd400
    {
        /// <summary>
        /// Fills the given manager for this diameter. With addRetakesInstructions false, it adds
        /// WFd400_01 to WFd400_06 through add, in numeric order, and then the trap. With it true,
        /// only the trap is added, so the trap is the one consign registered in both cases. Every
        /// call creates new instances, so calling it again passes the manager a second set of
        /// objects.
        /// </summary>
        public static void Register(WFHeadrigG4ConsignsManager pConsignStack, bool addRetakesInstructions)
        {
            // The flag gates only the six regular consigns; the AddTrap call below runs whatever
            // its value.
            if (!addRetakesInstructions)
            {
                // A regular consign for this diameter must be added inside this block to be
                // registered by this method when the flag is false.
                pConsignStack.add(new WFd400_01());
                pConsignStack.add(new WFd400_02());
                pConsignStack.add(new WFd400_03());
                pConsignStack.add(new WFd400_04());
                pConsignStack.add(new WFd400_05());
                // WFd400_06 is the last regular consign added here and the only one of the six
                // whose cutMethod is Plot.
                pConsignStack.add(new WFd400_06());
            }

            //TRAP
            pConsignStack.AddTrap(new WFd400_Trap());
        }

        /// <summary>
        /// Shared base for every consign in this file, so the diameter is declared only once. A
        /// consign for another diameter must not derive from it.
        /// </summary>
        public abstract class WFAHeadrigG4Consign_d400 : WFAHeadrigG4Consign
        {
            public override WFDiameter diameter
            {
                // Returns the same WFDiameter._400 value for every subclass, whatever its steps.
                get { return WFDiameter._400; }
            }
        }

        /// <summary>
        /// TRAP
        /// </summary>
        public class WFd400_Trap : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // The trap uses Plot, as WFd400_06 does; every other consign here returns
                // Quartelot.
                get { return CutMethod.Plot; }
            }

            /// <summary>
            /// Declares the trap's yield: ten _270x27 and four _27. A new dictionary replaces
            /// m_ResultProduct on each call. A collection initializer calls Add, so a repeated key
            /// would throw ArgumentException when this runs.
            /// </summary>
            protected override void LoadResultProducts()
            {
                m_ResultProduct = new Dictionary<Product, int>{
                                        {Product._270x27, 10},
                                        {Product._27, 4}
                                    };
            }

            /// <summary>
            /// Works one pair of opposite sides with a half turn between them, turns a quarter, and
            /// works the second pair the same way. It then slices the rest into equal 27 pieces and
            /// ends with an evacuation.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                // A fresh queue per call means a consumer that drains one queue leaves the next
                // build untouched.
                var queue = new Queue<WFHeadrigG4ConsignStep>();

                //1
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                // 270/10 is integer division done at compile time and gives 27. Any numerator from
                // 270 to 279 would also give 27, because the remainder is dropped. This is the
                // first of four CC_SECONDARY 27 cuts, the count declared for _27.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270/10, WFCutContext.CC_SECONDARY));
                // Rotate(180) turns to the opposite side so it can take the same cut as the first
                // side.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                // The side after the half turn opens with LastNoRefCut here, passing 180 as the
                // NoRefCut steps after half turns do.
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270/10, WFCutContext.CC_SECONDARY));
                // The quarter turn carries 270, which equals the ten 27 pieces sliced at the end:
                // 10 × 27 = 270.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 270));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                // The second pair repeats the first: one 27 CC_SECONDARY cut per side.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270/10, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                // As on the first pair, the side after the half turn opens with LastNoRefCut.
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
                // With this cut, four 27 CC_SECONDARY cuts are queued across the four sides.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270/10, WFCutContext.CC_SECONDARY));

                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270 / 10, WFCutContext.CC_FINISHED));
                // Nine CC_FINISHED 27 cuts are queued in a row, and the evacuation takes a tenth
                // 27 piece. 9 + 1 = 10 is the count declared for _270x27, so adding or removing
                // one of these lines means changing LoadResultProducts too.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270 / 10, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270 / 10, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270 / 10, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270 / 10, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270 / 10, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270 / 10, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270 / 10, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(270 / 10, WFCutContext.CC_FINISHED));
                // Evacuation is queued last, after every cut, so it is the final step a consumer
                // dequeues.
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 270 / 10));

                // The filled queue goes to the caller; the consign keeps no reference to it.
                return queue;
            }
        }

        /// <summary>
        /// 3 Resultats : 15 x 32 x 15 x 32 x 15 x 32 x 220
        /// </summary> 
        public class WFd400_01 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot, as for WFd400_02 to 05 and 07 to 13.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Cuts 15 and then 32 on each of four sides. The sides are worked as two pairs, with a
            /// half turn within a pair and a quarter turn between pairs. The center is then sliced
            /// into 55 pieces. LoadResultProducts and buildCutList are not overridden here, so they
            /// come from the base class.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep>();

                //1
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                // Each side takes 15 and then 32, both CC_SECONDARY. The three later sides repeat
                // this pair in the same order.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                // The quarter turn carries 220, which equals the four 55 pieces produced at the
                // end: 4 × 55 = 220.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 220));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                // The fourth side opens with LastNoRefCut and the second keeps NoRefCut. WFd400_02
                // to 05 follow the same arrangement.
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                
                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                // Together with the cut above and the one below, three CC_FINISHED 55 cuts are
                // queued.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                // The evacuation takes a fourth 55 piece after the three cuts and ends the queue.
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55));

                return queue;
            }
        }

        /// <summary>
        /// 2 Résultats : 15 x 32 x 15 x 32 x 110
        /// </summary>
        public class WFd400_02 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot, as for its neighbours.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Same four sides as WFd400_01, cut 15 and then 32 each. The center instead gets one
            /// 110 cut and a 110 evacuation.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep>();

                //1
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                // The quarter turn carries 220 = 110 + 110, the two center pieces queued below.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 220));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                // The fourth side opens with LastNoRefCut, as in WFd400_01.
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                
                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(110, WFCutContext.CC_FINISHED));
                // The evacuation takes the second 110 piece left after the single CC_FINISHED cut.
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 110));

                return queue;
            }
        }

        /// <summary>
        /// 2 Résultats : 15 x 42 x 15 x 42 x 200
        /// </summary>
        public class WFd400_03 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Each side takes 15 and then 42 instead of 15 and then 32. The center gets no
            /// CC_FINISHED cut at all, only a single 200 evacuation.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep>();

                //1
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                // 42 is the second side cut here. Every later side repeats the 15 then 42 order.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));
                // The quarter turn carries 200, the same value the center is evacuated at.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 200));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                // The fourth side opens with LastNoRefCut.
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));
                
                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 200));

                // The queue ends with the fourth side's 42 cut followed directly by the single
                // evacuation.
                return queue;
            }
        }

        /// <summary>
        /// 2 Résultats : 15 x 32 x 15 x 32 x 75
        /// </summary>
        public class WFd400_04 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Same 15 and 32 side cuts as WFd400_01. The center is cut into two 75 pieces and then
            /// a third 75 piece is evacuated.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep>();

                //1
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                // The quarter turn carries 220, as in WFd400_01, 02 and 05.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 220));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));

                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(75, WFCutContext.CC_FINISHED));
                // Second of two CC_FINISHED 75 cuts. The evacuation below gives three 75 pieces in
                // all.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(75, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 75));

                return queue;
            }
        }

        /// <summary>
        /// 2 Résultats : 15 x 32 x 15 x 32 x 3 x 220
        /// </summary>
        public class WFd400_05 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Same 15 and 32 side cuts as WFd400_01. The center is not cut and leaves as one 220
            /// evacuation, the value carried by the quarter turn.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep>();

                //1
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                // The quarter turn carries 220, the same value as the final evacuation.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 220));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                // The fourth side opens with LastNoRefCut, as in WFd400_01 to 04.
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));

                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 220));

                // The queue ends right after the evacuation, with no CC_FINISHED cut queued.
                return queue;
            }
        }

        /// <summary>
        /// 1 résultat : 59 x 59 x 15 x 59 x 59
        /// </summary>
        public class WFd400_06 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Plot, like the trap.
                get { return CutMethod.Plot; }
            }

            /// <summary>
            /// Works only one pair of sides, with no quarter turn: two 59 cuts, a half turn, then
            /// 15 and two 59 cuts. Every cut is CC_SECONDARY, and the final evacuation is also
            /// tagged CC_SECONDARY, unlike the CC_FINISHED evacuations elsewhere in this file.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep>();

                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                // Both 59 cuts on this first side come before the half turn.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(59, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(59, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                // The side after the half turn opens with LastNoRefCut, as in the trap.
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
                // This side takes 15 before its two 59 cuts, a cut the first side does not have.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(59, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(59, WFCutContext.CC_SECONDARY));
                // The evacuation carries 59, the size of the cuts just before it.
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_SECONDARY, 59));

                return queue;
            }
        }

        /// <summary>
        /// 16 résultats (+2+4) : 27 x 90 x 27 x 90 x 27 x 90 x 27 x 90 x 27 x 90 x 90 x 90 x 90 x 90 x 90 x 90
        /// </summary>
        public class WFd400_07 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Declares nine _90x90, two _90x27 and two _27. buildCutList repeats these counts
            /// under string keys, with the middle one written "27x90", so the two methods must be
            /// edited together.
            /// </summary>
            protected override void LoadResultProducts()
            {
                m_ResultProduct = new Dictionary<Product, int>{
                                        {Product._90x90, 9},
                                        {Product._90x27, 2},
                                        {Product._27, 2}
                                    };
            }

            /// <summary>
            /// The first pair takes 27 CC_SECONDARY and 90 CC_RETAKE on each side. After a quarter
            /// turn, the second pair takes 27 and 90 as CC_FINISHED and ends with an evacuation.
            /// Two identical blocks follow, each giving three 90 pieces. The CC_FINISHED 90 cuts
            /// and 90 evacuations count 3 + 3 + 3 = 9, the _90x90 count.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep>();

                // Dosse 1
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                // The 90 cut on the first pair is tagged CC_RETAKE, not CC_SECONDARY like the 27
                // before it.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_RETAKE));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_RETAKE));
                // The quarter turn carries 90, the retake size used on the first pair.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 90));

                // Dosse 2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                // On this pair the 27 and 90 cuts are CC_FINISHED. The first pair gave two
                // CC_SECONDARY 27 cuts and this pair gives two CC_FINISHED 27 cuts, two each, as
                // in the declared _27 and _90x27 counts.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                // This evacuation closes the second pair's work but is not the last step of the
                // queue. The blocks below follow it.
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90));

                // Dosse 3
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 67, 0));
                // Each later block has the same shape: NoRefCut carrying 67 and 0, this half turn,
                // NoRefCut at 180, two 90 CC_FINISHED cuts and a 90 evacuation.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90));

                // Second identical block. Adding another means copying all five steps in order and
                // raising the _90x90 and "90x90" counts by three.
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 67, 0));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90));

                return queue;
            }

            /// <summary>
            /// Builds the JSON cut list from the same counts as LoadResultProducts: 2 "27", 2
            /// "27x90" and 9 "90x90". The keys are plain strings, so the compiler does not catch a
            /// misspelt key.
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cuts = new Dictionary<string, int>
                    {
                        { "27", 2 },
                        { "27x90", 2 },
                        { "90x90", 9 }
                    };
                // BuildJSONCutList receives the dictionary by ref and could replace the local, but
                // the local is not read afterwards.
                return BuildJSONCutList(ref cuts);
            }
        }

        /// <summary>
        /// Cas moeles droites (horizontales)
        /// 1:27 x 42 x 27 x 42 x 42 x 42 x 42 x 42 x 1:220 
        /// 2:1:220
        /// 3:1:220
        /// </summary>
        public class WFd400_08 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Declares eight _220x42, four _15 and two _27. These are the same counts as the
            /// string keys in buildCutList.
            /// </summary>
            protected override void LoadResultProducts()
            {
                m_ResultProduct = new Dictionary<Product, int>{
                                        {Product._220x42, 8},
                                        {Product._15, 4},
                                        {Product._27, 2}
                                    };
            }

            /// <summary>
            /// The first pair takes 15 CC_SECONDARY and 42 CC_RETAKE per side. After a quarter turn
            /// carrying 220, the second pair takes 15 and 27 CC_SECONDARY. The center gets five 42
            /// cuts and a 42 evacuation, then two blocks each end in a 220 evacuation. The four
            /// CC_SECONDARY 15 cuts and two 27 cuts match the _15 and _27 counts.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                // The empty braces are an empty collection initializer, so the queue starts with
                // no steps, just like the plain constructor.
                var queue = new Queue<WFHeadrigG4ConsignStep> { };

                //1 
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                // The retake cut is 42, the same size as the CC_FINISHED center cuts below.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_RETAKE));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_RETAKE));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 220));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                // The second pair takes 27 after its 15 cut instead of 42. Only the first pair
                // carries CC_RETAKE steps.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));

                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_FINISHED));
                // Five CC_FINISHED 42 cuts plus the 42 evacuation give six pieces. Adding the one
                // 220 evacuation in each of the two blocks below gives eight outputs, the _220x42
                // count.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 42));

                //Dosse 2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0, 0));
                // Each later block opens with NoRefCut carrying 0 and 0, turns half and evacuates
                // 220 without any sized cut.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 220));

                //Dosse 3
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0, 0));
                // Same three-step shape as the block above, queued again for the second 220
                // evacuation.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 220));

                return queue;
            }

            /// <summary>
            /// Mirrors LoadResultProducts under string keys: 4 "15", 2 "27" and 8 "220x42".
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cuts = new Dictionary<string, int>
                    {
                        { "15", 4 },
                        { "27", 2 },
                        { "220x42", 8 }
                    };
                return BuildJSONCutList(ref cuts);
            }
        }

        /// <summary>
        /// RETAKE EN 90 x 90 
        /// 1:15 x 27 x 90 x 15 x 27 x 90 x 90 x 90 x 15 x 27 x 90 x 90 x 90 x 90 x 90
        /// 2:2x90+27+15+2x90
        /// 3:90+2x90+13+2x90+15+2x90+15+2x90
        /// </summary> 
        public class WFd400_09 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Declares ten _90x90, two _27 and two _15, the same counts as buildCutList.
            /// </summary>
            protected override void LoadResultProducts()
            {
                m_ResultProduct = new Dictionary<Product, int>{
                                        {Product._90x90, 10},
                                        {Product._27, 2},
                                        {Product._15, 2}
                                    };
            }

            /// <summary>
            /// The first pair takes 15 and 27 CC_SECONDARY and then 90 CC_RETAKE on each side,
            /// followed by a quarter turn carrying 90. The second pair and two later blocks produce
            /// the CC_FINISHED 90 pieces. The blocks open with a step whose size comes from a
            /// settings value read when the queue is built.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep> { };

                //1 
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                // The retake is 90, the size of every CC_FINISHED piece in this consign.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_RETAKE));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_RETAKE));
                // The quarter turn carries 90, matching the retake size, as in WFd400_07.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 90));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                // On the second pair, one 90 cut comes before the half turn. After it come two
                // more cuts and an evacuation, four CC_FINISHED 90 pieces in all.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90));

                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 2 * WFAutopilotDosseCutSize.Default.CutSizeMM, 0));
                // The LastNoRefCut just above reads WFAutopilotDosseCutSize.Default.CutSizeMM each
                // time buildSteps runs and doubles it, so a changed setting shows up in the next
                // queue built. WFd400_10 and 11 pass a fixed 2 * 30 = 60 in the same place.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                // Two 90 cuts plus the evacuation give three pieces. The next block adds three
                // more, so 4 + 3 + 3 = 10, the _90x90 count.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90));

                // The second block opens with NoRefCut rather than LastNoRefCut, carrying the same
                // doubled setting value.
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 2 * WFAutopilotDosseCutSize.Default.CutSizeMM, 0));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90));

                return queue;
            }

            /// <summary>
            /// Mirrors LoadResultProducts under string keys: 2 "15", 2 "27" and 10 "90x90".
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cuts = new Dictionary<string, int>
                    {
                        { "15", 2 },
                        { "27", 2 },
                        { "90x90", 10 }
                    };
                return BuildJSONCutList(ref cuts);
            }
        }

        /// <summary>
        /// RETAKE EN 32
        /// 1 : 15 x 27 x 90 x 15 x 27 x 32 x 2x180+2x15  
        /// 2 : 2x180+2xx15+2x180+2x15
        /// </summary> 
        public class WFd400_10 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Declares ten _180x32, four _27 and two _15, the same counts as buildCutList.
            /// </summary>
            protected override void LoadResultProducts()
            {
                m_ResultProduct = new Dictionary<Product, int>{
                                        {Product._180x32, 10},
                                        {Product._27, 4},
                                        {Product._15, 2}
                                    };
            }

            /// <summary>
            /// The first pair takes 15 and 27 CC_SECONDARY and then a 32 CC_RETAKE per side,
            /// followed by a quarter turn carrying 180. The second pair takes 27 per side and then
            /// slices 32 pieces. Two blocks each evacuate one 180 piece without sized cuts.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep> { };

                //1 
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                // The retake is 32, the size of the CC_FINISHED center pieces.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_RETAKE));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_RETAKE));
                // The quarter turn carries 180, which is also the size of the two final
                // evacuations.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 180));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                // This side takes only a 27 CC_SECONDARY cut. With two on the first pair and one
                // after the half turn, four 27 cuts are queued, the _27 count.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                // Seven CC_FINISHED 32 cuts and the 32 evacuation give eight pieces. The two 180
                // evacuations below bring the total to ten, the _180x32 count.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 32));

                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 2 * 30, 0));
                // The LastNoRefCut above passes 2 * 30 = 60 and 0. The block then turns half,
                // queues NoRefCut at 180 and evacuates 180.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 180));

                // Second identical block; both blocks open with LastNoRefCut.
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 2 * 30, 0));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 180));

                return queue;
            }

            /// <summary>
            /// Mirrors LoadResultProducts under string keys: 2 "15", 4 "27" and 10 "180x32".
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cuts = new Dictionary<string, int>
                    {
                        { "15", 2 },
                        { "27", 4 },
                        { "180x32", 10 }
                    };
                return BuildJSONCutList(ref cuts);
            }
        }

        /// <summary>
        /// RETAKE EN 55
        /// 1 : 15 x 27 x 90 x 15 x 27 x 90 x 90 x 90 x 90 x 90 x 90 x 15 x 55 x 55 x 55 x 55 x 55 x 90 x 90 x 90 x 90 x 90
        /// 2 : 2x90+15+55+55+55+90+90+15+55+55+55+32
        /// 3 : 2x90+15+13+2x90+15+2x90+15+13 
        /// </summary> 
        public class WFd400_11 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Declares sixteen _90x55, two _27 and two _15, the same counts as buildCutList.
            /// </summary>
            protected override void LoadResultProducts()
            {
                m_ResultProduct = new Dictionary<Product, int>{
                                        {Product._90x55, 16},
                                        {Product._27, 2},
                                        {Product._15, 2}
                                    };
            }

            /// <summary>
            /// The first pair matches WFd400_09, with 15 and 27 CC_SECONDARY and a 90 CC_RETAKE per
            /// side and a quarter turn carrying 90. After that, all CC_FINISHED pieces are 55,
            /// spread over the second pair and two blocks.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep> { };

                //1 
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_RETAKE));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_RETAKE));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 90));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                // The first side of the second pair gets only its NoRefCut before the half turn.
                // All 55 cuts on this pair come after it.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                // Five CC_FINISHED 55 cuts plus the evacuation give six pieces.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55));

                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 2 * 30, 0));
                // The block above opens with LastNoRefCut passing 2 * 30 = 60 and 0. It then gets
                // four 55 cuts and a 55 evacuation, five pieces.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55));
                // A second block with the same steps adds five more pieces: 6 + 5 + 5 = 16, the
                // _90x55 count.
                queue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 2 * 30, 0));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55));

                return queue;
            }

            /// <summary>
            /// Mirrors LoadResultProducts under string keys: 2 "15", 2 "27" and 16 "90x55".
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cuts = new Dictionary<string, int>
                    {
                        { "15", 2 },
                        { "27", 2 },
                        { "90x55", 16 }
                    };
                return BuildJSONCutList(ref cuts);
            }
        }

        /// <summary>
        /// RETAKE EN 42 / 32 / 15
        /// 1 : 15 x 45 x 90 x 15 x 45 x 90 x 42 x 42 x 42 x 42 x 42 x 32 x 32 x 32 x 32 x 15
        /// 2 : 2x42+2x32+15+2x42+2x32+15+32+15+15
        /// 3 : 2x42+2x32+15+2x42+32+15+32+15+15
        /// </summary>
        public class WFd400_12 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Declares three _200x100 and two each of _27, _32 and _42, the same counts as
            /// buildCutList.
            /// </summary>
            protected override void LoadResultProducts()
            {
                m_ResultProduct = new Dictionary<Product, int>{
                                        {Product._200x100, 3},
                                        {Product._27, 2},
                                        {Product._32, 2},
                                        {Product._42, 2}
                                    };
            }

            /// <summary>
            /// The first pair takes 32 and then 42 per side, and the second pair takes 27 per side,
            /// all CC_SECONDARY, two of each size. The center gets two 100 cuts and a 100
            /// evacuation, three pieces for _200x100. No step here is tagged CC_RETAKE, and the
            /// queue ends at the first evacuation.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep> { };

                //1 
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(32, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));
                // The quarter turn carries 200, which equals two 100 pieces: 2 × 100 = 200.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 200));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
                // First of two CC_FINISHED 100 cuts; the evacuation below takes the third piece.
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(100, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(100, WFCutContext.CC_FINISHED));
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 100));

                return queue;
            }

            /// <summary>
            /// Mirrors LoadResultProducts under string keys: 2 each of "27", "32" and "42", and 3
            /// "200x100".
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cuts = new Dictionary<string, int>
                    {
                        { "27", 2 },
                        { "32", 2 },
                        { "42", 2 },
                        { "200x100", 3 }
                    };
                return BuildJSONCutList(ref cuts);
            }
        }

        /// <summary>
        /// 3 RESULTATS : 15 x 42 x 15 x 42 x 15 x 42 x 250
        /// </summary>
        public class WFd400_13 : WFAHeadrigG4Consign_d400
        {
            public override CutMethod cutMethod
            {
                // Quartelot.
                get { return CutMethod.Quartelot; }
            }

            /// <summary>
            /// Declares one _250x250, four _42 and four _15, the same counts as buildCutList.
            /// </summary>
            protected override void LoadResultProducts()
            {
                m_ResultProduct = new Dictionary<Product, int>{
                                        {Product._250x250, 1},
                                        {Product._42, 4},
                                        {Product._15, 4}
                                    };
            }

            /// <summary>
            /// Follows the shape of WFd400_03, with 15 and 42 per side and a whole center, here
            /// evacuated at 250. Both sides after a half turn open with NoRefCut, so no
            /// LastNoRefCut step is queued. The four 15 and four 42 CC_SECONDARY cuts match the
            /// declared counts.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var queue = new Queue<WFHeadrigG4ConsignStep>();

                //1 
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));
                // The quarter turn carries 250, the same value as the single center evacuation.
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 250));

                //2
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
                queue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
                queue.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));

                //3
                queue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 250));

                // The queue ends with one evacuation after the fourth side's cuts, giving the
                // single _250x250 piece.
                return queue;
            }

            /// <summary>
            /// Mirrors LoadResultProducts under string keys: 4 "15", 4 "42" and 1 "250x250".
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cuts = new Dictionary<string, int>
                    {
                        { "15", 4 },
                        { "42", 4 },
                        { "250x250", 1 }
                    };
                return BuildJSONCutList(ref cuts);
            }
        }
    }
}
