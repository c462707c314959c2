using System;
using System.IO;
using FactoryPlayer;
using Quarevo.Localization;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// The sawmill game from its start, with its scenes as the Player builds them and its own data
	/// (003_Factory/Assets), driven by typed lines as a person would.
	/// </summary>
	public sealed class SawmillGame : IDisposable
	{
		public static readonly string[] Forward = { "axis Joystick/z 1", "axis Joystick/rz -1" }, Back = { "axis Joystick/z -1", "axis Joystick/rz 1" };
		private readonly TestHost mHost = new TestHost();

		public SawmillGame() { Launch(); }

		/// <summary>Starts the game as a new process would, with the PlayerPrefs of the last run.</summary>
		public void Launch()
		{
			Engine.Reset();
			foreach (var lType in new[] { typeof(GameManager), typeof(InputsManager), typeof(Localization), typeof(LanguageDatabase) }) TestHost.ClearStatics(lType);
			Application.SetPaths(Program.FindAssets(), Path.Combine(mHost.Root, "Persistent"));
			Engine.LoadFirstScene(Scenes.RegisterSawmill());
			Do(() => Shown("SelectionScreen"));
		}

		public static bool Shown(string pName) { return GameObject.Find(pName) != null; }
		public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(true); }
		public static T Field<T>(object pTarget, string pName) { return (T)Engine.Get(pTarget, pName); }
		public static string Text(string pName) { return GameObject.Find(pName).GetComponent<TMPro.TMP_Text>().text; }
		public static string Sprite(string pName) { return GameObject.Find(pName).GetComponent<UnityEngine.UI.Image>().sprite.name; }
		public static float Cart { get { return Field<float>(Find<SawmillController>(), "_cartPosition"); } }

		/// <summary>Typed lines, then frames until the condition holds.</summary>
		public static void Do(Func<bool> pUntil, params string[] pLines)
		{
			foreach (var lLine in pLines) Engine.TypeLine(lLine);
			Assert.True(Engine.RunUntil(pUntil, 3000), "waited in vain after: " + string.Join(", ", pLines));
		}

		/// <summary>Starts a scenario and waits until the claws hold the first log.</summary>
		public static void StartScenario()
		{
			Do(() => Shown("ScenarioScreen"), "click StartButton");
			Do(() => Find<SawmillController>().clawsHitLog);
		}

		/// <summary>Engages the slabber and waits until the head stands at its cut.</summary>
		public static void EngageSlabber()
		{
			var lSawmill = Find<SawmillController>();
			Do(() => lSawmill.slabberEngaged && !Field<bool>(lSawmill, "_waitTransition"), "click SlabberButton");
		}

		/// <summary>Once the log is held and the head still: the slabber if asked, the cart through the saw to the end and back.</summary>
		public static void Pass(bool pSlabber)
		{
			var lSawmill = Find<SawmillController>();
			Do(() => lSawmill.clawsHitLog && !Field<bool>(lSawmill, "_waitTransition"));
			if (pSlabber) EngageSlabber();
			Do(() => Cart == 1f, Forward);
			Do(() => Cart == 0f, Back);
			Engine.TypeLine("axis Joystick/z 0");
			Engine.TypeLine("axis Joystick/rz 0");
		}

		public void Dispose() { mHost.Dispose(); }
	}
}
