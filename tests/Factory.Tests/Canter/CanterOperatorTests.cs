using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Canter;
using Factory.Exercise.Canter.CanterController;
using Factory.Exercise.Canter.Element;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The trainee's actions on the elements of the chain, through the division page and the right
	/// joystick, and the incidents that WFCanterIncidentGenerator throws on them: one P3 to make, so
	/// that the incidents come at once (elements 1, 2 and 3 take a billon, a cell and a screen
	/// incident in the station file).
	/// </summary>
	public class CanterOperatorTests
	{
		private static MbExerciseVariation OneP3(int pIncidents)
		{
			return CanterSimu.Variation("CONCENTRATION", CanterSimu.Var("P1_QUANTITY", 0), CanterSimu.Var("P2_QUANTITY", 0),
				CanterSimu.Var("P3_QUANTITY", 1), CanterSimu.Var("INCIDENT_QUANTITY", pIncidents));
		}

		[Fact]
		public void TheTraineeSelectsStopsMovesAndCleansAndSolvesEachIncident()
		{
			using (var lSimu = new CanterSimu())
			{
				lSimu.Enter(OneP3(3));
				var lE1 = (WFCanterChainElement)lSimu.Element(WFAction.ACT_SELECT_ELEMENT_1);
				var lE2 = lSimu.Element(WFAction.ACT_SELECT_ELEMENT_2);
				var lE3 = (WFCanterChainElement)lSimu.Element(WFAction.ACT_SELECT_ELEMENT_3);

				// Rejected: a stop with no element selected, a move of an element that runs by itself.
				lSimu.Press("DIV_UI_L2_C4", 0);
				Assert.False(lE1.isManuallyControlled());
				lSimu.Press("DIV_UI_L1_C2", 0);
				Assert.True(lE1.isSelected());
				lSimu.Joystick(0, -1);
				Assert.True(lE1.isMoving() && !lE1.isManuallyControlled());
				lSimu.Joystick(0, 0);
				// One element is selected at a time.
				lSimu.Press("DIV_UI_L1_C5", 0);
				Assert.False(lE1.isSelected());

				// The canter stopped with its second billon, the first one meets the three incidents alone.
				Assert.True(lSimu.Until(() => lE1.getBillonsCount() == 1));
				lSimu.Press("DIV_UI_L1_C1", 0);
				lSimu.Press("DIV_UI_L2_C4", 0);
				Assert.False(((WFCanterController)lSimu.Element(WFAction.ACT_SELECT_MAIN_ELEMENT)).isMoving());
				lSimu.Press("DIV_UI_L1_C2", 0);

				// A billon incident on element 1: its billon goes wrong past ptOK. The trainee stops the
				// element (the reaction), brings the billon back behind ptOK (the resolution), starts it again.
				Assert.True(lSimu.Until(() => lE1.isInTrouble()));
				Assert.True(lE1.isWaitingForReactionAfterTrouble());
				lSimu.Press("DIV_UI_L2_C4", 0);
				Assert.True(lE1.isManuallyControlled() && !lE1.isMoving());
				Assert.False(lE1.isWaitingForReactionAfterTrouble());
				lSimu.Joystick(0, -1);
				Assert.True(lSimu.Until(() => !lE1.isInTrouble()));
				Assert.False(lE1.getProcessingBillons()[0].isErrorAnimation());
				lSimu.Joystick(0, 0);
				lSimu.Press("DIV_UI_L2_C3", 0);
				Assert.False(lE1.isManuallyControlled());

				// A cell incident on element 2, solved by cleaning the cells.
				Assert.True(lSimu.Until(() => lE2.getCells().hasIncident()));
				Assert.True(lE2.isInTrouble());
				lSimu.Press("DIV_UI_L2_C5", 0);
				Assert.True(lSimu.Until(() => !lE2.isInTrouble()));

				// A screen incident on element 3, solved by switching its screen (3) off.
				Assert.True(lSimu.Until(() => lE3.getInSimScreen().hasIncident()));
				Assert.True(lE3.isWaitingForReactionAfterTrouble());
				lSimu.Press("DIV_UI_L3_C3", 1);
				Assert.False(lE3.getInSimScreen().isOn());
				Assert.True(lSimu.Until(() => !lE3.isInTrouble()));
				lSimu.Press("DIV_UI_L2_C3", 1);
				Assert.True(lE3.getInSimScreen().isOn());

				Assert.True(lSimu.Until(() => lSimu.Score != null));
				Assert.Equal(MbScoreStatus.SUCCEED, lSimu.Score.Status);
				Assert.Empty(lSimu.Errors());
			}
		}

		[Fact]
		public void ABillonPastTheNoReturnPointIsLostAndItsRemovalCountsAnError()
		{
			using (var lSimu = new CanterSimu())
			{
				lSimu.Enter(OneP3(1));
				var lE1 = lSimu.Element(WFAction.ACT_SELECT_ELEMENT_1);
				Assert.True(lSimu.Until(() => lE1.isInError()));
				// Stopped and moved back, the lost billon stays where it is.
				lSimu.Press("DIV_UI_L1_C2", 0);
				lSimu.Press("DIV_UI_L2_C4", 0);
				lSimu.Joystick(0, -1);
				float lPosition = lE1.getProcessingBillons()[0].getAnimation().getPosition();
				lSimu.Run(40);
				Assert.Equal(lPosition, lE1.getProcessingBillons()[0].getAnimation().getPosition());
				Assert.True(lE1.isInError());

				// The step page deletes it: element 1 and the billon's id, after the last '_'.
				long lId = lE1.getProcessingBillons()[0].getId();
				JSONClass lData = new JSONClass();
				lData.Add("VALUE", new JSONData(WFAction.ACT_SELECT_ELEMENT_1 + "_" + lId));
				lSimu.Send(EX_MSG_DELETE_PROCESSED_BILLON.ID, lData);
				lSimu.Run();
				Assert.DoesNotContain(lE1.getProcessingBillons(), b => b.getId() == lId);
				Assert.True(lSimu.Until(() => lSimu.Errors().Count > 0));
				Assert.Equal(new[] { WFCouldPerformResultCode.CPRC_LOSE_PRODUCT.ToString() }, lSimu.Errors());
				Assert.Equal(1, lSimu.Tool.getManipulationErrorsCount());
				Assert.False(lE1.isInTrouble());
			}
		}
	}
}
