using System.IO;
using Factory.StateMachine;
using Factory.UI;
using Quarevo.Tools;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The trainer: its start as the factory Player makes it, then (behind the licence gates) the GUI
	/// and the Simu together, driven through the GUI's pages as a person would.
	/// </summary>
	public class TrainerTests
	{
		[Fact]
		public void WithoutALicenceBothHalvesStopAtTheirGate()
		{
			using (var lHost = new TestHost(typeof(Quarevo.Logger.MbLogger), typeof(Factory.WFSimulator)))
			{
				string lAssets = Path.Combine(lHost.Root, "Assets");
				TestHost.CopyDirectory(FactoryPlayer.Program.FindAssets(), lAssets);
				Application.SetPaths(lAssets, Path.Combine(lHost.Root, "Persistent"));
				int lRefused = 0;
				string lConfigHome = System.Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
				System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(lHost.Root, "AppData"));
				Application.logMessageReceivedThreaded += Count;
				try
				{
					Engine.LoadFirstScene(FactoryPlayer.Scenes.RegisterTrainer());
					Assert.True(Engine.RunUntil(() => Engine.QuitRequested, 300));
					Engine.Shutdown();
				}
				finally { Application.logMessageReceivedThreaded -= Count; System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", lConfigHome); }
				Assert.Equal(2, lRefused);
				void Count(string pText, string pStack, LogType pType) { if (pText.Contains("You don't have a valid license")) lRefused++; }
			}
		}

		[Fact]
		public void TheLocalAdminSavesTheSettingsAndTheSimuTakesThem()
		{
			using (var lTrainer = new Trainer())
			{
				lTrainer.OnPage("preloading.html");
				lTrainer.OnPage("selectClass.html");
				lTrainer.Send(WFUIMessages.UI_MSG_ENTER_LOGIN_ADMIN);
				lTrainer.OnPage("loginAdmin.html");
				lTrainer.Send(WFUIMessages.UI_MSG_LOGIN_ADMIN, "{\"PWD\":\"1234\"}");
				lTrainer.OnPage("adminHome.html");
				// The page shows what the GUI read and the Simu answered (GET_CONFIGURATION: the station files).
				var lData = JSON.Parse(lTrainer.Await(WFUIMessages.UI_MSG_ADMIN_DATA_CHANGED));
				Assert.Equal("default.json", lData["CONF_FILE_HEADRIG_LIST"][0]["filename"].Value);
				lData["CURRENT_LOCALE"] = "fr";
				foreach (var lList in new[] { "RM_CONF_FILE_HEADRIG_LIST", "RM_CONF_FILE_HEADRIG_G4_LIST", "RM_CONF_FILE_CANTER_LIST" }) lData.Add(lList, new JSONArray());
				lTrainer.Send(WFUIMessages.UI_MSG_ADMIN_DATA_CHANGED, lData.ToString());

				// Saved once the Simu has taken the configuration and acknowledged it.
				lTrainer.Await(WFUIMessages.UI_MSG_ADMIN_DATA_SAVED);
				Assert.Contains("locale=fr", File.ReadAllText(Path.Combine(Application.dataPath, "Config/configGui.ini")));
				Assert.NotEmpty(Directory.GetFiles(Path.Combine(Application.dataPath, "Config"), "configGui_*.ini"));
			}
		}

		[Fact]
		public void TheVolumeSetOnAPageReachesTheSimu()
		{
			using (var lTrainer = new Trainer())
			{
				lTrainer.OnPage("preloading.html");
				lTrainer.OnPage("selectClass.html");
				lTrainer.Send(WFUIMessages.UI_MSG_SOUND_STATUS, "{\"VALUE\":40}");
				Assert.True(lTrainer.RunUntil(() => lTrainer.Simu.getContext().getSoundManager().getVolume() == 40), "the Simu's volume is " + lTrainer.Simu.getContext().getSoundManager().getVolume());
				Assert.Equal(40, lTrainer.Gui.getContext().getSoundManager().getVolume());
			}
		}

		[Fact]
		public void ATraineeGoesFromTheClassToAHeadrigExerciseAndLeavingItShowsTheFailedResults()
		{
			using (var lTrainer = new Trainer())
			{
				lTrainer.SignIn();
				lTrainer.OnPage("selectStation.html");
				Assert.Contains(Factory.WFComConstants.C_DOMAIN_HEADRIG, lTrainer.Await(WFUIMessages.UI_MSG_GET_STATIONS));
				lTrainer.Send(WFUIMessages.UI_MSG_SET_STATION, "{\"UID\":\"" + Factory.WFComConstants.C_DOMAIN_HEADRIG + "\"}");
				lTrainer.OnPage("selectExercise.html");
				Assert.Contains("exercise-1", lTrainer.Await(WFUIMessages.UI_MSG_GET_EXERCISES));
				lTrainer.Send(WFUIMessages.UI_MSG_SELECT_EX_VALIDATE, "{\"VALUE\":\"exercise-1\"}");
				// ENTER_SIMULATION: the Simu builds the exercise and the GUI shows the simulation screen.
				lTrainer.ValidatePath();
				lTrainer.InSimulation();
				Assert.Contains("\"ID\":106", lTrainer.Await(WFUIMessages.UI_MSG_SEND_COMMAND));

				// The division's key 1 pressed on the page goes in the input cache to the Simu, whose keypad shows it typed.
				lTrainer.Send(WFUIMessages.UI_MSG_DIVISION_EVENT, "{\"UID\":\"DIV_UI_L1_C1\",\"LAYER\":0,\"VALUE\":\"EVT_PUSH_BUTTON_DOWN\"}");
				Assert.True(lTrainer.RunUntil(() => lTrainer.Triggered.Exists(t => t.Contains("\"typedText\":\"1\""))), "the key did not reach the Simu");

				// Leaving before the end: the Simu ends the run and the GUI shows the failed results.
				lTrainer.Send(WFUIMessages.UI_MSG_SEND_COMMAND, "{\"ID\":" + Quarevo.Exercise.EX_MSG_LEAVE_BEFORE_END.ID + ",\"DATA\":{}}");
				Assert.True(lTrainer.RunUntil(() => lTrainer.SimuState.ToString() == "SL_WAIT_SIM", 1500), "the Simu did not end the run");
				lTrainer.OnPage("sendResults.html");
				lTrainer.OnPage("failResults.html");
				Assert.Contains("\"EXERCISE_ID\":\"exercise-1\"", lTrainer.Await(WFUIMessages.UI_MSG_GET_RESULTS_FAIL));
			}
		}

		/// <summary>
		/// A trainer (handed a score id) and a manager (handed none: the path goes on once the reply has come) leave their
		/// run early; the trainer replays and leaves again.
		/// </summary>
		[Theory]
		[InlineData("2", "2222", 2)]
		[InlineData("3", "3333", 1)]
		public void ANonTraineeWhoLeavesARunEarlySeesTheFailedResultsWithTheAbortedStatus(string pUser, string pPin, int pRuns)
		{
			using (var lTrainer = new Trainer())
			{
				lTrainer.SignIn(pUser, pPin);
				EnterExercise(lTrainer, Factory.WFComConstants.C_DOMAIN_HEADRIG, "exercise-1");
				for (int lRun = 1; lRun <= pRuns; lRun++)
				{
					if (lRun > 1)
					{
						lTrainer.Send(WFUIMessages.UI_MSG_RESULTS_FAIL_REPLAY);
						lTrainer.OnPage("enterSimulation.html");
						lTrainer.InSimulation();
					}
					// Nothing is posted for a non-trainee: the screen is chosen from, and shows, the score the Simu sends on leaving.
					lTrainer.Send(WFUIMessages.UI_MSG_SEND_COMMAND, "{\"ID\":" + Quarevo.Exercise.EX_MSG_LEAVE_BEFORE_END.ID + ",\"DATA\":{}}");
					lTrainer.OnPage("sendResults.html");
					lTrainer.OnPage("failResults.html");
					lTrainer.Await(WFUIMessages.UI_MSG_GET_RESULTS_FAIL);
					var lShown = (Quarevo.Vulcan.Object.MbScore)Engine.Get(Engine.Get(Engine.Get(lTrainer.Gui, "mStateMachine"), "mActiveState"), "mResults");
					Assert.Equal(Quarevo.Vulcan.Object.MbScoreStatus.FAILURE_ABORTED, lShown.Status);
				}
			}
		}

		[Fact]
		public void AnImposedCursusLeadsToItsExerciseAndAnExerciseTheSimuCannotBuildBackToTheTrainingPath()
		{
			// Imposed, its first exercise in a module that the licence lacks.
			using (var lTrainer = new Trainer("Config/Offline/cursus.json", t => new System.Text.RegularExpressions.Regex("\"moduleName\": {[^}]*}").Replace(t.Replace("\"FREE\"", "\"IMPOSED\""), "\"moduleName\": {\"tag\": \"WOOD_ED_FACTORY.UNLICENSED\"}", 1)))
			{
				lTrainer.SignIn();
				lTrainer.OnPage("cursus.html");
				Assert.Equal("exercise-1", JSON.Parse(lTrainer.Await(WFUIMessages.UI_MSG_GET_CURSUS))["ID"].Value);
				lTrainer.Send(WFUIMessages.UI_MSG_CURSUS_VALIDATE);

				// ENTER_SIMULATION_FAILED: the Simu's licence lacks the exercise and its module; the page shows the error, its OK goes back.
				lTrainer.SimuRights(false);
				lTrainer.ValidatePath();
				lTrainer.Await(WFUIMessages.UI_MSG_SIMULATOR_ERROR);
				Assert.False(lTrainer.Busy);
				lTrainer.Send(WFUIMessages.UI_MSG_SIMULATOR_ERROR);
				// Back on the training path, the first visit's score Id is gone: the next one is waited for.
				Assert.True(lTrainer.RunUntil(() => lTrainer.GuiState.ToString() == "SL_TRAINING_PATH"));
				Assert.Null(Engine.Get(Trainer.ActiveState(lTrainer.Gui), "mResultsId"));
				lTrainer.SimuRights(true);
				lTrainer.ValidatePath();
				lTrainer.InSimulation();
			}
		}

		[Fact]
		public void ASiteOrAUserListThatDoesNotComeLeavesThePageFree()
		{
			using (var lTrainer = new Trainer())
			{
				// The offline database answers no site: the class page is not left busy, and its reload asks again.
				object lOffline = Engine.Get(lTrainer.Gui.getContext().getDBManager(), "mCom");
				object lSite = Engine.Get(lOffline, "mSite");
				TestHost.SetField(lOffline, "mSite", null);
				lTrainer.OnPage("preloading.html");
				lTrainer.OnPage("selectClass.html");
				lTrainer.Await(WFUIMessages.UI_MSG_LOGIN_NO_DB);
				lTrainer.Send(WFUIMessages.UI_MSG_LOGIN_NO_DB_ACK);
				lTrainer.Await(WFUIMessages.UI_MSG_CALIB_START);
				Assert.False(lTrainer.Busy);
				TestHost.SetField(lOffline, "mSite", lSite);
				lTrainer.Send(WFUIMessages.UI_MSG_RELOAD_INTERFACE);
				Assert.Contains("class-1", lTrainer.Await(WFUIMessages.UI_MSG_SITE));
				lTrainer.Send(WFUIMessages.UI_MSG_USERS_CLASS, "{\"CLASS_ID\":\"class-1\"}");
				// Reading the class's users fails (the offline files are read again) and no list comes: the user page is not
				// left busy, and asking again lists them.
				TestHost.SetField(lOffline, "mUsers", null);
				lTrainer.OnPage("selectUser.html");
				Assert.True(lTrainer.RunUntil(() => !lTrainer.Busy));
				lTrainer.Send(WFUIMessages.UI_MSG_USERS);
				lTrainer.Await(WFUIMessages.UI_MSG_USERS);
				lTrainer.Send(WFUIMessages.UI_MSG_LOGIN, "{\"ID\":\"1\",\"PWD\":\"1111\"}");
				lTrainer.OnPage("selectStation.html");

				// So too after a logout: the screen stays, not busy.
				TestHost.SetField(Engine.Get(lTrainer.Gui.getContext().getDBManager(), "mCom"), "mUsers", null);
				lTrainer.Send(WFUIMessages.UI_MSG_LOGOUT);
				lTrainer.Step();
				Assert.True(lTrainer.RunUntil(() => !(bool)Engine.Get(Trainer.ActiveState(lTrainer.Gui), "mWaitingLocalDBManagerResponse")));
				Assert.False(lTrainer.Busy);
				Assert.Equal("SL_SELECT_STATION", lTrainer.GuiState.ToString());
			}
		}

		[Fact]
		public void TheClassPagePromptsTheCalibrationAndOnceItIsDoneShowOffRunsAnExercise()
		{
			Input.JoystickNames = new[] { "Stick A", "Stick B", "Pedals" };
			using (var lTrainer = new Trainer())
			{
				lTrainer.OnPage("preloading.html");
				lTrainer.OnPage("selectClass.html");
				lTrainer.Await(WFUIMessages.UI_MSG_LOGIN_NO_DB);
				lTrainer.Send(WFUIMessages.UI_MSG_LOGIN_NO_DB_ACK);
				lTrainer.Await(WFUIMessages.UI_MSG_CALIB_START);
				lTrainer.Send(WFUIMessages.UI_MSG_SHOW_OFF);
				lTrainer.Send(WFUIMessages.UI_MSG_CALIB_START);
				lTrainer.Step();
				// The page asks for each device in turn; a button pressed on one maps it, and the page is told.
				var lAsked = new[] { WFUIMessages.UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_RIGHT, WFUIMessages.UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_LEFT, WFUIMessages.UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_PEDAL };
				for (int i = 0; i < 3; i++)
				{
					lTrainer.Send(lAsked[i]);
					lTrainer.Step();
					Engine.TypeLine("key Joystick" + (i + 1) + "Button0");
					lTrainer.Await(lAsked[i]);
				}
				lTrainer.Send(WFUIMessages.UI_MSG_CALIB_ENDED);
				Assert.Equal("SL_SELECT_CLASS", lTrainer.GuiState.ToString());

				// Show-off: the Simu runs an exercise on autopilot until the page leaves it.
				lTrainer.Send(WFUIMessages.UI_MSG_SHOW_OFF);
				lTrainer.OnPage("showOff.html");
				Assert.True(lTrainer.RunUntil(() => lTrainer.SimuState.ToString() == "SL_SIM"), "the Simu did not start the show-off");
				lTrainer.Send(WFUIMessages.UI_MSG_LEAVE_SHOW_OFF);
				lTrainer.OnPage("selectClass.html");
				Assert.True(lTrainer.RunUntil(() => lTrainer.SimuState.ToString() == "SL_WAIT_SIM"), "the Simu did not end the show-off");
			}
		}

		[Fact]
		public void ATraineesTimeFromLoginToLogoutIsAddedToTheUsageStatistics()
		{
			using (var lTrainer = new Trainer())
			{
				lTrainer.SignIn();
				lTrainer.OnPage("selectStation.html");
				System.Threading.Thread.Sleep(1100);
				lTrainer.Send(WFUIMessages.UI_MSG_LOGOUT);
				lTrainer.OnPage("selectClass.html");
				// In the [Statistics] subpath (Trainer) of the application data.
				string lFile = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Trainer", "Statistics.txt");
				Assert.Matches("TIME_USAGE *= *[1-9]", File.ReadAllText(lFile));
			}
		}

		[Fact]
		public void EscapeQuits()
		{
			using (var lTrainer = new Trainer())
			{
				lTrainer.OnPage("preloading.html");
				lTrainer.OnPage("selectClass.html");
				Assert.False(Engine.QuitRequested);
				Engine.TypeLine("key Escape");
				lTrainer.Step();
				Assert.True(Engine.QuitRequested);
			}
		}

		[Fact]
		public void ARunToItsEndShowsTheSuccessResultsAndReplayEntersTheExerciseAgain()
		{
			using (var lTrainer = new Trainer("Config/Offline/cursus.json", OneBillonCanter))
			{
				lTrainer.SignIn();
				EnterExercise(lTrainer, Factory.WFComConstants.C_DOMAIN_CANTER, "exercise-15");
				// The line makes its one product by itself and the run ends as succeeded.
				Assert.True(lTrainer.RunUntil(() => lTrainer.SimuState.ToString() == "SL_WAIT_SIM", 3000), "the run did not end");
				lTrainer.OnPage("sendResults.html");
				lTrainer.OnPage("successResults.html");
				Assert.Contains("\"EXERCISE_ID\":\"exercise-15\"", lTrainer.Await(WFUIMessages.UI_MSG_GET_RESULTS_SUCCESS));
				lTrainer.Send(WFUIMessages.UI_MSG_RESULTS_SUCCESS_REPLAY);
				lTrainer.OnPage("enterSimulation.html");
				lTrainer.InSimulation();
			}
		}

		/// <summary>From the station page: the station and its exercise chosen, the path validated, the Simu running the exercise.</summary>
		private static void EnterExercise(Trainer pTrainer, string pStation, string pExercise)
		{
			pTrainer.OnPage("selectStation.html");
			pTrainer.Send(WFUIMessages.UI_MSG_SET_STATION, "{\"UID\":\"" + pStation + "\"}");
			pTrainer.OnPage("selectExercise.html");
			pTrainer.Send(WFUIMessages.UI_MSG_SELECT_EX_VALIDATE, "{\"VALUE\":\"" + pExercise + "\"}");
			pTrainer.ValidatePath();
			pTrainer.InSimulation();
		}

		/// <summary>The Canter concentration exercise with one P1 to make and no incident.</summary>
		private static string OneBillonCanter(string pCursus)
		{
			int lAt = pCursus.IndexOf("\"exercise-15\"");
			string lExercise = pCursus.Substring(lAt, pCursus.IndexOf("\"levels\"", lAt) - lAt);
			foreach (var lVariable in new[] { "P2_QUANTITY", "P3_QUANTITY", "INCIDENT_QUANTITY" })
				lExercise = System.Text.RegularExpressions.Regex.Replace(lExercise, lVariable + "(.*?)\"value\": [0-9]+", lVariable + "$1\"value\": 0");
			lExercise = System.Text.RegularExpressions.Regex.Replace(lExercise, "P1_QUANTITY(.*?)\"value\": [0-9]+", "P1_QUANTITY$1\"value\": 1");
			return pCursus.Substring(0, lAt) + lExercise + pCursus.Substring(lAt + lExercise.Length);
		}
	}
}
