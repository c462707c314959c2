// The sawmill game's scenes, as the editor would have saved them.
using UnityEngine;

namespace FactoryPlayer
{
    public static partial class Scenes
    {
        /// <summary>The sawmill game: scene 0 holds the GameLauncher, which loads scene 1.</summary>
        public static string RegisterSawmill()
        {
            Engine.RegisterScene(0, "Launcher", () => new GameObject("GameLauncher").AddComponent<GameLauncher>());
            Engine.RegisterScene(1, "Sawmill", () =>
            {
                new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
                Add(new GameObject("GameManager"), "GameManager");
            });
            return "Launcher";
        }

    }
}
