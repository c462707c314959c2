// The start: does the host's part of a Unity player and no more. It registers the scenes that the
// code loads (each builder makes the GameObjects that the scene file would hold, with their
// serialized fields), reads what a person types on standard input, and runs the frame loop of the
// engine stand-in until Application.Quit, or until standard input closes and a second has passed.
using System;
using System.IO;
using System.Threading;
using UnityEngine;

namespace FactoryPlayer
{
    public static class Program
    {
        public static int Main(string[] pArgs)
        {
            string lProgram = pArgs.Length > 0 ? pArgs[0] : "";
            if (lProgram != "factory" && lProgram != "sawmill")
            {
                Console.WriteLine("usage: Player factory|sawmill");
                return 2;
            }
            Application.SetPaths(FindAssets(), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Factory", lProgram));
            string lFirstScene = lProgram == "factory" ? Scenes.RegisterTrainer() : Scenes.RegisterSawmill();

            bool lInputClosed = false;
            int lLastInputFrame = 0;
            var lReader = new Thread(() =>
            {
                string lLine;
                while ((lLine = Console.ReadLine()) != null)
                {
                    // "wait N" lets a typed script wait N seconds before its next line.
                    if (lLine.StartsWith("wait ") && float.TryParse(lLine.Substring(5), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float lSeconds))
                        Thread.Sleep((int)(lSeconds * 1000f));
                    else if (lLine.Trim().Length > 0)
                        Engine.TypeLine(lLine);
                    lLastInputFrame = Time.frameCount;
                }
                lInputClosed = true;
            }) { IsBackground = true };
            lReader.Start();

            Engine.LoadFirstScene(lFirstScene);
            var lWatch = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 1; !Engine.QuitRequested; i++)
            {
                Engine.Step();
                if (lInputClosed && Time.frameCount - lLastInputFrame > 60) Application.Quit();
                int lWait = (int)(Engine.FrameTime * 1000f * i - lWatch.ElapsedMilliseconds);
                if (lWait > 0) Thread.Sleep(lWait);
            }
            Engine.Shutdown();
            Console.WriteLine("Player: quit after " + Time.frameCount + " frames");
            return 0;
        }

        /// <summary>The player's data folder (Application.dataPath): 003_Factory/Assets, found above the binary.</summary>
        public static string FindAssets()
        {
            for (var lDirectory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); lDirectory != null; lDirectory = lDirectory.Parent)
            {
                var lAssets = Path.Combine(lDirectory.FullName, "003_Factory", "Assets");
                if (Directory.Exists(lAssets)) return lAssets;
                if (lDirectory.Name == "003_Factory" && Directory.Exists(Path.Combine(lDirectory.FullName, "Assets"))) return Path.Combine(lDirectory.FullName, "Assets");
            }
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets");
        }
    }
}
