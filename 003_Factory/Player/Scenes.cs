// The scenes of the two programs, as the editor would have saved them: the GameObjects, the
// components that the project's code carries, and the fields set in the inspector. A component
// whose class is not in the build yet is named in the log instead.
using System;
using UnityEngine;

namespace FactoryPlayer
{
    public static partial class Scenes
    {
        /// <summary>The trainer: a boot scene whose AutoLoadScene loads "Simu" and "GUI" additively.</summary>
        public static string RegisterTrainer()
        {
            Engine.RegisterScene(0, "Boot", () =>
            {
                var lLoader = new GameObject("AutoLoadScene").AddComponent<AutoLoadScene>();
                Engine.Set(lLoader, "m_Simu", "Simu");
                Engine.Set(lLoader, "m_LoadSimu", true);
                Engine.Set(lLoader, "m_GUI", "GUI");
                Engine.Set(lLoader, "m_LoadGUI", true);
                Engine.Set(lLoader, "m_SetUIActive", true);
            });
            Engine.RegisterScene(1, "Simu", () =>
            {
                new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
                new GameObject("wallpaper");
                foreach (var lRoot in new[] { "RootHUD", "RootHUDGuide", "RootHUDGuideFree" }) new GameObject(lRoot);
                // The failed overlay and the manipulation error blink: hidden until an exercise shows them.
                new GameObject("exerciseFailed", typeof(GUITexture)).GetComponent<GUITexture>().enabled = false;
                new GameObject("guideWarnManipulationError", typeof(GUITexture)).GetComponent<GUITexture>().enabled = false;
                new GameObject("WF_SIMU", typeof(Factory.Application.WF_SIMU));
            });
            Engine.RegisterScene(2, "GUI", () =>
            {
                new GameObject("WF_GUI", typeof(Factory.Application.WF_GUI));
                new GameObject("LocaleManager", typeof(WFLocaleManager));
            });
            return "Boot";
        }

        /// <summary>Adds the project's component of that class name, or says that it is not in the build yet.</summary>
        public static Component Add(GameObject pObject, string pType)
        {
            var lType = typeof(AutoLoadScene).Assembly.GetType(pType);
            if (lType == null)
            {
                Debug.LogWarning($"Scene {pObject.scene.name}: {pType} on '{pObject.name}' is not in the build yet");
                return null;
            }
            return pObject.AddComponent(lType);
        }
    }
}
