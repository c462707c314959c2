/*
 * Describes how a 300-diameter log is sawn on the G4 headrig, as consign classes that Register
 * hands to a WFHeadrigG4ConsignsManager. Each consign inherits its diameter from
 * WFAHeadrigG4Consign_d300 and overrides cutMethod and buildSteps. Most also fill the inherited
 * m_ResultProduct in LoadResultProducts, and build a name-to-count dictionary that
 * BuildJSONCutList turns into a JSONArray. buildSteps returns a Queue, so steps come back out in
 * exactly the order they were enqueued: reference cuts on the dosse, thickness cuts, rotations and
 * evacuations. Moving an Enqueue call changes the order in which steps are handed out.
 */
using System;
using System.Collections.Generic;
using static Factory.Application.WFBillonParameters;
using Quarevo.Tools;
using UnityEngine;

// ReSharper disable once CheckNamespace
// The namespace is left like this to allow consigns to retrieve the right parameters features
namespace Factory.Exercise.HeadrigG4
{
    public class WFd300
    {
        /// <summary>
        /// With addRetakesInstructions true, the call registers only WFd300_Trap. With false, it
        /// registers three consigns: WFd300_01, then WFd300_02 through add, and the trap through
        /// AddTrap.
        /// </summary>
        public static void Register( WFHeadrigG4ConsignsManager pConsignStack, bool addRetakesInstructions )
        {
            // Add normal consigns that are read if there is no retake.
            if (!addRetakesInstructions)
            {
                pConsignStack.add(new WFd300_01());
                pConsignStack.add(new WFd300_02());
            }

            // Add trap consign that is always read.
            pConsignStack.AddTrap(new WFd300_Trap());
        }

        /// <summary>
        /// Abstract base shared by every consign in this file, so only its subclasses are
        /// instantiated. Its single override pins the diameter, which leaves each subclass to
        /// supply a cut method and its steps.
        /// </summary>
        public abstract class WFAHeadrigG4Consign_d300 : WFAHeadrigG4Consign
        {
            #region Attributes

            /// <summary>
            /// No subclass here overrides this, so every consign in the file reports
            /// WFDiameter._300.
            /// </summary>
            public override WFDiameter diameter
            {
                get { return WFDiameter._300; }
            }

            #endregion

            #region LinkedConsign

            #endregion
        }

        /// <summary>
        /// The consign registered on every call to Register, using CutMethod.Plot. Its steps and
        /// m_ResultProduct agree on four _27 pieces and seven _190x27 pieces.
        /// </summary>
        public class WFd300_Trap : WFAHeadrigG4Consign_d300
        {
            #region Attributes

            public override CutMethod cutMethod
            {
                get { return CutMethod.Plot; }
            }

            #endregion

            #region LinkedConsign

            #endregion

            #region Steps

            /// <summary>
            /// Fills the inherited m_ResultProduct with expected output counts, each traceable to
            /// buildSteps. Product._27 = 4 equals the four CC_SECONDARY cuts of 27f.
            /// </summary>
            protected override void LoadResultProducts()
            {
                m_ResultProduct = new Dictionary<Product, int>()
                {
                    {Product._190x27, 7},
                    {Product._27, 4}
                };
            }

            /// <summary>
            /// Works four sides in turn: a reference cut on the dosse, then a 27f CC_SECONDARY cut,
            /// with rotations in between. Six CC_FINISHED cuts of 27f and one evacuation of 27f
            /// make seven finished steps. That is the 7 given for Product._190x27.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var outList = new Queue<WFHeadrigG4ConsignStep>();

                // The first reference cut takes no angle. Each later one repeats the angle of the
                // rotation just before it: 180f after a half turn, 90f after a quarter turn.
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                // The reference cuts after each half turn use the LastNoRefCut step class here,
                // where WFd300_06 and WFd300_08 use NoRefCut at the same places.
                outList.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

                // Quarter turn to the third side. The 190f passed as second argument is the same
                // figure as the 190 in Product._190x27.
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(90f, 190f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

                // Six finished cuts, not seven. The seventh counted _190x27 piece corresponds to
                // the evacuation step, so adding a cut here means raising the count in
                // m_ResultProduct as well.
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 27f));

                return outList;
            }

