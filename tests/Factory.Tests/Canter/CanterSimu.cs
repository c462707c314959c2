using System.Collections.Generic;
using Factory;
using Factory.Application;
using Factory.Exercise;
using Factory.Exercise.Canter;
using Factory.Exercise.Canter.Element;
using Quarevo.Device;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using UnityEngine;

namespace FactoryTests
{
	/// <summary>
	/// A Canter run (StationRun): the test enters a Canter variation of the offline cursus; frames of
	/// 50 ms of game time, the draws seeded.
	/// </summary>
	public sealed class CanterSimu : StationRun<WFCanterExercise>
	{
		public WFCanterTool Tool { get { return (WFCanterTool)Exercise.getContext().getTool(); } }
		/// <summary>The score that left the simulation (StationRun.Final).</summary>
		public MbScore Score { get { return Final; } }

		public CanterSimu()
		{
			UnityEngine.Random.InitState(7);
			// Frames of 50 ms of game time: the conveyors move as they would, in fewer frames.
			Engine.FrameTime = 0.05f;
		}

		/// <summary>A Canter exercise of the offline cursus by its last tag part, some simulation variables set (Var).</summary>
		public static MbExerciseVariation Variation(string pExercise, params string[] pVariables)
		{
			return CursusVariation(WFComConstants.C_DOMAIN_CANTER, pExercise, pVariables);
		}

		public static string Var(string pName, float pValue) { return pName + "=" + pValue.ToString(System.Globalization.CultureInfo.InvariantCulture); }

		/// <summary>Frames until the condition holds, for at most pSeconds: the eaters, the incidents and the page's updates go by the clock.</summary>
		public new bool Until(System.Func<bool> pCondition, int pSeconds = 20)
		{
			var lWatch = System.Diagnostics.Stopwatch.StartNew();
			while (!pCondition() && lWatch.ElapsedMilliseconds < pSeconds * 1000) Run();
			return pCondition();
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
			Input(lCache.toJsonString());
			Run();
		}

		/// <summary>The trainee holds the right joystick at these axis values.</summary>
		public void Joystick(float pAxisH, float pAxisV)
		{
			var lCache = new MbInputCache();
			var lJoystick = lCache.getJoystick(WFDeviceId.RIGHT_JOY.ToString());
			lJoystick.AxisH = pAxisH;
			lJoystick.AxisV = pAxisV;
			Input(lCache.toJsonString());
			Run();
		}

		public WFICanterChainElement Element(WFAction pSelectAction) { return Tool.getElement(pSelectAction); }

		/// <summary>Whether the HUD indicator of that name is on (green).</summary>
		public static bool IsOn(string pIndicator)
		{
			return GameObject.Find(pIndicator).transform.Find("ico_autopilotAppro").GetComponent<Renderer>().material.color == WFConstants.C_DEFAULT_GREEN;
		}
	}
}
