/**
 * @file WFd350.cs
 * @brief File containing class WFd350.
 */

using System.Collections.Generic;
using Factory.Application;
using static Factory.Application.WFBillonParameters;
using Quarevo.Tools;

namespace Factory.Exercise.HeadrigG4
{
    /**
     * @class WFd350
     * @brief Collection of consigns with diameter = 350.
     * 
     */
    public class WFd350
    {
        /**
         * @brief Register the consigns
         * @param[in] pConsignStack the consign stack to register the consigns
         * @param[in] addRetakesInstructions Put to true to add the retakes to the performed instructions
         * 
         */
        public static void Register(WFHeadrigG4ConsignsManager pConsignStack, bool addRetakesInstructions)
        {
            // Exactly one regular 350 consign is registered. WFd350_02 tags its 15 and 32 cuts
            // CC_RETAKE and overrides buildCutList to count them. WFd350_01 tags its 15 and 27
            // cuts CC_SECONDARY and keeps the inherited cut list.
            if (addRetakesInstructions)
                pConsignStack.add(new WFd350_02());
            else
                pConsignStack.add(new WFd350_01());

            // The trap is registered through AddTrap rather than add, and in both branches, so the
            // retake option does not change it.
            pConsignStack.AddTrap(new WFd350_Trap());
        }

        /**
         * @class WFAHeadrigG4Consign_d350
         * @brief Base class for consigns with diameter = 350.
         * 
         */
        public abstract class WFAHeadrigG4Consign_d350 : WFAHeadrigG4Consign
        {
            /// <summary>
            /// The diameter of the consigns
            /// </summary>
            public override WFDiameter diameter => WFDiameter._350;
        }

        /**
         * @class WFd350_Trap
         * @brief Consigns with diameter = 350 not enough.
         * 
         */
        public class WFd350_Trap : WFAHeadrigG4Consign_d350
        {
            /// <summary>
            /// The cut method of the consigns
            /// </summary>
            public override CutMethod cutMethod => CutMethod.Plot;

            /// <summary>
            /// The consigns' steps
            /// </summary>
            /// <returns>A queue with the consigns' steps</returns>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                // A fresh queue is built on every call, so steps dequeued from an earlier result
                // do not affect a later one.
                Queue<WFHeadrigG4ConsignStep> wStepQueue = new Queue<WFHeadrigG4ConsignStep>();

                // The sequence opens with an unreferenced CC_DOSSE cut given no angle, unlike the
                // later NoRefCut steps, which pass one.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));

                // The first side takes three CC_SECONDARY cuts of 27 in a row, before any
                // rotation.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

                // The rotation of 180 comes before the second opening cut, and that cut also
                // carries 180, so the piece is turned before the opposite side is taken.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                // On this side the opening cut is the LastNoRefCut variant, because the sequence
                // has only two sides; in the four-side consigns it appears on the fourth side
                // only.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180f));
                // The second side takes five cuts of 27 instead of three, so the trap makes eight
                // cuts of 27 in total before evacuation.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                // The trap ends by evacuating as CC_FINISHED with 27, the same value as its cuts,
                // whereas the other consigns in this class evacuate with 180 after their side
                // cuts.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 27f));

                return wStepQueue;
            }
        }

        /**
         * @class WFd350_01
         * @brief Consign : 350 - 370 - 330 - 350 - 350
         *  use with headrigG4 option for retakes not displayed in performed instructions
         * 
         */
        public class WFd350_01 : WFAHeadrigG4Consign_d350
        {
            /// <summary>
            /// The cut method of the consigns
            /// </summary>
            public override CutMethod cutMethod => CutMethod.Quartelot;

            /// <summary>
            /// The consigns' steps
            /// </summary>
            /// <returns>A queue with the consigns' steps</returns>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                // The queue holds four sides of the same pattern: an unreferenced CC_DOSSE cut,
                // then a cut of 15 and a cut of 27, both CC_SECONDARY, with a rotation between
                // sides. Its order is the order in which the steps are enqueued.
                Queue<WFHeadrigG4ConsignStep> wStepQueue = new Queue<WFHeadrigG4ConsignStep>();

                // The first side carries no angle. Each later opening cut passes the same angle as
                // the rotation just before it, which is 180, then 90, then 180.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                // The side cuts always come before the rotation, so moving a rotation also moves
                // the cuts to another face.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                // This rotation passes two values, 90 and 180, unlike the single-value rotations.
                // The next cut uses 90, the first of them.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 180f));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));

