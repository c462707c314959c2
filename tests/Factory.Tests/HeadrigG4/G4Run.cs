using System;
using System.Collections.Generic;
using System.IO;
using Factory;
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.HeadrigG4;
using Factory.Network;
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
	/// A HeadrigG4 run begun behind the licence gate, as HeadrigRun does for the Headrig: the Simu's
	/// context from the game's INI files, its link to a server on 127.0.0.1 as the GUI's, the Simu
	/// scene's objects (with the retake circuit and the camera screen), and the exercise built as
	/// WFExerciseFactory builds it once the rights are checked.
	/// </summary>
	public sealed class G4Run : IDisposable
	{
		private readonly TestHost mHost = new TestHost(typeof(MbLogger), typeof(WFLocaleManager), typeof(WFUICameraScreen));
		public readonly MbTCPAsyncServer Gui;
		public readonly WFSimulatorContext Simu;
		public readonly MbExerciseVariation Variation;
		public WFHeadrigG4Exercise Exercise;
		public readonly List<KeyValuePair<int, JSONNode>> Received = new List<KeyValuePair<int, JSONNode>>();
		public MbScore Final;

		public WFHeadrigG4Tool Tool { get { return (WFHeadrigG4Tool)Exercise.getContext().getTool(); } }

		public G4Run(string pExerciseTag, params string[] pVariables)
		{
			string lAssets = Path.Combine(mHost.Root, "Assets");
			TestHost.CopyDirectory(Program.FindAssets(), lAssets);
			Application.SetPaths(lAssets, Path.Combine(mHost.Root, "Persistent"));
			// The wood grain texture is taken as made already (see HeadrigRun).
			foreach (var lWood in new[] { WFBillonParameters.WFWoodType.HARDWOOD, WFBillonParameters.WFWoodType.SOFTWOOD, WFBillonParameters.WFWoodType.AYOUS, WFBillonParameters.WFWoodType.SAPELE, WFBillonParameters.WFWoodType.AZOBE })
				typeof(WFTexture3DManager).GetMethod("AddAndManageInternalTextureCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
					.Invoke(null, new object[] { WFBillonManager.GetTex3DGenerationContextForWoodType(lWood), new Texture3D(1, 1, 1, TextureFormat.RGBA32, false) });
			Engine.RegisterScene(0, "Simu", () =>
			{
				Scenes.SimuObjects();
				// The GUI scene's locale manager, its texts not loaded (a key stands for its text).
				new GameObject("LocaleManager", typeof(WFLocaleManager)).GetComponent<WFLocaleManager>().SetLocaleManager(new Quarevo.Locale.MbLocale());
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

			// The logs, their order and turn are drawn at random: the same draws on each run.
			UnityEngine.Random.InitState(1);
			Variation = HeadrigVariation(pExerciseTag, pVariables);
			Exercise = Build(Variation, Simu);
			Quarevo.Application.MbApplication<WFSimulatorContext, Factory.StateMachine.WFSimulatorStatesList>.IsRunning = true;
			Exercise.launchResultsStreaming();
		}

		/// <summary>An exercise of the offline cursus's HEADRIG_G4 domain as one variation, some simulation variables set ("NAME=value").</summary>
		public static MbExerciseVariation HeadrigVariation(string pExerciseTag, params string[] pVariables)
		{
			JSONNode lCursus = JSON.Parse(File.ReadAllText(MbUtilities.GetAssetsDirectory() + "Config/Offline/cursus.json"));
			foreach (JSONNode lExercise in lCursus["exercises"].AsArray)
				if (lExercise["tag"].Value.EndsWith("." + pExerciseTag) && lExercise["domain"]["tag"].Value == "WOOD_ED_FACTORY.HEADRIG_G4")
				{
					foreach (string lVariable in pVariables)
						foreach (JSONNode lVar in lExercise["variables"].AsArray)
							if (lVar["tag"].Value.EndsWith("." + lVariable.Split('=')[0])) lVar["value"] = lVariable.Split('=')[1];
					return MbExerciseVariation.CreateAll(MbJsonable.ParseString<MbExercise>(lExercise.ToString())).Values[0];
				}
			throw new ArgumentException(pExerciseTag);
		}

		/// <summary>WFExerciseFactory.BuildExerciseFromDatas for the HEADRIG_G4 domain, after hasRight.</summary>
		public static WFHeadrigG4Exercise Build(MbExerciseVariation pExercise, WFSimulatorContext pContext)
		{
			WFSimulatorStationHeadrigG4 lStation = Factory.StationConfig.WFHeadrigG4StationConfig.Load(pContext.getConfFileNameHeadrigG4()).Station;
			WFCutterType lCutMode = WFComConstants.HeadrigG4.GetCutMode(pExercise.SimulationVars);
			bool lOrderManagement = pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_BC_ORDER_MANAGEMENT || pExercise.UId == WFComConstants.C_EXERCISE_HEADRIG_G4_MC_ORDER_MANAGEMENT;
			pContext.getSoundManager().loadSoundsFromConfigurationKeys(pContext.getConfManager().getSectionValues(WFHeadrigG4Tool.C_EXO_TOOL_NAME + "_Sound"));
			WFExerciseContext lContext = new WFExerciseContext(pExercise, new WFHeadrigG4Tool(pContext.getSoundManager(), lCutMode, lStation, pContext.getConfManager(), lOrderManagement, pExercise.Level),
				pContext.getConfManager(), pContext.getNetworkLink(), pContext.getSoundManager());
			return new WFHeadrigG4Exercise(lContext);
		}

		/// <summary>Frames of the exercise as WFSimulatorStateSim runs them; the messages the GUI got are kept.</summary>
		public MbExerciseUpdateResult Run(int pFrames = 1)
		{
			MbExerciseUpdateResult lResult = MbExerciseUpdateResult.EXERCISE_RUNNING;
			for (int i = 0; i < pFrames && lResult == MbExerciseUpdateResult.EXERCISE_RUNNING; i++)
			{
				Engine.Step();
				lResult = Exercise.update();
				Collect();
			}
			return lResult;
		}

		/// <summary>An input cache of the GUI for the next frame (HeadrigRun.Joy, HeadrigRun.Key).</summary>
		public void Input(string pCacheJson)
		{
			Exercise.receiveMessage(EX_MSG_INPUT_CACHE.ID, EX_MSG_INPUT_CACHE.BuildData(new Queue<string>(new[] { pCacheJson })));
		}

		public void Collect()
		{
			MbNetworkMessage lMessage;
			while ((lMessage = Gui.popMessage(NET_MSG_SIMULATION_MESSAGE.ID)) != null)
			{
				int lId = 0; JSONNode lData = null;
				NET_MSG_SIMULATION_MESSAGE.ExtractData(lMessage, ref lId, ref lData);
				Received.Add(new KeyValuePair<int, JSONNode>(lId, lData));
			}
			while ((lMessage = Gui.popMessage(NET_MSG_LEAVE_SIMULATION.ID)) != null) NET_MSG_LEAVE_SIMULATION.ExtractData(lMessage, ref Final);
		}

		/// <summary>The log laid on the cart: the provision conveyor's push is a contact that the physics stand-in does not make.</summary>
		public WFHeadrigG4Billon OnCart()
		{
			WFHeadrigG4Billon lBillon = Tool.getProcessedBillon();
			lBillon.getGameObject().transform.position = Tool.getCart3dPosition() + new Vector3(0f, 0.2f, -0.2f);
			Run(2);
			return lBillon;
		}

		/// <summary>The bornes that the log's length asks for (1 and 2, 3 past 2.5 m, 4 past 3.5 m), set on the keypad's fourth layer.</summary>
		public void SetBornes(WFHeadrigG4Billon pBillon)
		{
			WFBorneElementSet lSet = Tool.CartElement.BorneElementSet;
			WFBorneElement[] lBornes = { lSet.BorneElement1, lSet.BorneElement2, lSet.BorneElement3, lSet.BorneElement4 };
			bool[] lWanted = { true, true, pBillon.getLengthMM() > 2500f, pBillon.getLengthMM() > 3500f };
			for (int i = 0; i < 4; i++)
				if (lBornes[i].isEnabled() != lWanted[i]) { Input(HeadrigRun.Key("DIV_UI_L4_C" + (i + 1), 3)); Run(); }
			for (int i = 0; i < 4; i++) Assert.Equal(lWanted[i], lBornes[i].isEnabled());
		}

		/// <summary>Frames until the condition holds (at most pFrames); whether it holds.</summary>
		public bool Until(Func<bool> pCondition, int pFrames)
		{
			for (int i = 0; i < pFrames && !pCondition(); i++) Run();
			return pCondition();
		}

		/// <summary>A log on the cart held by the claws, with the bornes that its length asks for.</summary>
		public WFHeadrigG4Billon Held()
		{
			WFHeadrigG4Billon lBillon = OnCart();
			SetBornes(lBillon);
			Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, 1));
			Run(60);
			Assert.True(lBillon.isLocked(), "claws");
			return lBillon;
		}

		/// <summary>One pass of the held log: the caissons forward until the blade is pRefMM from the bornes, the cart through the blade, shifted, and back.</summary>
		public void Pass(float pRefMM)
		{
			for (int i = 0; i < 300 && Tool.getRefDistanceMM() > pRefMM; i++) { Input(HeadrigRun.Joy("RIGHT_JOY", 0.2f, 0f)); Run(); }
			Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
			Run();
			for (int i = 0; i < 900 && !Tool.CartElement.isAtEndPosition(); i++) { Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 1f)); Run(); }
			// The caissons shifted back off the blade for the way back (keypad, fourth layer).
			Input(HeadrigRun.Key("DIV_UI_L4_C9", 3));
			Run(20);
			for (int i = 0; i < 900 && !Tool.CartElement.isAtStartPosition(); i++) { Input(HeadrigRun.Joy("RIGHT_JOY", 0f, -1f)); Run(); }
			Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
			Run();
		}

		public JSONNode Got(int pId) { return Received.FindLast(m => m.Key == pId).Value; }

		public void Dispose()
		{
			Quarevo.Application.MbApplication<WFSimulatorContext, Factory.StateMachine.WFSimulatorStatesList>.IsRunning = false;
			Gui.stopConnection();
			Simu.getNetworkLink().stopConnection();
			mHost.Dispose();
		}
	}
}
