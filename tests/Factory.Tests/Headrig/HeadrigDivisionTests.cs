/*
 * Drives a headrig run through its division keypad and checks the program it builds. Two digit
 * keys must come back to the interface as the typed text "12" in an EX_MSG_TO_UI_SET_DIVISION_TEXT
 * message. The same programming key is then pressed twice: first with no log locked, then after
 * lockBillon. The first press must be refused and counted. The second must put the program in
 * fixed mode with 12 as its command.
 */
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Headrig;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>The division keypad.</summary>
	public class HeadrigDivisionTests
	{
		[Fact]
		public void TheKeypadProgramsTheDivisionOnceTheLogIsHeld()
		{
			using (var lRun = new HeadrigRun("MONO_CUT_COORDINATION"))
			{
				lRun.Run(3);
				lRun.Input(HeadrigRun.Key("DIV_UI_L1_C1", 0));
				lRun.Run();
				lRun.Input(HeadrigRun.Key("DIV_UI_L1_C2", 0));
				lRun.Run();
				Assert.True(NetworkLinkTests.WaitFor(() => { lRun.Collect(); return lRun.Received.Exists(m => m.Key == EX_MSG_TO_UI_SET_DIVISION_TEXT.ID && m.Value["typedText"].Value == "12"); }));
				// "Fixe" with no log held by the claws: refused.
				lRun.Input(HeadrigRun.Key("DIV_UI_L2_C2", 1));
				lRun.Run();
				Assert.Equal(1, lRun.Tool.getManipulationErrorsCount());
				Assert.Equal(0, lRun.Tool.getDivisionProgram().getCommandsQuantity());

				// The log is locked directly on the tool rather than through the controls, which
				// is the condition the refused press lacked.
				lRun.Tool.getProcessedBillon().lockBillon();
				lRun.Input(HeadrigRun.Key("DIV_UI_L2_C2", 1));
				lRun.Run();
				Assert.Equal(WFHeadrigDivisionProgram.WFMode.WF_FIXE, lRun.Tool.getDivisionProgram().getMode());
				Assert.Equal(12f, lRun.Tool.getDivisionProgram().getCurrentCommand());
				// Still 1: the accepted press adds nothing to the error counted for the refused
				// one.
				Assert.Equal(1, lRun.Tool.getManipulationErrorsCount());
			}
		}
	}
}
