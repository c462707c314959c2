using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Factory;
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Headrig;
using Factory.Network;
using Factory.StationConfig;
using FactoryPlayer;
using Quarevo.Configuration;
using Quarevo.Exercise;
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
	/// A Headrig run begun behind the licence gate: the Simu's context made from the game's own INI
	/// files (003_Factory/Assets), its link connected to a server on 127.0.0.1 as the GUI's, a scene
	/// with the main camera and the failed overlay, and the exercise built as WFExerciseFactory
	/// builds it once the rights are checked.
	/// </summary>
	public sealed class HeadrigRun : IDisposable
	{
		private readonly TestHost mHost = new TestHost(typeof(MbLogger));
		public readonly MbTCPAsyncServer Gui;
		public readonly WFSimulatorContext Simu;
		public WFHeadrigExercise Exercise;
		public readonly List<KeyValuePair<int, JSONNode>> Received = new List<KeyValuePair<int, JSONNode>>();

		public WFHeadrigTool Tool { get { return (WFHeadrigTool)Exercise.getContext().getTool(); } }

		public HeadrigRun(string pExerciseTag, params string[] pVariables)
		{
			// The game's own Assets, with the step and division pages of the GUI when they are not there.
			string lAssets = Path.Combine(mHost.Root, "Assets");
			TestHost.CopyDirectory(Program.FindAssets(), lAssets);
			if (!File.Exists(Path.Combine(lAssets, "Graphics/GUI/Pages/headrigDivision.html"))) TestHost.CopyDirectory(Path.Combine(lAssets, "Headrig"), lAssets);
			Application.SetPaths(lAssets, Path.Combine(mHost.Root, "Persistent"));
			// The billons' wood grain, a 512x512x64 texture that takes half a minute to make here, is
			// taken as made already: a blank one in the manager's cache (nothing is drawn).
			typeof(WFTexture3DManager).GetMethod("AddAndManageInternalTextureCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
				.Invoke(null, new object[] { WFBillonManager.GetTex3DGenerationContextForWoodType(WFBillonParameters.WFWoodType.PINUS_PINASTER), new Texture3D(1, 1, 1, TextureFormat.RGBA32, false) });
			Engine.RegisterScene(0, "Simu", () =>
			{
				new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
				new GameObject("exerciseFailed", typeof(GUITexture)).GetComponent<GUITexture>().enabled = false;
				new GameObject("guideWarnManipulationError", typeof(GUITexture)).GetComponent<GUITexture>().enabled = false;
				foreach (string lRoot in new[] { "RootHUD", "RootHUDGuide", "RootHUDGuideFree" }) new GameObject(lRoot);
			});
			Engine.LoadFirstScene("Simu");
			TestHost.PointStationFoldersAtDataPath();
			Engine.Step();

			new WFSimulator();
			MbConfiguration lConfig = new MbConfiguration();
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + WFConstants.C_SIMU_CONFIG_FILE);
			lConfig.load<MbConfigurationINI>(MbUtilities.GetAssetsDirectory() + WFConstants.C_COMMON_CONFIG_FILE);
			WFConstants.RegisterDefaultSIMUConfigurationValues(lConfig);
			lConfig.setKeyValue("Network", "serverPort", TestHost.FreePort());
			Gui = new MbTCPAsyncServer(lConfig);
			Simu = new WFSimulatorContext(lConfig);
			Gui.startConnection();
			Simu.getNetworkLink().startConnection();
			Assert.True(NetworkLinkTests.WaitFor(() => Gui.isConnected() && Simu.getNetworkLink().isConnected()));

			Exercise = Build(Variation(pExerciseTag, pVariables), Simu);
			// WFSimulatorStateSim.onEnterImpl, the application running.
			Quarevo.Application.MbApplication<WFSimulatorContext, Factory.StateMachine.WFSimulatorStatesList>.IsRunning = true;
			Exercise.launchResultsStreaming();
		}

		/// <summary>An exercise of the offline cursus as one variation, some simulation variables set ("NAME=value").</summary>
		public static MbExerciseVariation Variation(string pExerciseTag, params string[] pVariables)
		{
			JSONNode lCursus = JSON.Parse(File.ReadAllText(MbUtilities.GetAssetsDirectory() + "Config/Offline/cursus.json"));
			foreach (JSONNode lExercise in lCursus["exercises"].AsArray)
				if (lExercise["tag"].Value.EndsWith(pExerciseTag) && lExercise["domain"]["tag"].Value == "WOOD_ED_FACTORY.HEADRIG")
				{
					// "+NAME": the learning variable NAME is measured too, scored as ERR_MANIP is.
					foreach (string lVariable in pVariables)
						if (lVariable.StartsWith("+"))
						{
							JSONNode lSensor = JSON.Parse(lExercise["sensors"][0].ToString());
							lSensor["tag"] = "WOOD_ED_FACTORY.HEADRIG._LEARNING_VARS_." + lVariable.Substring(1);
							lExercise["sensors"].Add(lSensor);
							lExercise["levels"][0]["sensors"].Add(JSON.Parse("{\"tag\":\"" + lSensor["tag"].Value + "\"}"));
						}
					foreach (string lVariable in pVariables)
						foreach (JSONNode lVar in lExercise["variables"].AsArray)
							if (lVar["tag"].Value.EndsWith("." + lVariable.Split('=')[0])) lVar["value"] = lVariable.Split('=')[1];
					return MbExerciseVariation.CreateAll(MbJsonable.ParseString<MbExercise>(lExercise.ToString())).Values[0];
				}
			throw new ArgumentException(pExerciseTag);
		}

		/// <summary>WFExerciseFactory.BuildExerciseFromDatas for the Headrig domain, after hasRight.</summary>
		public static WFHeadrigExercise Build(MbExerciseVariation pExercise, WFSimulatorContext pContext)
		{
			WFSimulatorStationHeadrig lStation = WFHeadrigStationConfig.Load(pContext.getConfFileNameHeadrig()).Station;
			WFCutterType lCutMode = WFComConstants.Headrig.GetCutMode(pExercise.SimulationVars);
			pContext.getSoundManager().loadSoundsFromConfigurationKeys(pContext.getConfManager().getSectionValues(WFHeadrigTool.C_EXO_TOOL_NAME + "_Sound"));
			WFExerciseContext lContext = new WFExerciseContext(pExercise, new WFHeadrigTool(pContext.getSoundManager(), lCutMode, lStation, pContext.getConfManager()),
				pContext.getConfManager(), pContext.getNetworkLink(), pContext.getSoundManager());
			return new WFHeadrigExercise(lContext);
		}

		/// <summary>Frames of the exercise as WFSimulatorStateSim runs them; the messages the GUI got are kept.</summary>
		public MbExerciseUpdateResult Run(int pFrames = 1)
		{
			MbExerciseUpdateResult lResult = MbExerciseUpdateResult.EXERCISE_RUNNING;
			for (int i = 0; i < pFrames; i++)
			{
				Engine.Step();
				lResult = Exercise.update();
				Collect();
			}
			return lResult;
		}

		/// <summary>Frames until the condition holds (at most pFrames), the GUI sending the input cache each frame when one is given.</summary>
		public bool Until(Func<bool> pCondition, string pCacheJson = null, int pFrames = 300)
		{
			for (int i = 0; i < pFrames && !pCondition(); i++)
			{
				if (pCacheJson != null) Input(pCacheJson);
				Run();
			}
			return pCondition();
		}

		public WFHeadrigBillon Billon { get { return Tool.getProcessedBillon(); } }

		/// <summary>
		/// What the operator does first, at 20 frames a second: the pedal runs the provision conveyor until the billon
		/// lies on the cart; the caissons come to it, the claws close on it, the caissons set it 2 to 5 cm past the saw line.
		/// </summary>
		public void ClampPastTheSawLine()
		{
			Engine.FrameTime = 0.05f;
			Run(3);
			Assert.True(Billon.isOnProvisionConveyor());
			Input(Joy("PEDAL_JOY", 0f, 0f, 1));
			Assert.True(Until(() => Billon.isOnCart() && !Billon.isOnProvisionConveyor()));
			Input(Joy("PEDAL_JOY", 0f, 0f, 4));
			Assert.True(Until(() => Billon.getState().CollideCartCaissons, Joy("RIGHT_JOY", 1f, 0f)));
			Input(Joy("RIGHT_JOY", 0f, 0f, 1));
			Assert.True(Until(() => Billon.isLocked()));
			Assert.True(Until(() => Billon.getGameObject().GetComponent<Renderer>().bounds.max.z < 0.05f, Joy("RIGHT_JOY", -1f, 0f)));
		}

		/// <summary>An input cache of the GUI, as NET_MSG_SET_INPUT_CACHE brings it, for the next frame.</summary>
		public void Input(string pCacheJson)
		{
			Exercise.receiveMessage(EX_MSG_INPUT_CACHE.ID, EX_MSG_INPUT_CACHE.BuildData(new Queue<string>(new[] { pCacheJson })));
		}

		/// <summary>One joystick (RIGHT_JOY, LEFT_JOY, PEDAL_JOY): its axes, and the states of its buttons (bit 3n down, 3n+1 hold, 3n+2 up).</summary>
		public static string Joy(string pUId, float pH, float pV, int pButtons = 0)
		{
			return "{\"JOYS\":[{\"MAP\":\"Joystick1\",\"NAME\":\"" + pUId + "\",\"UID\":\"" + pUId + "\",\"BUTTONS\":" + pButtons
				+ ",\"AXISH\":" + pH.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",\"AXISV\":" + pV.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}]}";
		}

		/// <summary>A press on the division keypad: button, layer, event.</summary>
		public static string Key(string pUId, int pLayer, string pEvent = "EVT_PUSH_BUTTON_DOWN")
		{
			return "{\"EVENTS\":[{\"UID\":\"" + pUId + "\",\"LAY\":" + pLayer + ",\"VAL\":\"" + pEvent + "\"}]}";
		}

		/// <summary>What reached the GUI so far: each exercise message under its own id (NET_MSG_SIMULATION_MESSAGE unwrapped), the results streamed and the final ones.</summary>
		public void Collect()
		{
			MbNetworkMessage lMessage;
			while ((lMessage = Gui.popMessage(NET_MSG_SIMULATION_MESSAGE.ID)) != null)
			{
				int lId = 0; JSONNode lData = null;
				NET_MSG_SIMULATION_MESSAGE.ExtractData(lMessage, ref lId, ref lData);
				Received.Add(new KeyValuePair<int, JSONNode>(lId, lData));
			}
			while ((lMessage = Gui.popMessage(NET_MSG_SEND_RESULTS_STREAM.ID)) != null) Streamed++;
			while ((lMessage = Gui.popMessage(NET_MSG_LEAVE_SIMULATION.ID)) != null) NET_MSG_LEAVE_SIMULATION.ExtractData(lMessage, ref Final);
		}

		public int Streamed;
		public MbScore Final;

		public bool Got(int pId) { return Received.Exists(m => m.Key == pId); }

		public void Dispose()
		{
			Quarevo.Application.MbApplication<WFSimulatorContext, Factory.StateMachine.WFSimulatorStatesList>.IsRunning = false;
			Gui.stopConnection();
			Simu.getNetworkLink().stopConnection();
			mHost.Dispose();
		}
	}
}
