using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Canter.Element;
using Quarevo.Vulcan.Object;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The analyzers of the Canter exercises, each with its guide on the HUD: reaction and resolution
	/// times (concentration), flow (flow control), billon orientation (relevance). TooManyPass is in
	/// CanterControllersTests, where billons go round the recycle element.
	/// </summary>
	public class CanterAnalyzerTests
	{
		private static float Largest(MbScore pScore, string pLearningVar)
		{
			return pScore.Sampling.LearningVarSamplingSet.Values.First(s => s.UId.EndsWith(pLearningVar)).ValueArray.ToArray().Max(v => float.Parse(v, CultureInfo.InvariantCulture));
		}

		[Fact]
		public void TheReactionAndResolutionTimesOfAnIncidentAreTakenAndShown()
		{
			using (var lSimu = new CanterSimu())
			{
				lSimu.Enter(CanterSimu.Variation("CONCENTRATION", CanterSimu.Var("P1_QUANTITY", 0), CanterSimu.Var("P2_QUANTITY", 0), CanterSimu.Var("INCIDENT_QUANTITY", 1)));
				var lE1 = lSimu.Element(WFAction.ACT_SELECT_ELEMENT_1);
				Assert.True(lSimu.Until(() => lE1.isInTrouble()));
				// Both gauges (the resolution guide shows the reaction guide's prefab).
				Assert.Equal(2, GameObject.Find("RootHUDGuide").transform.childCount);

				// The trainee reacts after a second and a half: the reaction gauge shows what is left of its 20 s.
				Thread.Sleep(1500);
				lSimu.Press("DIV_UI_L1_C2", 0);
				lSimu.Press("DIV_UI_L2_C4", 0);
				string[] lLeft = GameObject.Find("reactionTime_text").GetComponent<TextMesh>().text.Split(' ');
				Assert.InRange(int.Parse(lLeft[0]), 10, 18);
				Assert.Equal("s", lLeft[1]);
				lSimu.Joystick(0, -1);
				Assert.True(lSimu.Until(() => !lE1.isInTrouble()));
				lSimu.Joystick(0, 0);
				lSimu.Press("DIV_UI_L2_C3", 0);

				// The samples of the run (the results stream would carry them), and the scores of its end.
				Assert.True(lSimu.Until(() => lSimu.Score != null));
				float lReaction = Largest(lSimu.Exercise.getResults(), "REACTION_TIME");
				Assert.InRange(lReaction, 1.5f, 20f);
				Assert.InRange(Largest(lSimu.Exercise.getResults(), "RESOLUTION_TIME"), lReaction, 60f);
				Assert.All(lSimu.Score.Sampling.LearningVarSamplingSet.Values, s => Assert.Equal(100, s.Score));
			}
		}

		[Fact]
		public void TheFlowIsLeftToTheTraineeAndTooHeavyAFlowIsAnError()
		{
			using (var lSimu = new CanterSimu())
			{
				lSimu.Enter(CanterSimu.Variation("FLOW_CONTROL"));
				var lMain = lSimu.Element(WFAction.ACT_SELECT_MAIN_ELEMENT);
				// No autopilot: nothing comes until the trainee picks the standard supply.
				lSimu.Run(20);
				Assert.NotNull(GameObject.Find("flow"));
				Assert.Equal(0, lMain.getBillonsCount());
				lSimu.Press("DIV_UI_L1_C1", 2);
				Assert.Equal(1, lMain.getBillonsCount());

				// Products come much faster here than in a minute of real time: above the 15 products a minute.
				Assert.True(lSimu.Until(() => lSimu.Errors().Count > 0));
				Assert.Equal(new[] { WFCouldPerformResultCode.CPRC_TOO_HEAVY_FLOW.ToString() }, lSimu.Errors());
				Assert.EndsWith("ppm", GameObject.Find("flow_text").GetComponent<TextMesh>().text);
			}
		}

		[Fact]
		public void TheTraineeOrientsTheBillonsAndAWrongOrientationIsAnError()
		{
			using (var lSimu = new CanterSimu())
			{
				lSimu.Enter(CanterSimu.Variation("RELEVANCE"));
				var lMain = lSimu.Element(WFAction.ACT_SELECT_MAIN_ELEMENT);
				lSimu.Run();
				Assert.NotNull(GameObject.Find("angle"));
				// The 3D guide shows while the billon is under the rotation jaws: the trainee stops the
				// canter there and turns the billon with the right joystick until it stands right.
				Assert.True(lSimu.Until(() => GameObject.Find("billonOrientation3DGuide") != null));
				WFCanterProcessedBillon lBillon = lMain.getProcessingBillons()[0];
				Assert.True(lBillon.shouldBeOriented());
				lSimu.Press("DIV_UI_L1_C1", 0);
				lSimu.Press("DIV_UI_L2_C4", 0);
				while (Math.Abs(lBillon.getRotation()) > 4) lSimu.Joystick(lBillon.getRotation() > 0 ? -1 : 1, 0);
				lSimu.Joystick(0, 0);
				lSimu.Press("DIV_UI_L2_C3", 0);
				Assert.True(lSimu.Until(() => lSimu.Element(WFAction.ACT_SELECT_ELEMENT_1).getBillonsCount() == 1));
				Assert.Empty(lSimu.Errors());

				// The next billon to orient, left as it comes, is one error.
				Assert.True(lSimu.Until(() => lSimu.Errors().Count > 0));
				Assert.Equal(WFCouldPerformResultCode.CPRC_WRONG_ORIENTATION.ToString(), lSimu.Errors()[0]);
			}
		}
	}
}
