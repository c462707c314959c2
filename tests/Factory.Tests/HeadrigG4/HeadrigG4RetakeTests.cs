using Factory.Application;
using Factory.Exercise.HeadrigG4;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>The retake circuit of the order exercises: the piece that a consign step saws to be sawn again goes onto its stack.</summary>
	public class HeadrigG4RetakeTests
	{

		/// <summary>By the operator's buttons, or by the retake autopilot that the provision autopilot brings.</summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ThePieceOfARetakeStepIsStacked(bool pAutopilot)
		{
			// A 3 m x 500 log whose consign (WFd500_01) saws its third board to be sawn again.
			using (var lRun = new G4Run(10, "MONO_CUT_PROGRAMMING", "AUTOPILOT_BLADE_GUIDE=true", "AUTOPILOT_DISCHARGE_AREA=true", "AUTOPILOT_PROVISION=" + pAutopilot))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				RetakeCircuit lCircuit = Object.FindObjectOfType<RetakeCircuit>();
				WFHeadrigG4Billon lBillon = lTool.getProcessedBillon();
				// The provision autopilot runs the conveyor and opens the butee once the cart is brought in front.
				if (pAutopilot) Assert.True(lRun.Until(() => lBillon.isOnCart(), 1500, () => HeadrigRun.Joy("RIGHT_JOY", 0f, lTool.isCartProvisioningAllowed() ? 0f : 0.2f)), "on the cart");
				lRun.Held();
				if (lTool.m_ConicBillonButtonRequired) { lRun.Input(HeadrigRun.Key("DIV_UI_L2_C9", 1)); lRun.Run(); }
				lRun.Pass(400f);
				lRun.Pass(373f);
				Assert.False(lCircuit.WaitingScraps);
				// The third board falls onto the evacuation conveyor, which brings it into the circuit. By the buttons: the arm up
				// before, the chain left once it is there; the piece goes onto the stack.
				if (!pAutopilot) { lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, G4Run.Down(4))); lRun.Run(60); }
				lRun.Pass(331f, () => { if (!pAutopilot && lCircuit.TransitingScraps && lCircuit.chainState == RetakeCircuit.ChainState.Stop) lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, G4Run.Down(5))); });
				WFBillonScrapComponent lPiece = lBillon.lastScrap;
				Assert.Equal(WFCutContext.CC_RETAKE, lPiece.CutType);
				Assert.True(lRun.Until(() => lTool.RetakeCircuitWaitingScraps() && !lCircuit.TransitingScraps, 300), "stacked");
				Assert.Equal(lCircuit.transform.Find("woodSlots/slot01"), lPiece.transform.parent);
				Assert.Equal(0, lTool.getManipulationErrorsCount());
			}
		}
	}
}
