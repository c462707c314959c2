// A short example of the 004 library on the engine stand-in: a scene with the DebugConsole and its
// three filter buttons gathers the log, and CommandLineArgument runs the Command named on the
// command line. Run: dotnet run --project 004_Quarevo/Example -- -hello
using System;
using System.Collections.Generic;
using Quarevo.SDK.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuarevoExample
{
    public static class Program
    {
        public static void Main(string[] pArgs)
        {
            // Stays null until the Example scene's builder runs and assigns it; everything below
            // reads it.
            DebugConsole lConsole = null;
            Engine.RegisterScene(0, "Example", () => lConsole = BuildConsole());
            Engine.LoadFirstScene("Example");
            // The first Step runs before anything is logged; a second Step follows the four log
            // calls and comes before the counts are read.
            Engine.Step();

            // Two infos, one warning and one error, logged in that order.
            Debug.Log("first information");
            Debug.LogWarning("a warning");
            Debug.LogError("an error");
            Debug.Log("second information");
            Engine.Step();
            // Each count comes from that filter button's Count, not from the lines.
            Console.WriteLine($"console: {Count(lConsole, "_infoButton")} logs, {Count(lConsole, "_warningButton")} warnings, {Count(lConsole, "_errorButton")} errors");

            var lInfo = (LogFilterButton)Engine.Get(lConsole, "_infoButton");
            // The info button is toggled once and then again; each time, Shown is printed against
            // the total in _lines.
            lInfo.Toggle();
            Console.WriteLine($"info filter off: {Shown(lConsole)} of {Lines(lConsole).Count} lines shown");
            lInfo.Toggle();
            Console.WriteLine($"info filter on: {Shown(lConsole)} of {Lines(lConsole).Count} lines shown");

            var lArguments = new GameObject("CommandLineArgument").AddComponent<CommandLineArgument>();
            lArguments.CheckArguments(new List<Command>
            {
                new Command("-hello", a => Console.WriteLine("command " + a + ": hello")),
                new Command("-clear", a => { lConsole.Clear(); Console.WriteLine("command " + a + ": console cleared"); }),
            });
            Engine.Step();
            Engine.Shutdown();
        }

        private static int Count(DebugConsole pConsole, string pButton) { return ((LogFilterButton)Engine.Get(pConsole, pButton)).Count; }
        private static List<DebugLine> Lines(DebugConsole pConsole) { return (List<DebugLine>)Engine.Get(pConsole, "_lines"); }
        /// <summary>
        /// Counts only the lines whose own object is active (activeSelf), whatever their parents'
        /// state.
        /// </summary>
        private static int Shown(DebugConsole pConsole) { return Lines(pConsole).FindAll(l => l.gameObject.activeSelf).Count; }

        /// <summary>The console as its prefab holds it: lines root, detail text, scroll views, a line prefab and the three filter buttons.</summary>
        public static DebugConsole BuildConsole()
        {
            new GameObject("EventSystem", typeof(EventSystem));
            var lRoot = new GameObject("DebugConsole", typeof(RectTransform));
            // The root stays inactive while every reference is set and is activated at the end, so
            // in Unity the console's Awake and OnEnable find them all.
            lRoot.SetActive(false);
            var lConsole = lRoot.AddComponent<DebugConsole>();
            var lLinePrefab = Engine.MakePrefab(() =>
            {
                var lLine = new GameObject("DebugLine", typeof(RectTransform));
                var lDebugLine = lLine.AddComponent<DebugLine>();
                // The text and icon are made as separate objects and then parented to the line.
                Engine.Set(lDebugLine, "_text", new GameObject("Text").AddComponent<TextMeshProUGUI>());
                Engine.Set(lDebugLine, "_icon", new GameObject("Icon").AddComponent<Image>());
                ((Component)Engine.Get(lDebugLine, "_text")).transform.SetParent(lLine.transform);
                ((Component)Engine.Get(lDebugLine, "_icon")).transform.SetParent(lLine.transform);
                return lLine;
            });
            // Config is a non-public nested type, so Activator is told to allow a non-public
            // constructor.
            Engine.Set(lConsole, "_consoleConfig", Activator.CreateInstance(typeof(DebugConsole).GetNestedType("Config", System.Reflection.BindingFlags.NonPublic), true));
            Engine.Set(lConsole, "_consoleLinePrefab", lLinePrefab.GetComponent<DebugLine>());
            Engine.Set(lConsole, "_consoleLinesRoot", Child(lRoot, "Lines").transform);
            Engine.Set(lConsole, "_detailedText", Child(lRoot, "Detail").AddComponent<TextMeshProUGUI>());
            Engine.Set(lConsole, "_scrollView", Child(lRoot, "Scroll").AddComponent<ScrollRect>());
            Engine.Set(lConsole, "_detailedScrollView", Child(lRoot, "DetailScroll").AddComponent<ScrollRect>());
            foreach (var lFilter in new[] { "Log", "Warning", "Error" })
            {
                var lObject = Child(lRoot, lFilter + "Filter");
                var lButton = lObject.AddComponent<LogFilterButton>();
                Engine.Set(lButton, "_button", lObject.AddComponent<Button>());
                Engine.Set(lButton, "_text", Child(lObject, "Count").AddComponent<TextMeshProUGUI>());
                Engine.Set(lButton, "_image", Child(lObject, "Icon").AddComponent<Image>());
                // The enum type comes from the runtime type of the field's current value, and the
                // filter name is parsed into it. The enum must have members Log, Warning and
                // Error, or Enum.Parse throws.
                Engine.Set(lButton, "_type", Enum.Parse(Engine.Get(lButton, "_type").GetType(), lFilter));
                Engine.Set(lButton, "_console", lConsole);
                // Log maps to _infoButton; Warning and Error give _warningButton and _errorButton.
                Engine.Set(lConsole, lFilter == "Log" ? "_infoButton" : "_" + lFilter.ToLowerInvariant() + "Button", lButton);
            }
            lRoot.SetActive(true);
            return lConsole;
        }

        private static GameObject Child(GameObject pParent, string pName)
        {
            var lChild = new GameObject(pName, typeof(RectTransform));
            lChild.transform.SetParent(pParent.transform, false);
            return lChild;
        }
    }
}
