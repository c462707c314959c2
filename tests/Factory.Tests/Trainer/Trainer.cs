using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Factory.Application;
using Factory.StateMachine;
using FactoryPlayer;
using Quarevo.Logger;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The trainer's two halves in one process, as the factory start joins them, behind their licence
	/// gates: the scene's WF_SIMU and WF_GUI build and initialize the applications and the frame loop
	/// updates them; the harness does what their INIT states do before the gate (the link, the Vulcan session, the preloading page), and
	/// both state machines left in INIT, which goes on once the page is loaded and the link is up.
	/// The data are a copy of 003_Factory/Assets with the link on a free port; the page's script is
	/// played through the Coherent UI stand-in.
	/// </summary>
	public sealed class Trainer : IDisposable
	{
		private readonly TestHost mHost = new TestHost(typeof(MbLogger), typeof(Factory.WFSimulator));
		public readonly WFInterfaceApplication Gui;
		public readonly WFSimulatorApplication Simu;
		private CoherentUIView mView;
		private readonly string mConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

		/// <param name="pFile">A file of the data (under Assets) changed in the copy by pChange before the start.</param>
		public Trainer(string pFile = null, Func<string, string> pChange = null)
		{
			string lAssets = mHost.UseGameAssets();
			if (pFile != null) File.WriteAllText(Path.Combine(lAssets, pFile), pChange(File.ReadAllText(Path.Combine(lAssets, pFile))));
			// The user's application data (the usage statistics) in the test's folder.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(mHost.Root, "AppData"));
			// The Simu and GUI scenes in one, as the Player builds them: WF_SIMU and WF_GUI build and initialize the applications.
			Engine.RegisterScene(0, "Trainer", () =>
			{
				Scenes.SimuObjects();
				new GameObject("WF_SIMU", typeof(WF_SIMU));
				new GameObject("WF_GUI", typeof(WF_GUI));
				new GameObject("LocaleManager", typeof(WFLocaleManager));
			});
			Engine.LoadFirstScene("Trainer");
			Simu = (WFSimulatorApplication)Engine.Get(GameObject.Find("WF_SIMU").GetComponent<WF_SIMU>(), "mApplication");
			Gui = (WFInterfaceApplication)Engine.Get(GameObject.Find("WF_GUI").GetComponent<WF_GUI>(), "mApplication");
			mView = GameObject.Find("WF_GUI").GetComponent<CoherentUIView>();

			Passed(Simu.getContext().getLicenseManager());
			Passed(Gui.getContext().getLicenseManager());
			// INIT of both sides up to their licence gates.
			Simu.getContext().getNetworkLink().startConnection();
			Simu.getContext().getStandbyManager().setStatus(true);
			Gui.getContext().getJoystickManager().initialize();
			Gui.getContext().getNetworkLink().startConnection();
			Gui.getContext().getDBManager().startConnection();
			Gui.getContext().loadNavigationResource("preloadingPage");
			StartIn(Simu, WFSimulatorStatesList.SL_INIT);
			StartIn(Gui, WFInterfaceStatesList.SL_INIT);
		}

		/// <summary>
		/// What a passed licence check leaves in the licence manager: decoded, valid for a year, with the
		/// rights on the three stations' domains and exercises. No licence file, key or signature is made.
		/// </summary>
		internal static void Passed(Quarevo.License.MbLicenseManager pManager, bool pExercises = true)
		{
			var lImpl = Engine.Get(pManager, "mImpl");
			TestHost.SetField(pManager, "mDecodeResult", Quarevo.License.MbDecodeResult.DR_OK);
			TestHost.SetField(lImpl, "mDecodeResult", Quarevo.License.MbDecodeResult.DR_OK);
			TestHost.SetField(lImpl, "mExpirationDate", DateTime.Now.AddDays(365));
			TestHost.SetField(lImpl, "mSerial", "SN-TEST");
			TestHost.SetField(lImpl, "mLicenseeName", "Test site");
			TestHost.SetField(lImpl, "mRights", typeof(Factory.WFComConstants).GetFields().Where(f => f.Name.StartsWith("C_DOMAIN_") || pExercises && f.Name.StartsWith("C_EXERCISE_")).Select(f => f.GetValue(null) as string).Where(r => r != null).ToArray());
		}

		/// <summary>The Simu's licence as passed with the rights on the domains only (pExercises false), or on their exercises too.</summary>
		public void SimuRights(bool pExercises) { Passed(Simu.getContext().getLicenseManager(), pExercises); }

		/// <summary>The state machine's active state, set without its onEnter (where the gate is).</summary>
		internal static void StartIn(object pApplication, object pState)
		{
			var lMachine = Engine.Get(pApplication, "mStateMachine");
			TestHost.SetField(lMachine, "mActiveState", ((IDictionary)Engine.Get(lMachine, "mStates"))[pState]);
		}

		/// <summary>The state machine's active state.</summary>
		internal static dynamic ActiveState(object pApplication) { return Engine.Get(Engine.Get(pApplication, "mStateMachine"), "mActiveState"); }

		public object GuiState { get { return ActiveState(Gui).getId(); } }
		public object SimuState { get { return ActiveState(Simu).getId(); } }

		/// <summary>One frame of the player (WF_SIMU and WF_GUI update the applications).</summary>
		public void Step()
		{
			Engine.Step();
			System.Threading.Thread.Sleep(2);
		}

		/// <summary>Runs frames until the condition holds (at most about 20 s).</summary>
		public bool RunUntil(Func<bool> pCondition, int pFrames = 2000)
		{
			for (int i = 0; i < pFrames; i++) { if (pCondition()) return true; Step(); System.Threading.Thread.Sleep(8); }
			return pCondition();
		}

		/// <summary>What the page's script sends: "event ViewReady", "call msgToApp 4 {...}".</summary>
		public void Page(string pLine) { Assert.True(CoherentUIView.PageSends("WF_GUI", pLine), pLine); }
		public void Send(Factory.UI.WFUIMessages pId, string pJson = "{}") { Page("call msgToApp " + (int)pId + " " + pJson); }

		/// <summary>Waits until the screen's page is loaded, then plays its script's start: ViewReady, then PAGE_LOADED.</summary>
		public void OnPage(string pPage)
		{
			Assert.True(RunUntil(() => mView.HasPage && mView.PageFile.EndsWith("/" + pPage)), "page " + pPage + " not shown; it is " + mView.PageFile);
			Page("event ViewReady");
			Send(Factory.UI.WFUIMessages.UI_MSG_PAGE_LOADED);
		}

		/// <summary>Runs frames until the page has received that message; returns its JSON.</summary>
		public string Await(Factory.UI.WFUIMessages pId)
		{
			string lPrefix = "msgFromApp " + (int)pId + " ";
			int lFrom = Triggered.Count;
			Assert.True(RunUntil(() => Triggered.Skip(lFrom).Any(t => t.StartsWith(lPrefix))), pId + " not received");
			return Triggered.Skip(lFrom).First(t => t.StartsWith(lPrefix)).Substring(lPrefix.Length);
		}

		/// <summary>From the first page to a trainee's login: the no-database warning acknowledged, class 1, then the user.</summary>
		public void SignIn(string pUser = "1", string pPin = "1111")
		{
			OnPage("preloading.html");
			OnPage("selectClass.html");
			Await(Factory.UI.WFUIMessages.UI_MSG_LOGIN_NO_DB);
			Send(Factory.UI.WFUIMessages.UI_MSG_LOGIN_NO_DB_ACK);
			Assert.Contains("class-1", Await(Factory.UI.WFUIMessages.UI_MSG_SITE));
			Send(Factory.UI.WFUIMessages.UI_MSG_USERS_CLASS, "{\"CLASS_ID\":\"class-1\"}");
			OnPage("selectUser.html");
			Assert.Contains("Alex Trainee", Await(Factory.UI.WFUIMessages.UI_MSG_USERS));
			Send(Factory.UI.WFUIMessages.UI_MSG_LOGIN, "{\"ID\":\"" + pUser + "\",\"PWD\":\"" + pPin + "\"}");
		}

		/// <summary>From the training path page: its first path validated, then the ENTER_SIMULATION page.</summary>
		public void ValidatePath()
		{
			OnPage("trainingPath.html");
			var lPath = Quarevo.Tools.JSON.Parse(Await(Factory.UI.WFUIMessages.UI_MSG_GET_TRAINING_PATH));
			Send(Factory.UI.WFUIMessages.UI_MSG_TRAINING_PATH_VALIDATE, "{\"UID\":\"" + lPath["STEPS"][0]["UID"].Value + "\"}");
			OnPage("enterSimulation.html");
		}

		/// <summary>The simulation screen shown and the Simu running the exercise.</summary>
		public void InSimulation()
		{
			OnPage("simulation.html");
			Assert.True(RunUntil(() => SimuState.ToString() == "SL_SIM"), "the Simu did not start the exercise");
		}

		/// <summary>Whether the page's busy overlay is up: of APP_BUSY and APP_NOT_BUSY, the last that the page was sent is APP_BUSY.</summary>
		public bool Busy
		{
			get
			{
				string lBusy = ((int)Factory.UI.WFUIMessages.UI_MSG_APP_BUSY).ToString(), lNotBusy = ((int)Factory.UI.WFUIMessages.UI_MSG_APP_NOT_BUSY).ToString();
				lock (Triggered) return Triggered.Select(t => t.Split(' ')).LastOrDefault(w => w[0] == "msgFromApp" && (w[1] == lBusy || w[1] == lNotBusy))?[1] == lBusy;
			}
		}

		/// <summary>The messages sent to the page: "msgFromApp &lt;id&gt; &lt;json&gt;".</summary>
		public System.Collections.Generic.List<string> Triggered { get { return mView.View.Triggered; } }

		public void Dispose()
		{
			Input.JoystickNames = new string[0];
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", mConfigHome);
			mHost.Dispose();
		}
	}

}
