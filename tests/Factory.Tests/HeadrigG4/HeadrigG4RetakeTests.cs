using Factory.Application;
using Factory.Exercise.HeadrigG4;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>The retake circuit of the order exercises: a piece to saw again goes onto its stack and back to the cart.</summary>
	public class HeadrigG4RetakeTests
	{
		static int Down(int pButton) { return 1 << (3 * pButton); }

		/// <summary>By the operator's buttons, or by the retake autopilot that the provision autopilot brings.</summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ThePieceToSawAgainIsStackedAndTakenBackToTheCart(bool pAutopilot)
		{
			using (var lRun = new G4Run("MONO_CUT_PROGRAMMING", "AUTOPILOT_BLADE_GUIDE=true", "AUTOPILOT_PROVISION=" + pAutopilot))
			{
				lRun.Run(3);
				WFHeadrigG4Tool lTool = lRun.Tool;
				RetakeCircuit lCircuit = Object.FindObjectOfType<RetakeCircuit>();
				WFHeadrigG4Billon lBillon = lRun.Held();
				lRun.Pass(150f);
				// The slab, as the piece of a retake step, laid on the circuit's chain.
				WFBillonScrapComponent lPiece = lBillon.lastScrap;
				lPiece.CutType = WFCutContext.CC_RETAKE;
				lPiece.transform.position = lCircuit.transform.position + new Vector3(0f, 0.3f, 0f);
				lRun.Run(2);
				Assert.True(lCircuit.TransitingScraps, "on the chain");
				// Arm up, chain left: the piece goes onto the stack.
				if (!pAutopilot)
				{
					lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, Down(4)));
					lRun.Run(60);
					lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, Down(5)));
				}
				Assert.True(lRun.Until(() => lTool.RetakeCircuitWaitingScraps() && !lCircuit.TransitingScraps, 300), "stacked");
				// The cart unloaded (claws up, the log carried out of the station) and brought in front of the stack.
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, Down(0)));
				lRun.Run(60);
				lBillon.getGameObject().transform.position += new Vector3(0f, 0f, 20f);
				Assert.True(lRun.Until(() => { lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0.2f)); return lTool.isCartRetakeCircuitProvisioningAllowed(); }, 900), "cart in front");
				lRun.Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
				lRun.Run();
				// Chain right: the piece comes back onto the cart.
				if (!pAutopilot) lRun.Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, Down(6)));
				Assert.True(lRun.Until(() => lTool.getProcessedBillon().getGameObject() == lPiece.gameObject, 300), "taken back");
				Assert.False(lTool.RetakeCircuitWaitingScraps() && !lCircuit.TransitingScraps);
			}
		}
	}
}
