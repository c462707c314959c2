/*
 * Cutting instructions for a 500-diameter log on the G4 headrig, written as consign classes that
 * share one abstract base fixing the diameter. Each consign sets a cut method and the products it
 * yields with their counts. It also builds an ordered queue of saw steps, and the numbered
 * consigns add a labelled cut list turned into JSON. Register is the entry point that pushes
 * consigns into a WFHeadrigG4ConsignsManager. In each consign that has both, the counts in
 * LoadResultProducts and buildCutList are kept equal by hand, so a change to one needs the same
 * change in the other.
 */
using System.Collections.Generic;

using UnityEngine;

using Factory.Application;
using static Factory.Application.WFBillonParameters;
using Quarevo.Tools;


namespace Factory.Exercise.HeadrigG4
{
	/// <summary>
	/// Only a container: the consign types are nested inside it, and the static Register method is
	/// its only behaviour.
	/// </summary>
	public class WFd500
	{
		/// <summary>
		/// Fills pConsignStack with this diameter's consigns. A null pConsignStack throws
		/// NullReferenceException on whichever call runs first, since both calls dereference it.
		/// </summary>
		public static void Register(WFHeadrigG4ConsignsManager pConsignStack, bool addRetakesInstructions)
		{
			// When the flag is false the manager receives only the trap consign; when true it
			// receives WFd500_01 first, then the trap.
			if (addRetakesInstructions)
			{
				pConsignStack.add(new WFd500_01());
			}

			// Runs whatever the flag, and always after the optional add, through AddTrap rather
			// than add.
			pConsignStack.AddTrap(new WFd500_Trap());
		}


		/// <summary>
		/// Shared base for every consign in this file; its only job is to report diameter 500 so
		/// each subclass need not repeat it.
		/// </summary>
		public abstract class WFAHeadrigG4Consign_d500 : WFAHeadrigG4Consign
		{
			public override WFDiameter diameter { get { return WFDiameter._500; } }
		}

		/// <summary>
		/// consigne bois10
		/// </summary>
		public class WFd500_01 : WFAHeadrigG4Consign_d500
		{
			/// <summary>
			/// Quartelot is the method of all six numbered consigns; only the trap consign uses
			/// Plot.
			/// </summary>
			public override CutMethod cutMethod { get { return CutMethod.Quartelot; } }

			/// <summary>
			/// Replaces m_ResultProduct with a fresh product-to-count map: twelve 220x42, two
			/// 140x42, two 60x42, two 15 and four 27. A repeated Product key in this collection
			/// initializer would throw ArgumentException, so each product appears once.
			/// </summary>
			protected override void LoadResultProducts()
			{
				m_ResultProduct = new Dictionary<Product, int> {
					{ Product._220x42, 12 },
					{ Product._140x42,  2 },
					{ Product._60x42,  2 },
					{ Product._15, 2 },
					{ Product._27, 4 },
				};
			}

