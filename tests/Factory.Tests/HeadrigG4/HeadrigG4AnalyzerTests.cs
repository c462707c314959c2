using Factory.Exercise;
using Factory.Exercise.HeadrigG4;
using Factory.StateSendResults;
using Quarevo.Exercise;
using Quarevo.Tools;
using Xunit;

namespace FactoryTests
{
	/// <summary>The HeadrigG4's analyzers: the learning variables' results that leaving the exercise carries.</summary>
	public class HeadrigG4AnalyzerTests
	{
		static float Result(G4Run pRun, string pVariable)
		{
			foreach (JSONNode lSensor in JSON.Parse(pRun.Final.toJsonString())["sensors"].AsArray)
				if (lSensor["tag"].Value.EndsWith("." + pVariable)) return lSensor["result"].AsFloat;
			throw new System.ArgumentException(pVariable);
		}

		static void Leave(G4Run pRun)
		{
			pRun.Send(EX_MSG_LEAVE_BEFORE_END.ID, null);
			pRun.Run();
			Assert.True(NetworkLinkTests.WaitFor(() => { pRun.Collect(); return pRun.Final != null; }));
		}

		[Fact]
		public void ManipulationErrorsAndCartSpeedAreScored()
		{
			using (var lRun = new G4Run("MONO_CUT_COORDINATION"))
			{
				lRun.Run(3);
				// Claws closed on no log: one error, against a target of 0 and a maximum of 10.
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, 1));
				lRun.Run(2);
				Leave(lRun);
				Assert.Equal(100f * 9f / 11f, Result(lRun, "ERR_MANIP"), 1);
				Assert.Equal(100f, Result(lRun, "CART_SPEED"));
			}
		}

		[Fact]
		public void TheYieldCountsTheBoardsNotTheSlab()
		{
			using (var lRun = new G4Run("MONO_CUT_PROGRAMMING", "AUTOPILOT_BLADE_GUIDE=true"))
			{
				lRun.Run(3);
				WFHeadrigG4Billon lBillon = lRun.Held();
				lRun.Pass(150f);
				Assert.Equal(1, lBillon.getCutQuantity());
				Assert.Equal(0f, WFHeadrigG4Tool.billonCutResults[0].yield);
				lRun.Pass(120f);
				Assert.Equal(2, lBillon.getCutQuantity());
				// What the send-results screen shows for the log: 0.65 of the board's volume over the log's.
				float lYield = UI_MSG_GET_HEADRIG_PROGRAMMING_RESULTS.BuildData(WFHeadrigG4Tool.billonCutResults, lRun.Variation)[0]["EFFICIENCY"].AsFloat;
				Assert.InRange(lYield, 1f, 20f);
				Leave(lRun);
				// Under the 40 % minimum: no score.
				Assert.Equal(0f, Result(lRun, "YIELD"));
			}
		}

		/// <summary>The log's turn at its first cut: right, or left as it came (a quarter turn off).</summary>
		[Theory]
		[InlineData(true, 100f)]
		[InlineData(false, 0f)]
		public void TheOrientationAtTheFirstCutIsScored(bool pTurned, float pScore)
		{
			using (var lRun = new G4Run("MONO_CUT_RELEVANCE", "AUTOPILOT_BLADE_GUIDE=true"))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				WFHeadrigG4Billon lBillon = lRun.OnCart();
				if (pTurned)
				{
					// The turning gear up, the stick turns the log to its consign, the gear down.
					lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, 1));
					lRun.Run(60);
					Assert.True(lRun.Until(() => { lRun.Input(HeadrigRun.Joy("LEFT_JOY", lTool.getBillonOrientationError() <= 180f ? -0.2f : 0.2f, 0f)); return Factory.WFConstants.Is360DegOrientationErrorWithinTolerances(lTool.getBillonOrientationError()); }, 600));
					lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, 1));
					lRun.Run(60);
				}
				lRun.Held();
				lRun.Pass(150f);
				Leave(lRun);
				Assert.Equal(pScore, Result(lRun, "BILLON_ORIENTATION"));
			}
		}
	}
}
