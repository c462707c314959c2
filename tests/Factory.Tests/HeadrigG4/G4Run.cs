using System;
using Factory.Exercise.HeadrigG4;
using Quarevo.Exercise;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// A HeadrigG4 run begun behind the licence gate (StationRun), in the Player's Simu scene (with the
	/// retake circuit and the camera screen).
	/// </summary>
	public sealed class G4Run : StationRun<WFHeadrigG4Exercise>
	{
		public readonly MbExerciseVariation Variation;

		public WFHeadrigG4Tool Tool { get { return (WFHeadrigG4Tool)Exercise.getContext().getTool(); } }

		public G4Run(string pExerciseTag, params string[] pVariables) : this(1, pExerciseTag, pVariables) { }

		/// <summary>Bit of a button's "down" state in an input cache (3 bits a button: down, hold, up).</summary>
		public static int Down(int pButton) { return 1 << (3 * pButton); }

		/// <summary>The logs, their order and turn are drawn at random: the same draws for the same seed.</summary>
		public G4Run(int pSeed, string pExerciseTag, params string[] pVariables)
		{
			UnityEngine.Random.InitState(pSeed);
			Variation = HeadrigVariation(pExerciseTag, pVariables);
			Enter(Variation);
		}

		/// <summary>An exercise of the offline cursus's HEADRIG_G4 domain as one variation (StationRun.CursusVariation).</summary>
		public static MbExerciseVariation HeadrigVariation(string pExerciseTag, params string[] pVariables)
		{
			return CursusVariation("WOOD_ED_FACTORY.HEADRIG_G4", pExerciseTag, pVariables);
		}

		/// <summary>
		/// The log brought onto the cart by the operator: the pedal runs the provision conveyor until the log lies at the
		/// butee, the cart goes in front of it (right joystick) and the butee opens (left joystick, fourth button); the log
		/// falls onto the cart, and the caissons of the bornes that its length asks for come forward to it.
		/// </summary>
		public WFHeadrigG4Billon OnCart()
		{
			WFHeadrigG4Billon lBillon = Tool.getProcessedBillon();
			// Each press replays the conveyor from its start: pressed once and held.
			Input(HeadrigRun.Joy("PEDAL_JOY", 0f, 0f, 1));
			Assert.True(Until(() => lBillon.isOnProvisionConveyorButee(), 900), "butee");
			Input(HeadrigRun.Joy("PEDAL_JOY", 0f, 0f));
			Assert.True(Until(() => Tool.isCartProvisioningAllowed(), HeadrigRun.Joy("RIGHT_JOY", 0f, 0.2f), 900), "cart in front");
			Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
			Run();
			Butee();
			Assert.True(Until(() => lBillon.isOnCart(), 600), "on the cart");
			// The butee closed again: the cart does not move while it is open.
			Butee();
			Assert.True(Until(() => Tool.Butee.Animation.getRatioPosition() <= 0f, 300), "butee closed");
			return AgainstCaissons(lBillon);
		}

		/// <summary>The caissons of the bornes that the log's length asks for brought forward to the log on the cart.</summary>
		public WFHeadrigG4Billon AgainstCaissons(WFHeadrigG4Billon pBillon)
		{
			SetBornes(pBillon);
			Assert.True(Until(() => pBillon.getState().CollideCartCaissons, HeadrigRun.Joy("RIGHT_JOY", 0.2f, 0f), 300), "caissons");
			Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
			Run();
			return pBillon;
		}

		/// <summary>The butee opened or closed: the left joystick's fourth button, pressed and let go.</summary>
		void Butee()
		{
			Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f, Down(3)));
			Run();
			Input(HeadrigRun.Joy("LEFT_JOY", 0f, 0f));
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

		/// <summary>A log on the cart held by the claws, with the bornes that its length asks for.</summary>
		public WFHeadrigG4Billon Held()
		{
			WFHeadrigG4Billon lBillon = Tool.getProcessedBillon().isOnCart() ? AgainstCaissons(Tool.getProcessedBillon()) : OnCart();
			Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f, Down(0)));
			Run(60);
			Assert.True(lBillon.isLocked(), "claws");
			return lBillon;
		}

		/// <summary>One pass of the held log: the caissons forward until the blade is pRefMM from the bornes, the cart through the blade (pOnTheWay after each frame), shifted, and back.</summary>
		public void Pass(float pRefMM, Action pOnTheWay = null)
		{
			for (int i = 0; i < 300 && Tool.getRefDistanceMM() > pRefMM; i++) { Input(HeadrigRun.Joy("RIGHT_JOY", 0.2f, 0f)); Run(); }
			Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
			Run();
			for (int i = 0; i < 900 && !Tool.CartElement.isAtEndPosition(); i++) { Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 1f)); Run(); pOnTheWay?.Invoke(); }
			// The caissons shifted back off the blade for the way back (keypad, fourth layer).
			Input(HeadrigRun.Key("DIV_UI_L4_C9", 3));
			Run(20);
			for (int i = 0; i < 900 && !Tool.CartElement.isAtStartPosition(); i++) { Input(HeadrigRun.Joy("RIGHT_JOY", 0f, -1f)); Run(); }
			Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
			Run();
		}

		/// <summary>The log on the cart pushed off by the caissons onto the evacuation conveyor, which carries it out; the caissons back.</summary>
		public void Discharge(WFHeadrigG4Billon pBillon)
		{
			Assert.True(Until(() => !pBillon.isOnCart(), HeadrigRun.Joy("RIGHT_JOY", 1f, 0f), 600), "pushed off");
			Assert.True(Until(() => Tool.CartElement.BorneElementSet.BorneElement1.Caisson.Animation.isAtStartPosition(), HeadrigRun.Joy("RIGHT_JOY", -1f, 0f), 600), "caissons back");
			Input(HeadrigRun.Joy("RIGHT_JOY", 0f, 0f));
			Run();
		}

		public JSONNode Got(int pId) { return Received.FindLast(m => m.Key == pId).Value; }
	}
}
