/*
 * Exercises two classes of the SDK assembly, reached through the SDK extern alias. Lines and
 * Button read the console's private fields through Engine.Get, so renaming those fields breaks the
 * test. The first test logs five messages of four kinds and checks the per-type counts. It then
 * checks that the error filter hides and shows lines, including lines logged after the toggle, and
 * that Clear empties both the lines and the counts. The second test feeds fixed arguments to
 * CommandLineArgument and checks which command callbacks ran.
 */
extern alias SDK;
using System.Collections.Generic;
using SDK::Quarevo.SDK.Utilities;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// 004: the debug console counts the log by type and filters its lines; CommandLineArgument runs
	/// the commands named in the process's arguments.
	/// </summary>
	public class QuarevoSdkTests
	{
		private static List<DebugLine> Lines(DebugConsole pConsole) { return (List<DebugLine>)Engine.Get(pConsole, "_lines"); }
		private static LogFilterButton Button(DebugConsole pConsole, string pName) { return (LogFilterButton)Engine.Get(pConsole, pName); }

		[Fact]
		public void TheConsoleCountsEachLogTypeAndItsFilterHidesAndShowsLines()
		{
			using (new TestHost(typeof(DebugConsole)))
			{
				DebugConsole lConsole = null;
				Engine.RegisterScene(0, "Example", () => lConsole = SDK::QuarevoExample.Program.BuildConsole());
				Engine.LoadFirstScene("Example");

				Debug.Log("one");
				Debug.LogWarning("two");
				Debug.LogError("three");
				Debug.LogException(new System.Exception("four"));
				Debug.Log("five");

				Assert.Equal(2, Button(lConsole, "_infoButton").Count);
				Assert.Equal(1, Button(lConsole, "_warningButton").Count);
				// Two errors: LogException is counted with LogError, so "three" and "four" both
				// count here.
				Assert.Equal(2, Button(lConsole, "_errorButton").Count);

				Button(lConsole, "_errorButton").Toggle();
				// Five lines minus the two hidden errors leaves three visible.
				Assert.Equal(3, Lines(lConsole).FindAll(l => l.gameObject.activeSelf).Count);
				Debug.LogError("six");
				// Index 5 is the sixth line, "six", which is created hidden because the error
				// filter is off; it is still counted, bringing errors to 3.
				Assert.False(Lines(lConsole)[5].gameObject.activeSelf);
				Assert.Equal(3, Button(lConsole, "_errorButton").Count);

				lConsole.Clear();
				Assert.Empty(Lines(lConsole));
				// The counts reset with the lines.
				Assert.Equal(0, Button(lConsole, "_infoButton").Count);
			}
		}

		[Fact]
		public void ACommandNamedInTheArgumentsRuns()
		{
			using (new TestHost(typeof(CommandLineArgument)))
			{
				var lRan = new List<string>();
				var lArguments = new GameObject("Arguments").AddComponent<CommandLineArgument>();
				// The first entry stands where the program path sits in the process's arguments.
				// "-Calibrate" differs from "-calibrate" only in case.
				TestHost.SetField(lArguments, "m_Args", new[] { "Player.exe", "-calibrate", "-Calibrate" });

				lArguments.CheckArguments(new List<Command> { new Command("-calibrate", lRan.Add), new Command("-demo", lRan.Add) });

				// Only "-calibrate" ran, and only once. Its differently cased copy matched
				// nothing, and "-demo" was never among the arguments.
				Assert.Equal(new List<string> { "-calibrate" }, lRan);
			}
		}
	}
}
