using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Factory;
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Canter;
using Factory.Exercise.Canter.Element;
using Factory.Network;
using Factory.StationConfig;
using FactoryPlayer;
using Quarevo.Configuration;
using Quarevo.Device;
using Quarevo.Logger;
using Quarevo.NetworkLink;
using Quarevo.NetworkLink.TCP;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The Simu side of the trainer behind its licence gate, on the real data (003_Factory/Assets): the
	/// objects of the Simu scene that a Canter run looks up, a WFSimulatorContext built from the INI
	/// files as WFSimulatorApplication builds it, and the GUI as a real TCP server on 127.0.0.1. A
	/// Canter variation of the offline cursus comes in with NET_MSG_ENTER_SIMULATION and is built as
	/// WFExerciseFactory builds it once hasRight passed; frames then run as WFSimulatorStateSim runs
	/// them, and what the Simu sends is read on the server.
	/// </summary>
	public sealed class CanterSimu : IDisposable
	{
		public readonly MbTCPAsyncServer Gui;
		public readonly WFSimulatorContext Context;
		public WFCanterExercise Exercise;
		public WFCanterTool Tool;
		/// <summary>Each exercise message that reached the GUI, in order: its id and data.</summary>
		public readonly List<KeyValuePair<int, JSONNode>> Received = new List<KeyValuePair<int, JSONNode>>();
		public MbScore Score;
		/// <summary>The data of the step page that the GUI received.</summary>
		public JSONNode Page;
		private readonly string mPersistent = Path.Combine(Path.GetTempPath(), "FactoryTests", Guid.NewGuid().ToString("N"));

		public CanterSimu()
		{
			Engine.Reset();
			TestHost.ClearStatics(typeof(MbLogger));
			Application.SetPaths(Program.FindAssets(), mPersistent);
			UnityEngine.Random.InitState(7);
			// Frames of 50 ms of game time: the conveyors move as they would, in fewer frames.
			Engine.FrameTime = 0.05f;
			Gui = Start(out Context);
		}

		private static MbTCPAsyncServer Start(out WFSimulatorContext pContext)
		{
			TestHost.PointStationFoldersAtDataPath();
			// The GUI half of the player makes the simulator (its platform) in WFInterfaceContext.
			TestHost.ClearStatics(typeof(WFSimulator));
			new WFSimulator();
			// What the Simu scene holds for a run: the camera, the overlays of a failed run and of a handling
			// error, the HUD roots.
			new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
			new GameObject("exerciseFailed", typeof(GUITexture));
			new GameObject("guideWarnManipulationError", typeof(GUITexture));
			new GameObject(WFConstants.C_ROOT_HUD_NAME);
			new GameObject(WFConstants.C_ROOT_HUD_GUIDE_NAME);
			new GameObject(WFConstants.C_ROOT_HUD_GUIDE_FREE_PLACEMENT_NAME);

			var lConfig = new MbConfiguration();
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + WFConstants.C_SIMU_CONFIG_FILE);
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + WFConstants.C_COMMON_CONFIG_FILE);
			WFConstants.RegisterDefaultSIMUConfigurationValues(lConfig);
			lConfig.setKeyValue("Network", "serverPort", TestHost.FreePort());

			var lGui = new MbTCPAsyncServer(lConfig);
			lGui.startConnection();
			var lContext = pContext = new WFSimulatorContext(lConfig);
			lContext.getNetworkLink().startConnection();
			Assert.True(NetworkLinkTests.WaitFor(() => lGui.isConnected() && lContext.getNetworkLink().isConnected()));
			return lGui;
		}

		/// <summary>A Canter exercise of the offline cursus by its last tag part, its simulation variables changed as given.</summary>
		public static MbExerciseVariation Variation(string pExercise, params KeyValuePair<string, float>[] pVariables)
		{
			JSONNode lCursus = JSON.Parse(File.ReadAllText(Path.Combine(Program.FindAssets(), "Config/Offline/cursus.json")));
			foreach (JSONNode lExercise in lCursus["exercises"].AsArray)
			{
				if ((string)lExercise["tag"] != WFComConstants.C_EXERCISE_CANTER_ + pExercise) continue;
				foreach (JSONNode lVariable in lExercise["variables"].AsArray)
					foreach (var lChange in pVariables)
						if ((string)lVariable["tag"] == WFComConstants.C_SIM_VAR_CANTER_ + lChange.Key) lVariable["value"] = new JSONData(lChange.Value);
				MbExercise lParsed = MbJsonable.ParseString<MbExercise>(lExercise.ToString());
				return MbExerciseVariation.Create(lParsed, lParsed.Steps.Values[0].UId);
			}
			throw new ArgumentException(pExercise);
		}

		public static KeyValuePair<string, float> Var(string pName, float pValue) { return new KeyValuePair<string, float>(pName, pValue); }

		/// <summary>
		/// The GUI enters the simulation; the Simu builds the exercise as WFSimulatorStateWaitSim and
		/// WFExerciseFactory do after the licence's rights check, answers OK and starts the run as
		/// WFSimulatorStateSim does.
		/// </summary>
		public void Enter(MbExerciseVariation pVariation)
		{
			Gui.sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_ENTER_SIMULATION.ID, NET_MSG_ENTER_SIMULATION.BuildData(pVariation)));
			MbNetworkLink lLink = Context.getNetworkLink();
			Assert.True(NetworkLinkTests.WaitFor(() => lLink.hasMessage(NET_MSG_ENTER_SIMULATION.ID)));
			MbExerciseVariation lVariation = null;
			NET_MSG_ENTER_SIMULATION.ExtractData(lLink.popMessage(NET_MSG_ENTER_SIMULATION.ID), ref lVariation);

			WFSimulatorStationCanter lStation = WFCanterStationConfig.Load(Context.getConfFileNameCanter()).Station;
			WFCutterType lCutMode = WFComConstants.Canter.GetCutMode(lVariation.SimulationVars);
			Context.getSoundManager().loadSoundsFromConfigurationKeys(Context.getConfManager().getSectionValues(WFCanterTool.C_EXO_TOOL_NAME + "_Sound"));
			Tool = new WFCanterTool(lCutMode, lStation, Context.getSoundManager());
			Exercise = new WFCanterExercise(new WFExerciseContext(lVariation, Tool, Context.getConfManager(), lLink, Context.getSoundManager()));
			lLink.sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_ENTER_SIMULATION_OK.ID));
			Assert.True(NetworkLinkTests.WaitFor(() => Gui.hasMessage(NET_MSG_ENTER_SIMULATION_OK.ID)));
			Gui.popMessage(NET_MSG_ENTER_SIMULATION_OK.ID);
			Exercise.launchResultsStreaming();
		}

		/// <summary>One frame of the Simu: the messages of the GUI go to the exercise, the exercise runs, then the engine.</summary>
		public bool Frame()
		{
			MbNetworkLink lLink = Context.getNetworkLink();
			MbNetworkMessage lMessage;
			if ((lMessage = lLink.popMessage(NET_MSG_SIMULATION_MESSAGE.ID)) != null)
			{
				int lId = 0;
				JSONNode lData = null;
				NET_MSG_SIMULATION_MESSAGE.ExtractData(lMessage, ref lId, ref lData);
				Exercise.receiveMessage(lId, lData);
			}
			if (lLink.hasMessage(NET_MSG_SET_INPUT_CACHE.ID))
			{
				Queue<string> lBuffer = new Queue<string>();
				while ((lMessage = lLink.popMessage(NET_MSG_SET_INPUT_CACHE.ID)) != null)
				{
					string lInput = string.Empty;
					NET_MSG_SET_INPUT_CACHE.ExtractData(lMessage, ref lInput);
					lBuffer.Enqueue(lInput);
				}
				Exercise.receiveMessage(EX_MSG_INPUT_CACHE.ID, EX_MSG_INPUT_CACHE.BuildData(lBuffer));
			}
			bool lRunning = Exercise.update() == Quarevo.Exercise.MbExerciseUpdateResult.EXERCISE_RUNNING;
			Engine.Step();
			Read();
			return lRunning;
		}

		/// <summary>Frames until the condition holds (false if the run ended or the seconds ran out first).</summary>
		public bool Until(Func<bool> pCondition, int pMaxSeconds = 20)
		{
			var lWatch = System.Diagnostics.Stopwatch.StartNew();
			while (lWatch.ElapsedMilliseconds < pMaxSeconds * 1000)
			{
				if (pCondition()) return true;
				if (!Frame()) break;
			}
			return NetworkLinkTests.WaitFor(() => { Read(); return pCondition(); }, 1000);
		}

		/// <summary>What the GUI received so far.</summary>
		public void Read()
		{
			MbNetworkMessage lMessage;
			while ((lMessage = Gui.popMessage(NET_MSG_SIMULATION_MESSAGE.ID)) != null)
			{
				int lId = 0;
				JSONNode lData = null;
				NET_MSG_SIMULATION_MESSAGE.ExtractData(lMessage, ref lId, ref lData);
				Received.Add(new KeyValuePair<int, JSONNode>(lId, lData));
			}
			if ((lMessage = Gui.popMessage(NET_MSG_LEAVE_SIMULATION.ID)) != null) NET_MSG_LEAVE_SIMULATION.ExtractData(lMessage, ref Score);
			if ((lMessage = Gui.popMessage(NET_MSG_SIMULATION_UI_DATA.ID)) != null) Page = JSONNode.Parse(lMessage.getDataAsString("DATA_LIST"));
		}

		/// <summary>The manipulation errors that reached the GUI, in order.</summary>
		public List<string> Errors()
		{
			var lErrors = new List<string>();
			foreach (var lMessage in Received) if (lMessage.Key == EX_MSG_MANIPULATION_ERROR.ID) lErrors.Add(lMessage.Value["VALUE"]);
			return lErrors;
		}

		/// <summary>The last message of that id that reached the GUI, or null.</summary>
		public JSONNode Last(int pId)
		{
			for (int i = Received.Count - 1; i >= 0; i--) if (Received[i].Key == pId) return Received[i].Value;
			return null;
		}

		/// <summary>The trainee presses a button of the division page on that layer.</summary>
		public void Press(string pUIId, int pLayer)
		{
			var lCache = new MbInputCache();
			lCache.syncDivisionEvent(pUIId, pLayer, WFEvent.EVT_PUSH_BUTTON_DOWN.ToString());
			SendInput(lCache);
		}

		/// <summary>The trainee holds the right joystick at these axis values.</summary>
		public void Joystick(float pAxisH, float pAxisV)
		{
			var lCache = new MbInputCache();
			var lJoystick = lCache.getJoystick(WFDeviceId.RIGHT_JOY.ToString());
			lJoystick.AxisH = pAxisH;
			lJoystick.AxisV = pAxisV;
			SendInput(lCache);
		}

		/// <summary>The input reaches the Simu before its next frame, as in a frame of real time.</summary>
		private void SendInput(MbInputCache pCache)
		{
			Gui.sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_SET_INPUT_CACHE.ID, NET_MSG_SET_INPUT_CACHE.BuildData(pCache)));
			Assert.True(NetworkLinkTests.WaitFor(() => Context.getNetworkLink().hasMessage(NET_MSG_SET_INPUT_CACHE.ID)));
			Frame();
		}

		/// <summary>The GUI sends an exercise message, as the step page's script does.</summary>
		public void Send(int pId, JSONNode pData)
		{
			Gui.sendMessage(MbNetworkMessage.BuildMessage(NET_MSG_SIMULATION_MESSAGE.ID, NET_MSG_SIMULATION_MESSAGE.BuildData(pId, pData)));
			Assert.True(NetworkLinkTests.WaitFor(() => Context.getNetworkLink().hasMessage(NET_MSG_SIMULATION_MESSAGE.ID)));
			Frame();
		}

		public WFICanterChainElement Element(WFAction pSelectAction) { return Tool.getElement(pSelectAction); }

		/// <summary>Whether the HUD indicator of that name is on (green).</summary>
		public static bool IsOn(string pIndicator)
		{
			return GameObject.Find(pIndicator).transform.Find("ico_autopilotAppro").GetComponent<Renderer>().material.color == WFConstants.C_DEFAULT_GREEN;
		}

		public void Dispose()
		{
			// Each side of the link takes two seconds to stop: both at once.
			var lStop = System.Threading.Tasks.Task.Run(() => Gui.stopConnection());
			Context.destroy();
			lStop.Wait();
			Engine.Reset();
			Engine.FrameTime = 1f / 60f;
			try { Directory.Delete(mPersistent, true); } catch (IOException) { }
		}
	}
}
