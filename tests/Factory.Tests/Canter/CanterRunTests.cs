using Factory;
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Canter;
using Factory.Exercise.Canter.CanterController;
using Quarevo.Vulcan.Object;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// A Canter run of the offline cursus from NET_MSG_ENTER_SIMULATION to NET_MSG_LEAVE_SIMULATION,
	/// on the station file Config/ERM_PLATFORM/Canter/default.json.
	/// </summary>
	public class CanterRunTests
	{
		[Fact]
		public void ARunCutsTheBillonsAlongTheChainCountsItsProductsAndLeavesWithItsScore()
		{
			using (var lSimu = new CanterSimu())
			{
				// Four P1 where element 4, the P1 dead end, holds three: its eater must take one.
				lSimu.Enter(CanterSimu.Variation("CONCENTRATION", CanterSimu.Var("P1_QUANTITY", 4)));
				var lMain = (WFCanterController)lSimu.Element(WFAction.ACT_SELECT_MAIN_ELEMENT);
				var lP1 = lSimu.Element(WFAction.ACT_SELECT_ELEMENT_4);

				Assert.True(lSimu.Until(() => lSimu.Page != null && lSimu.Last(EX_MSG_TO_UI_INIT_CANTER.ID) != null));
				Assert.Equal(WFComConstants.C_EXERCISE_CANTER_CONC, (string)lSimu.Page["exerciseUID"]);
				Assert.Equal(8, lSimu.Last(EX_MSG_TO_UI_INIT_CANTER.ID)["elements"].Count);
				Assert.NotNull(lSimu.Last(EX_MSG_UPDATE_DEVICE_BINDINGS.ID)["division"]);

				// The canter cuts a P1 off each billon into element 4 and sends the rest on as a beam.
				Assert.True(lSimu.Until(() => lSimu.Element(WFAction.ACT_SELECT_ELEMENT_1).getBillonsCount() == 1));
				Assert.Equal(WFCanterBillonType.CBT_BEAM, lSimu.Element(WFAction.ACT_SELECT_ELEMENT_1).getProcessingBillons()[0].getBillon().getType());
				Assert.Equal(WFCanterBillonType.CBT_PRODUCT_1, lP1.getProcessingBillons()[0].getBillon().getType());
				Assert.True(lSimu.Until(() => lSimu.Element(WFAction.ACT_SELECT_ELEMENT_5).getBillonsCount() == 1 && lSimu.Element(WFAction.ACT_SELECT_ELEMENT_6).getBillonsCount() == 1));

				// Element 4 full, the canter's fourth billon stops the whole chain until its eater takes a product (the eater
				// runs on the clock: on a slow frame it may take one before a frame sees the element full).
				Assert.True(lSimu.Until(() => lMain.isManuallyControlled()));
				// The page is told the products made and ordered (every 50 ms).
				Assert.True(lSimu.Until(() => lSimu.Last(EX_MSG_TO_UI_UPDATE_CANTER.ID)["P1P"].AsInt == 3));
				Assert.Equal(4, lSimu.Last(EX_MSG_TO_UI_UPDATE_CANTER.ID)["P1Q"].AsInt);
				Assert.True(lSimu.Until(() => lP1.getBillonsCount() == 2));
				Assert.True(lMain.isManuallyControlled());
				lSimu.Press("DIV_UI_L2_C1", 0); // start the chain

				Assert.True(lSimu.Until(() => lSimu.Score != null));
				Assert.Equal(MbScoreStatus.SUCCEED, lSimu.Score.Status);
				Assert.Equal(100, lSimu.Score.Score);
				Assert.Empty(lSimu.Errors());
			}
		}
	}
}
