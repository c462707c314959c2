using Factory.Exercise;
using Factory.Exercise.HeadrigG4;
using Factory.StateSendResults;
using Quarevo.Exercise;
using Quarevo.Vulcan.Object;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FactoryTests
{
	/// <summary>The HeadrigG4 exercise, begun behind the licence gate, run frame by frame as the Simu runs it.</summary>
	public class HeadrigG4ExerciseTests
	{
		[Fact]
		public void TheOrderIsChosenAndShownAndLeavingCarriesTheScoreAndTheCutResults()
		{
			using (var lRun = new G4Run("MONO_CUT_PROGRAMMING"))
			{
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_RUNNING, lRun.Run(5));
				// The order went to the GUI and its rows stand on the camera screen.
				Assert.NotNull(lRun.Got(EX_MSG_TO_UI_PROGRAMMING_ORDER.ID));
				Assert.True(WFUICameraScreen.Get().getDisplayStatus());
				WFUIHeadrigG4ProgrammingOrder lPanel = WFUICameraScreen.HeadrigG4ProgrammingOrder;
				Transform lRows = (lPanel.m_OrderDetailsDiv.activeSelf ? lPanel.m_OrderDetailsDiv : lPanel.m_OrderDetailsMT4Div).transform;
				Assert.True(lRows.childCount > 0);
				Assert.Matches("^[0-9]+ X [0-9x]+mm ", lRows.GetChild(0).Find("OrderDetailText").GetComponent<Text>().text);
				Assert.NotNull(lRun.Tool.getProcessedBillon());

				lRun.Send(EX_MSG_LEAVE_BEFORE_END.ID, EX_MSG_LEAVE_BEFORE_END.BuildData());
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lRun.Run());
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Final != null; }));
				Assert.Equal(MbScoreStatus.FAILURE_ABORTED, lRun.Final.Status);
				// What the send-results screen shows: one line for the log on the cart.
				var lResults = UI_MSG_GET_HEADRIG_PROGRAMMING_RESULTS.BuildData(WFHeadrigG4Tool.billonCutResults, lRun.Variation);
				Assert.Equal(1, lResults.Count);
			}
		}

		[Fact]
		public void TheLogsComeOneAfterAnotherTheConicOneAsksForItsButtonAndTheLastEndsTheRun()
		{
			using (var lRun = new G4Run("MONO_CUT_COORDINATION", "BILLON_STD_QUANTITY=2", "BILLON_TRAP_QUANTITY=0", "BILLON_CONIC_QUANTITY=1", "BILLON_HUMPBACK_QUANTITY=0"))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				int lConic = 0, lLogs = 0;
				MbExerciseUpdateResult lResult = MbExerciseUpdateResult.EXERCISE_RUNNING;
				while (lResult == MbExerciseUpdateResult.EXERCISE_RUNNING && lLogs < 5)
				{
					WFHeadrigG4Billon lBillon = lTool.getProcessedBillon();
					lLogs++;
					if (lTool.m_ConicBillonButtonRequired)
					{
						lConic++;
						lRun.Input(HeadrigRun.Key("DIV_UI_L2_C9", 1));
						lRun.Run();
						Assert.False(lTool.m_ConicBillonButtonRequired);
					}
					// The log brought onto the cart and pushed off onto the evacuation conveyor, which carries it out: the next one comes.
					lRun.OnCart();
					lRun.Discharge(lBillon);
					for (int i = 0; i < 600 && lResult == MbExerciseUpdateResult.EXERCISE_RUNNING && lBillon == lTool.getProcessedBillon(); i++) lResult = lRun.Run();
					Assert.True(lResult != MbExerciseUpdateResult.EXERCISE_RUNNING || lBillon != lTool.getProcessedBillon());
				}
				Assert.Equal(MbExerciseUpdateResult.EXERCISE_ENDED, lResult);
				Assert.Equal(3, lLogs);
				Assert.Equal(1, lConic);
				Assert.Equal(0, lTool.getManipulationErrorsCount());
			}
		}
	}
}
