using System;
using Factory.Exercise.Headrig;
using Quarevo.Exercise;
using Quarevo.Vulcan.Object;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// A Headrig run begun behind the licence gate (StationRun).
	/// </summary>
	public sealed class HeadrigRun : StationRun<WFHeadrigExercise>
	{
		public WFHeadrigTool Tool { get { return (WFHeadrigTool)Exercise.getContext().getTool(); } }

		public HeadrigRun(string pExerciseTag, params string[] pVariables)
		{
			// The log, its deformation and turn and the consign are drawn at random: the same draws on each run.
			UnityEngine.Random.InitState(1);
			Enter(Variation(pExerciseTag, pVariables));
		}

		/// <summary>An exercise of the offline cursus's HEADRIG domain as one variation (StationRun.CursusVariation).</summary>
		public static MbExerciseVariation Variation(string pExerciseTag, params string[] pVariables)
		{
			return CursusVariation("WOOD_ED_FACTORY.HEADRIG", pExerciseTag, pVariables);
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

		public bool Got(int pId) { return Received.Exists(m => m.Key == pId); }
	}
}