                // The fourth side uses LastNoRefCut instead of NoRefCut, which marks it as the
                // closing side of the four.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                // A single CC_FINISHED evacuation with 180 follows the four sides. With
                // CC_SECONDARY cuts and no buildCutList override, no retake count is kept here.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 180f));
                return wStepQueue;
            }
        }

        /**
         * @class WFd350_DEBUG
         * @brief Consign : 350 - 180
         *  use with headrigG4 option for retakes not displayed in performed instructions
         * 
         */
        public class WFd350_DEBUG : WFAHeadrigG4Consign_d350
        {
            /// <summary>
            /// The cut method of the consigns
            /// </summary>
            public override CutMethod cutMethod => CutMethod.Plot;

            /// <summary>
            /// The consigns' steps
            /// </summary>
            /// <returns>A queue with the consigns' steps</returns>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                // The sequence has two blocks, each ending in a CC_FINISHED evacuation. The first
                // block holds one CC_RETAKE cut of 15 and evacuates with 180. The second block has
                // no side cuts and evacuates with 100.
                Queue<WFHeadrigG4ConsignStep> wStepQueue = new Queue<WFHeadrigG4ConsignStep>();

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_RETAKE));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 180f));

                // Unlike the first opening cut, this one passes 0 explicitly, then a rotation of
                // 180 and a second opening cut at 180 precede the evacuation.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 100f));

                return wStepQueue;
            }

            /// <summary>
            /// Builds the cutlist with the retakes
            /// </summary>
            /// <returns>The cutlist with the retakes</returns>
            protected override JSONArray buildCutList()
            {
                // Each key is a step value written as a string and each value a count. The entry
                // "15" → 1 matches the one CC_RETAKE cut of 15, and "180" → 1 matches the one
                // CC_FINISHED evacuation with 180.
                var cuts = new Dictionary<string, int>();
                cuts.Add(new KeyValuePair<string, int>("15", 1));
                cuts.Add(new KeyValuePair<string, int>("180", 1));

                // The dictionary is passed by ref, so BuildJSONCutList may change or replace the
                // local; it is not read again after the call.
                return BuildJSONCutList(ref cuts);
            }
        }

        /**
         * @class WFd350_02
         * @brief Consigns : 350 - 370 - 330 - 350 - 350
         *  use with headrigG4 option for retakes displayed in performed instructions
         */
        public class WFd350_02 : WFAHeadrigG4Consign_d350
        {
            /// <summary>
            /// The cut method of the consigns
            /// </summary>
            public override CutMethod cutMethod => CutMethod.Quartelot;

            /// <summary>
            /// The consigns' steps
            /// </summary>
            /// <returns>A queue with the consigns' steps</returns>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                // This sequence has the same four-side layout as WFd350_01, but its cuts are 15
                // and 32 tagged CC_RETAKE, and six more evacuation blocks follow the first
                // evacuation.
                Queue<WFHeadrigG4ConsignStep> wStepQueue = new Queue<WFHeadrigG4ConsignStep>();

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                // Each of the four sides repeats this pair, a 15 then a 32, giving four cuts of
                // each. These totals must match the counts in buildCutList.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_RETAKE));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_RETAKE));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_RETAKE));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_RETAKE));

                // As in WFd350_01, the two-value rotation is followed by an opening cut at 90, its
                // first value.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_RETAKE));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_RETAKE));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                // LastNoRefCut closes the fourth side before the first CC_FINISHED evacuation with
                // 180, which is the one counted under "180" in the cut list.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_RETAKE));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_RETAKE));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 180f));

                // From here on, each block is the same four steps: an opening cut at 0, a rotation
                // of 180, an opening cut at 180, and a CC_FINISHED evacuation. The blocks have no
                // side cuts.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                // The evacuation values alternate between 120 and 100 over the six blocks,
                // starting with 120. A block added or removed shifts the alternation of every
                // later block.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 120f));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 100f));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 120f));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 100f));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 120f));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 100f));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 120f));

                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                // The last block evacuates with 100. Once it is returned, the queue holds 46
                // steps: 19 for the four sides and first evacuation, then 27 in the blocks after
                // it.
                wStepQueue.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 100f));
                return wStepQueue;
            }

            /// <summary>
            /// Builds the cutlist with the retakes
            /// </summary>
            /// <returns>The cutlist with the retakes</returns>
            protected override JSONArray buildCutList()
            {
                // The counts follow buildSteps. Four CC_RETAKE cuts of 15 give "15" → 4, and four
                // of 32 give "32" → 4. "180" → 1 matches the single evacuation with 180. If the
                // side cuts in buildSteps change, these numbers must change with them.
                var cuts = new Dictionary<string, int>();
                cuts.Add(new KeyValuePair<string, int>("15", 4));
                cuts.Add(new KeyValuePair<string, int>("32", 4));
                cuts.Add(new KeyValuePair<string, int>("180", 1));

                // As in WFd350_DEBUG, the dictionary goes by ref to the base-class builder, and
                // its result is returned unchanged.
                return BuildJSONCutList(ref cuts);
            }
        }
    }
}