            #endregion
        }

        /// <summary>
        /// Quartelot consign, registered first when retakes are off. It works four sides with 15f
        /// CC_SECONDARY cuts and ends with an evacuation of 200f, the value also passed to its
        /// quarter turn. It overrides neither LoadResultProducts nor buildCutList.
        /// </summary>
        public class WFd300_01 : WFAHeadrigG4Consign_d300
        {
            #region Attributes

            public override CutMethod cutMethod
            {
                get { return CutMethod.Quartelot; }
            }

            #endregion

            #region LinkedConsign

            #endregion

            #region Steps

            /// <summary>
            /// Same four-side pattern as the trap, but with 15f cuts and no CC_FINISHED cuts. After
            /// the fourth side cut, the queue goes straight to the evacuation.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var outList = new Queue<WFHeadrigG4ConsignStep>();

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));

                // The 200f here is the same value the final evacuation step receives.
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(90f, 200f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));

                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));

                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 200f));

                return outList;
            }

            #endregion
        }

        /// <summary>
        /// Plot consign, registered second when retakes are off. Only two opposite sides are
        /// worked, each with a reference cut and two side cuts. It is the only consign here whose
        /// evacuation uses CC_SECONDARY rather than CC_FINISHED.
        /// </summary>
        public class WFd300_02 : WFAHeadrigG4Consign_d300
        {
            #region Attributes

            public override CutMethod cutMethod
            {
                get { return CutMethod.Plot; }
            }


            #endregion

            #region LinkedConsign

            #endregion

            #region Steps

            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var outList = new Queue<WFHeadrigG4ConsignStep>();

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
                // The first side takes 15f then 59f. The opposite side takes 32f then 59f, so the
                // two sides are not cut alike.
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(59f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(59f, WFCutContext.CC_SECONDARY));

                // Evacuates with 59f, the thickness of the last side cut.
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_SECONDARY, 59f));

                return outList;
            }

            #endregion
        }

        /// <summary>
        /// Quartelot consign whose thickness cuts all use CC_RETAKE. Two opposite sides get retake
        /// cuts, then a quarter turn. Five groups follow, each made of a reference cut, a half
        /// turn, a second reference cut and an evacuation. It does not override LoadResultProducts.
        /// </summary>
        public class WFd300_03 : WFAHeadrigG4Consign_d300
        {
            #region Attributes

            public override CutMethod cutMethod
            {
                get { return CutMethod.Quartelot; }
            }

            #endregion

            #region LinkedConsign

            #endregion

            #region Steps

            /// <summary>
            /// The retake cuts are 15f, 59f, 32f and 59f. These are the counts buildCutList lists:
            /// 15 once, 59 twice, 32 once.
            /// </summary>
            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var outList = new Queue<WFHeadrigG4ConsignStep>();

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_RETAKE));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(59f, WFCutContext.CC_RETAKE));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_RETAKE));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(59f, WFCutContext.CC_RETAKE));
                // The quarter turn carries 59f, the thickness of the last retake cut. Other
                // consigns pass a larger figure here, such as 190f or 200f.
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(90f, 59f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90f));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                // The first of five evacuations, with values 180f, 160f, 120f, 160f and 100f in
                // that order. Each sits at the end of its own four-step group.
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 180f));

                // Each group opens with a reference cut that takes no angle, like the first cut of
                // the whole queue.
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 160f));

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 120f));

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 160f));

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 100f));

                return outList;
            }

            /// <summary>
            /// Keys are product names as strings and values are counts, here matching the retake
            /// cuts in buildSteps. The dictionary is passed by ref to BuildJSONCutList, which
            /// returns the JSONArray.
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var jsonDico = new Dictionary<string, int>
                {
                    {"15", 1},
                    {"59", 2},
                    {"32", 1}
                };

                return BuildJSONCutList(ref jsonDico);
            }

            #endregion
        }

        /// <summary>
        /// Quartelot consign for four _15 pieces and five _220x42 pieces. It follows the trap's
        /// structure, with 15f side cuts, a quarter turn at 220f and 42f finished cuts.
        /// </summary>
        public class WFd300_04 : WFAHeadrigG4Consign_d300
        {
            #region Attributes

            public override CutMethod cutMethod
            {
                get { return CutMethod.Quartelot; }
            }

            #endregion

            #region LinkedConsign

            #endregion

            #region Steps

            /// <summary>
            /// Four CC_SECONDARY cuts of 15f give Product._15 = 4. Four CC_FINISHED cuts of 42f
            /// plus the 42f evacuation give Product._220x42 = 5.
            /// </summary>
            protected override void LoadResultProducts()
            {
                m_ResultProduct = new Dictionary<Product, int>()
                {
                    {Product._220x42, 5},
                    {Product._15, 4}
                };
            }

            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var outList = new Queue<WFHeadrigG4ConsignStep>();

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));

                // The 220f matches the 220 of Product._220x42.
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(90f, 220f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));

                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));

                // Four finished cuts. With the evacuation they make the five pieces counted in
                // m_ResultProduct.
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 42f));

                return outList;
            }

            /// <summary>
            /// Repeats the figures of LoadResultProducts under string keys. Changing a count in one
            /// without the other makes the two lists disagree.
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var jsonDico = new Dictionary<string, int>
                {
                    {"15", 4},
                    {"220x42", 5}
                };

                return BuildJSONCutList(ref jsonDico);
            }


            #endregion
        }

        /// <summary>
        /// Quartelot consign for two _32, two _90x32 and four _90x90 pieces. It cuts two opposite
        /// sides at 32f, makes a 90f retake cut and turns a quarter at 90f. It then finishes in two
        /// groups, each ending in a 90f evacuation.
        /// </summary>
        public class WFd300_05 : WFAHeadrigG4Consign_d300
        {
            #region Attributes

            public override CutMethod cutMethod
            {
                get { return CutMethod.Quartelot; }
            }

            #endregion

            #region LinkedConsign

            #endregion

            #region Steps

            protected override void LoadResultProducts()
            {
                // Traced from buildSteps. Two CC_SECONDARY 32f cuts give _32 = 2, and two
                // CC_FINISHED 32f cuts give _90x32 = 2. Two CC_FINISHED 90f cuts plus two 90f
                // evacuations give _90x90 = 4.
                m_ResultProduct = new Dictionary<Product, int>()
                {
                    {Product._90x90, 4},
                    {Product._90x32, 2},
                    {Product._32, 2}
                };
            }

            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var outList = new Queue<WFHeadrigG4ConsignStep>();

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_SECONDARY));

                // This 90f cut uses CC_RETAKE, not CC_SECONDARY, and comes before the quarter turn
                // that also carries 90f.
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(90f, WFCutContext.CC_RETAKE));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(90f, 90f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(90f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90f));

                // Opens the second group. Unlike every other reference cut in the file, it passes
                // a size from WFAutopilotDosseCutSize.Default.CutSizeMM and an explicit 0f.
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, WFAutopilotDosseCutSize.Default.CutSizeMM, 0f));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                // One finished 90f cut and the 90f evacuation account for the last two of the four
                // _90x90 pieces.
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(90f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90f));

                return outList;
            }

            /// <summary>
            /// Same counts as LoadResultProducts, keyed by product name strings for
            /// BuildJSONCutList.
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cutDict = new Dictionary<String, int>
                {
                    {"32", 2},
                    {"90x32", 2},
                    {"90x90", 4}
                };

                return BuildJSONCutList(ref cutDict);
            }

            #endregion
        }

        /// <summary>
        /// Quartelot consign for four _27 pieces and six _180x32 pieces. It is built like
        /// WFd300_04, with 27f side cuts, a quarter turn at 180f and five finished 32f cuts before
        /// the evacuation.
        /// </summary>
        public class WFd300_06 : WFAHeadrigG4Consign_d300
        {
            #region Attributes

            public override CutMethod cutMethod
            {
                get { return CutMethod.Quartelot; }
            }


            #endregion

            #region LinkedConsign

            #endregion

            #region Steps

            protected override void LoadResultProducts()
            {
                // Four CC_SECONDARY 27f cuts give _27 = 4. Five CC_FINISHED 32f cuts plus the 32f
                // evacuation give _180x32 = 6.
                m_ResultProduct = new Dictionary<Product, int>()
                {
                    {Product._180x32, 6},
                    {Product._27, 4}
                };
            }

            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var outList = new Queue<WFHeadrigG4ConsignStep>();

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

                // The 180f matches the 180 of Product._180x32.
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(90f, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

                // Five finished cuts. The evacuation supplies the sixth counted _180x32 piece.
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 32f));

                return outList;
            }

            /// <summary>
            /// Mirrors m_ResultProduct: 4 for "27" and 6 for "180x32".
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cutDict = new Dictionary<String, int>
                {
                    {"27", 4},
                    {"180x32", 6}
                };

                return BuildJSONCutList(ref cutDict);
            }

            #endregion
        }

        /// <summary>
        /// Quartelot consign for two _32 pieces and eight _90x55 pieces. Each of two opposite sides
        /// takes a 15f then a 32f cut, and a 90f retake cut precedes a quarter turn at 90f. It then
        /// finishes in two groups, each of three 55f cuts plus an evacuation.
        /// </summary>
        public class WFd300_07 : WFAHeadrigG4Consign_d300
        {
            #region Attributes

            public override CutMethod cutMethod
            {
                get { return CutMethod.Quartelot; }
            }

            #endregion

            #region LinkedConsign

            #endregion

            #region Steps

            protected override void LoadResultProducts()
            {
                // Two CC_SECONDARY 32f cuts give _32 = 2, while the two 15f cuts are not counted.
                // Each group yields three finished 55f cuts plus one evacuation, so two groups
                // give 2 × 4 = 8 for _90x55.
                m_ResultProduct = new Dictionary<Product, int>()
                {
                    {Product._90x55, 8},
                    {Product._32, 2}
                };
            }

            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var outList = new Queue<WFHeadrigG4ConsignStep>();

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                // On each side the 15f cut comes before the 32f cut.
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_SECONDARY));

                // A 90f cut in CC_RETAKE context ahead of the quarter turn, the same arrangement
                // as WFd300_05.
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(90f, WFCutContext.CC_RETAKE));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(90f, 90f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90f));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55f));

                // Opens the second group. This reference cut passes 0f explicitly, where WFd300_05
                // at the same point also passes a size.
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 0f));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55f));

                return outList;
            }

            /// <summary>
            /// Counts mirror LoadResultProducts. No "15" entry appears, since the 15f cuts have no
            /// product count.
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cutDict = new Dictionary<String, int>
                {
                    {"32", 2},
                    {"90x55", 8}
                };

                return BuildJSONCutList(ref cutDict);
            }

            #endregion
        }

        /// <summary>
        /// Quartelot consign for four _27 pieces and two _200x100 pieces. It works four sides with
        /// 27f cuts and turns a quarter at 200f, then makes one finished 100f cut and a 100f
        /// evacuation.
        /// </summary>
        public class WFd300_08 : WFAHeadrigG4Consign_d300
        {
            #region Attributes

            public override CutMethod cutMethod
            {
                get { return CutMethod.Quartelot; }
            }

            #endregion

            #region LinkedConsign

            #endregion

            #region Steps

            protected override void LoadResultProducts()
            {
                // Four CC_SECONDARY 27f cuts give _27 = 4. One CC_FINISHED 100f cut plus the 100f
                // evacuation give _200x100 = 2.
                m_ResultProduct = new Dictionary<Product, int>()
                {
                    {Product._200x100, 2},
                    {Product._27, 4}
                };
            }

            protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
            {
                var outList = new Queue<WFHeadrigG4ConsignStep>();

                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

                // The 200f matches the 200 of Product._200x100.
                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(90f, 200f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

                outList.Enqueue(new WFHeadrigG4ConsignStepRotate(180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180f));
                outList.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

                outList.Enqueue(new WFHeadrigG4ConsignStepCut(100f, WFCutContext.CC_FINISHED));
                outList.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 100f));

                return outList;
            }

            /// <summary>
            /// Mirrors m_ResultProduct: 4 for "27" and 2 for "200x100", passed by ref to
            /// BuildJSONCutList.
            /// </summary>
            protected override JSONArray buildCutList()
            {
                var cutDict = new Dictionary<String, int>
                {
                    {"27", 4},
                    {"200x100", 2}
                };

                return BuildJSONCutList(ref cutDict);
            }

            #endregion
        }
    }
}
