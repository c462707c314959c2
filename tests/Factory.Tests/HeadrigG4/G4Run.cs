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

		public G4Run(string pExerciseTag, params string[] pVariables)
		{
			// The logs, their order and turn are drawn at random: the same draws on each run.
			UnityEngine.Random.InitState(1);
			Variation = HeadrigVariation(pExerciseTag, pVariables);
			Enter(Variation);
		}

		/// <summary>An exercise of the offline cursus's HEADRIG_G4 domain as one variation (StationRun.CursusVariation).</summary>
		public static MbExerciseVariation HeadrigVariation(string pExerciseTag, params string[] pVariables)
		{
			return CursusVariation("WOOD_ED_FACTORY.HEADRIG_G4", pExerciseTag, pVariables);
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
	}
}