			/// <summary>
			/// Builds the saw sequence anew on each call. A Queue hands steps back in enqueue
			/// order, so reordering these lines reorders the run. The layout: open a face, take
			/// secondary and retake boards, turn 180 and repeat, turn 90 and work the two side
			/// faces, slice the squared block, then process four further blocks that each end in an
			/// evacuation.
			/// </summary>
			protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
			{
				Queue<WFHeadrigG4ConsignStep> steps = new Queue<WFHeadrigG4ConsignStep>();

				// Opening cut with no angle. Later face cuts carry the angle of the Rotate just
				// before them, and every consign here starts with this same step.
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
				// First face gives one 27 secondary and two 42 retakes; the opposite face after
				// the 180 turn repeats the same three cuts.
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_RETAKE));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_RETAKE));

				// Every angled NoRefCut or LastNoRefCut in this file directly follows a Rotate of
				// that same angle, so moving or dropping a Rotate breaks that pairing.
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_RETAKE));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_RETAKE));

				// The quarter turn takes a second argument, 2200 here, which the 180 turns omit;
				// the 90 passed to the next step matches the rotation angle.
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 2200));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));

				// Each side face gives one 15 and one 27. With the two 27 from the first faces
				// this makes the two 15 and four 27 declared in LoadResultProducts.
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				// The Last variant marks the fourth face cut of the squaring sequence; every step
				// after it up to the next evacuation runs without rotation.
				steps.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(15, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

				// Seven finished 42 cuts in a row, closed by an evacuation at the same 42 size.
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_FINISHED));

				// Evacuate takes the context and a size; 42 here matches the cuts just made, while
				// the later evacuations in this consign pass 220.
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 42f));

				// Four rounds follow, each a sized NoRefCut with 0, a 180 turn, an angled face
				// cut, one finished cut and an evacuation at 220. Sizes run 40, 60, 40, 60,
				// pairing with finished cuts of 140, 60, 140, 60, which gives the two 140x42 and
				// two 60x42 declared.
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 40f, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(140, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 220f));

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 60f, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(60, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 220f));

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 40f, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(140, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 220f));

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 60f, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(60, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 220f));

				return steps;
			}

			/// <summary>
			/// Turns a label-to-count dictionary into the JSON cut list through BuildJSONCutList;
			/// the counts repeat those in LoadResultProducts entry for entry.
			/// </summary>
			protected override JSONArray buildCutList()
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				// Add receives a KeyValuePair rather than a separate key and value; each label is
				// added once.
				dictionary.Add(new KeyValuePair<string, int>("15", 2));
				dictionary.Add(new KeyValuePair<string, int>("27", 4));
				dictionary.Add(new KeyValuePair<string, int>("60x42", 2));
				dictionary.Add(new KeyValuePair<string, int>("140x42", 2));
				dictionary.Add(new KeyValuePair<string, int>("220x42", 12));
				// cuts is a second reference to the same dictionary and is the variable passed by
				// ref, so BuildJSONCutList may reassign it without affecting dictionary.
				Dictionary<string, int> cuts = dictionary;

				return BuildJSONCutList(ref cuts);
			}
		}

		/// <summary>
		/// consigne bois9
		/// </summary>
		public class WFd500_02 : WFAHeadrigG4Consign_d500
		{
			public override CutMethod cutMethod { get { return CutMethod.Quartelot; } }

			/// <summary>
			/// Seventeen 90x90 and two 90x27 pieces; buildCutList lists the latter under the label
			/// 27 with the same count of two.
			/// </summary>
			protected override void LoadResultProducts()
			{
				m_ResultProduct = new Dictionary<Product, int> {
					{ Product._90x90, 17 },
					{ Product._90x27,  2 }
				};
			}

			/// <summary>
			/// Two 90 retakes on each of the first two faces, a quarter turn, then finished 90 cuts
			/// on the side faces. Four further blocks follow, each ending in an evacuation at 90.
			/// </summary>
			protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
			{
				Queue<WFHeadrigG4ConsignStep> steps = new Queue<WFHeadrigG4ConsignStep>();

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90f, WFCutContext.CC_RETAKE));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90f, WFCutContext.CC_RETAKE));

				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90f, WFCutContext.CC_RETAKE));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90f, WFCutContext.CC_RETAKE));

				// Quarter turn with second argument 90; from here on every cut in this consign is
				// CC_FINISHED.
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 90));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90f, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90f));

				// The blocks that follow open with sizes 50, 100, 50, 110. Each 50 block includes
				// one 27 cut before its 180 turn, giving the two 90x27 pieces.
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 50f, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90f));

				// The 100 and 110 blocks skip the 27 cut and go straight to the 180 turn, leaving
				// one finished 90 cut each.
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 100f, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90));

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 50f, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90f));

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 110f, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 90f));

				return steps;
			}

			/// <summary>
			/// Counts equal those in LoadResultProducts: two under 27 and seventeen under 90x90.
			/// </summary>
			protected override JSONArray buildCutList()
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add(new KeyValuePair<string, int>("27", 2));
				dictionary.Add(new KeyValuePair<string, int>("90x90", 17));
				Dictionary<string, int> cuts = dictionary;

				return BuildJSONCutList(ref cuts);
			}
		}

		/// <summary>
		/// consigne bois8
		/// </summary>
		public class WFd500_03 : WFAHeadrigG4Consign_d500
		{
			public override CutMethod cutMethod { get { return CutMethod.Quartelot; } }

			protected override void LoadResultProducts()
			{
				// Twenty 180x32, six 27 and two 15 pieces.
				m_ResultProduct = new Dictionary<Product, int> {
					{ Product._180x32, 20 },
					{ Product._27,  6 },
					{ Product._15, 2 }
				};
			}

			/// <summary>
			/// Each of the first two faces gives one 15, two 27 and two 32 retakes, and each side
			/// face one 27, bringing 27 to the six declared. The squared block then yields eleven
			/// finished 32 boards, followed by four blocks that each end with an evacuation at 180.
			/// </summary>
			protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
			{
				Queue<WFHeadrigG4ConsignStep> steps = new Queue<WFHeadrigG4ConsignStep>();

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

				// On each face the retakes are enqueued after the 15 and 27 secondaries.
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_RETAKE));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_RETAKE));

				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_RETAKE));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_RETAKE));

				// Quarter turn with second argument 180.
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(32f, WFCutContext.CC_FINISHED));

				// Evacuation sized 32, matching the eleven boards just cut.
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 32f));

				// The opening size comes from WFAutopilotDosseCutSize.Default.CutSizeMM rather
				// than a literal, so changing that setting changes all four blocks below.
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, WFAutopilotDosseCutSize.Default.CutSizeMM, 0));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(180, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 180));


				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, WFAutopilotDosseCutSize.Default.CutSizeMM, 0));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(180, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 180));


				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, WFAutopilotDosseCutSize.Default.CutSizeMM, 0.0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(180, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 180));


				// The fourth block passes twice CutSizeMM; if the setting were 40, this step would
				// get 80.
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 2 * WFAutopilotDosseCutSize.Default.CutSizeMM, 0.0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(180, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 180));

				return steps;
			}

			protected override JSONArray buildCutList()
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add(new KeyValuePair<string, int>("15", 2));
				dictionary.Add(new KeyValuePair<string, int>("27", 6));
				dictionary.Add(new KeyValuePair<string, int>("180x32", 20));
				Dictionary<string, int> cuts = dictionary;

				return BuildJSONCutList(ref cuts);
			}
		}

		/// <summary>
		/// consigne bois7
		/// </summary>
		public class WFd500_04 : WFAHeadrigG4Consign_d500
		{
			public override CutMethod cutMethod { get { return CutMethod.Quartelot; } }

			protected override void LoadResultProducts()
			{
				// Thirty 90x55 pieces, the only product of this consign.
				m_ResultProduct = new Dictionary<Product, int> {
					{ Product._90x55, 30 }
				};
			}

			/// <summary>
			/// Two 90 retakes on each of the first two faces, a quarter turn, then finished 55 cuts
			/// on the side faces and the squared block. Four more blocks open with sizes 50, 80,
			/// 50, 80, and each ends in an evacuation at 55.
			/// </summary>
			protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
			{
				Queue<WFHeadrigG4ConsignStep> steps = new Queue<WFHeadrigG4ConsignStep>();

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_RETAKE));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_RETAKE));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_RETAKE));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(90, WFCutContext.CC_RETAKE));
				// Quarter turn with second argument 90, as in WFd500_02.
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 90));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));

				// These three 55 cuts follow the two after LastNoRefCut with no step between,
				// giving seven finished 55 cuts before the first evacuation.
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55f));


				// Blocks sized 50 take two finished cuts before the 180 turn and four after;
				// blocks sized 80 take one before and two after.
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 50f, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55));


				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 80, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55));


				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 50f, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55));


				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 80, 0f));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(55, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 55));

				return steps;
			}

			/// <summary>
			/// Single label whose count matches the 30 in LoadResultProducts.
			/// </summary>
			protected override JSONArray buildCutList()
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add(new KeyValuePair<string, int>("90x55", 30));
				Dictionary<string, int> cuts = dictionary;

				return BuildJSONCutList(ref cuts);
			}
		}

		/// <summary>
		/// consigne bois6
		/// </summary>
		public class WFd500_05 : WFAHeadrigG4Consign_d500
		{
			public override CutMethod cutMethod { get { return CutMethod.Quartelot; } }

			protected override void LoadResultProducts()
			{
				// Six 200x100, six 27 and two 42 pieces.
				m_ResultProduct = new Dictionary<Product, int> {
					{ Product._200x100, 6 },
					{ Product._27, 6 },
					{ Product._42, 2 }
				};
			}

			/// <summary>
			/// Only the first face takes a retake, a single 100, and both of the first two faces
			/// give one 27 and one 42, which makes the two 42 pieces. After the quarter turn the
			/// side faces give a 27 and finished 100 cuts. A second squaring pass on what remains
			/// yields two more 27 and one 200 cut.
			/// </summary>
			protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
			{
				Queue<WFHeadrigG4ConsignStep> steps = new Queue<WFHeadrigG4ConsignStep>();

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(100f, WFCutContext.CC_RETAKE));

				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_SECONDARY));

				// Quarter turn with second argument 200; the final cut and evacuation of this
				// consign also use 200.
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 200));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(100, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(100, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(100, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 100));


				// Opening cut with no size or angle, the same form as the first step. It starts a
				// second pass that again ends its squaring with LastNoRefCut after a 180 turn.
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(200, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 200));

				return steps;
			}

			protected override JSONArray buildCutList()
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add(new KeyValuePair<string, int>("27", 6));
				dictionary.Add(new KeyValuePair<string, int>("42", 2));
				dictionary.Add(new KeyValuePair<string, int>("200x100", 6));
				Dictionary<string, int> cuts = dictionary;

				return BuildJSONCutList(ref cuts);
			}
		}

		/// <summary>
		/// consigne bois5
		/// </summary>
		public class WFd500_06 : WFAHeadrigG4Consign_d500
		{
			public override CutMethod cutMethod { get { return CutMethod.Quartelot; } }

			protected override void LoadResultProducts()
			{
				// One 250x250, eight 42 and four 15 pieces.
				m_ResultProduct = new Dictionary<Product, int> {
					{ Product._250x250, 1 },
					{ Product._42, 8 },
					{ Product._15, 4 }
				};
			}

			/// <summary>
			/// All four faces take the same three secondaries, one 15 and two 42, with no retake
			/// and no finished cut. Four faces times one 15 gives the four 15 pieces, and four
			/// times two 42 gives the eight 42.
			/// </summary>
			protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
			{
				Queue<WFHeadrigG4ConsignStep> steps = new Queue<WFHeadrigG4ConsignStep>();

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_SECONDARY));

				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_SECONDARY));

				// Quarter turn with second argument 250, the same figure as the 250x250 product
				// and the closing evacuation size.
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 250));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));


				steps.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_SECONDARY));

				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(15f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(42f, WFCutContext.CC_SECONDARY));

				// The only CC_FINISHED step in this consign; no finished cut precedes it, so the
				// declared 250x250 piece has no cut of its own in this queue.
				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 250));

				return steps;
			}

			protected override JSONArray buildCutList()
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add(new KeyValuePair<string, int>("15", 4));
				dictionary.Add(new KeyValuePair<string, int>("42", 8));
				dictionary.Add(new KeyValuePair<string, int>("250x250", 1));
				Dictionary<string, int> cuts = dictionary;

				return BuildJSONCutList(ref cuts);
			}
		}

		/// <summary>
		/// Consigne fausse solutions
		/// </summary>
		public class WFd500_Trap : WFAHeadrigG4Consign_d500
		{
			/// <summary>
			/// Plot is used only here; the numbered consigns all use Quartelot.
			/// </summary>
			public override CutMethod cutMethod { get { return CutMethod.Plot; } }

			protected override void LoadResultProducts()
			{
				// Fifteen 300x27 and eight 27 pieces.
				m_ResultProduct = new Dictionary<Product, int> {
					{ Product._300x27, 15},
					{ Product._27, 8 },
				};
			}

			/// <summary>
			/// Eight 27 secondaries spread over four faces, three on each of the first two and one
			/// on each side face. Then come fifteen finished 27 cuts and one evacuation at 27.
			/// </summary>
			protected override Queue<WFHeadrigG4ConsignStep> buildSteps()
			{
				Queue<WFHeadrigG4ConsignStep> steps = new Queue<WFHeadrigG4ConsignStep>();

				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE));

				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));

				// Unlike the numbered consigns, LastNoRefCut is used here on the second face,
				// right after the first 180 turn, and again after the 180 turn that follows the
				// quarter turn.
				steps.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				// Quarter turn with second argument 300, the same figure as the 300x27 product.
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(90, 300));
				steps.Enqueue(new WFHeadrigG4ConsignStepNoRefCut(WFCutContext.CC_DOSSE, 90));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));
				steps.Enqueue(new WFHeadrigG4ConsignStepRotate(180));
				steps.Enqueue(new WFHeadrigG4ConsignStepLastNoRefCut(WFCutContext.CC_DOSSE, 180));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_SECONDARY));

				// Fifteen finished 27 cuts, one per declared 300x27 piece, all before the single
				// evacuation.
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));
				steps.Enqueue(new WFHeadrigG4ConsignStepCut(27f, WFCutContext.CC_FINISHED));

				steps.Enqueue(new WFHeadrigG4ConsignStepEvacuate(WFCutContext.CC_FINISHED, 27f));

				return steps;
			}
		}
	}
}
