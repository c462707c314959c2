using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Canter;
using Factory.Exercise.Canter.Element;
using Quarevo.Exercise;
using Quarevo.Vulcan.Object;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The division controller (the layers of the division page), the provision controller under its
	/// autopilot and the screen controller of a Canter run.
	/// </summary>
	public class CanterControllersTests
	{
		[Fact]
		public void TheDivisionLayersTheScreensAndTheProvisionAutopilotAnswerTheTrainee()
		{
			using (var lSimu = new CanterSimu())
			{
				lSimu.Enter(CanterSimu.Variation("CONCENTRATION"));
				var lE1 = (WFCanterChainElement)lSimu.Element(WFAction.ACT_SELECT_ELEMENT_1);
				var lE2 = lSimu.Element(WFAction.ACT_SELECT_ELEMENT_2);

				// The layer button of layer 0 takes the page to layer 1, where the same place holds another button.
				lSimu.Press("DIV_UI_L2_C9", 0);
				Assert.True(lSimu.Until(() => lSimu.Last(EX_MSG_TO_UI_SET_DIVISION_LAYER.ID) != null));
				Assert.Equal(1, lSimu.Last(EX_MSG_TO_UI_SET_DIVISION_LAYER.ID)["LAYER"].AsInt);
				lSimu.Press("DIV_UI_L1_C5", 1);
				Assert.False(lSimu.Element(WFAction.ACT_SELECT_ELEMENT_4).isSelected());

				// Screen 1 shows element 1: off and on again. Element 2, selected, takes screen 1.
				Assert.Equal(1, lE1.getConfiguration().getScreen());
				lSimu.Press("DIV_UI_L3_C1", 1);
				Assert.False(lE1.getInSimScreen().isOn());
				lSimu.Press("DIV_UI_L2_C1", 1);
				Assert.True(lE1.getInSimScreen().isOn());
				lSimu.Press("DIV_UI_L1_C3", 0);
				lSimu.Press("DIV_UI_L1_C1", 1);
				Assert.Equal(1, lE2.getConfiguration().getScreen());
				Assert.Equal(-1, lE1.getConfiguration().getScreen());
				Assert.Same(lE2.getScreenTexture(), GameObject.Find("screen1").GetComponent<Renderer>().material.mainTexture);

				// The autopilot feeds standard billons and drops a manual choice; the products, disabled,
				// pass through it: the next billons go whole to the recycle element.
				Assert.True(CanterSimu.IsOn("WFProvisionStandardIndicator"));
				lSimu.Press("DIV_UI_L1_C3", 2);
				lSimu.Press("DIV_UI_L3_C1", 2);
				lSimu.Press("DIV_UI_L3_C2", 2);
				lSimu.Press("DIV_UI_L3_C3", 2);
				Assert.True(CanterSimu.IsOn("WFProvisionStandardIndicator"));

				// Above 70 % of the recycle element, the autopilot feeds the canter from it: a second pass.
				var lMain = lSimu.Element(WFAction.ACT_SELECT_MAIN_ELEMENT);
				Assert.True(lSimu.Until(() => lMain.getProcessingBillons().Count == 1 && lMain.getProcessingBillons()[0].getBillon().getPassCount() == 2, 60));
				Assert.True(CanterSimu.IsOn("WFProvisionRecycleIndicator"));
				Assert.False(CanterSimu.IsOn("WFProvisionStandardIndicator"));
				// A billon back on the recycle element for its third pass is one pass too many.
				Assert.True(lSimu.Until(() => lSimu.Errors().Contains(WFCouldPerformResultCode.CPRC_TOO_MANY_PASS.ToString()), 60));

				// The trainee leaves before the end.
				lSimu.Send(EX_MSG_LEAVE_BEFORE_END.ID, null);
				Assert.True(lSimu.Until(() => lSimu.Score != null));
				Assert.Equal(MbScoreStatus.FAILURE_ABORTED, lSimu.Score.Status);
			}
		}
	}
}
