// The scenes of the two programs, as the editor would have saved them: the GameObjects, the
// components that the project's code carries, and the fields set in the inspector.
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
                SimuObjects();
                new GameObject("WF_SIMU", typeof(Factory.Application.WF_SIMU));
            });
            Engine.RegisterScene(2, "GUI", () =>
            {
                new GameObject("WF_GUI", typeof(Factory.Application.WF_GUI));
                new GameObject("LocaleManager", typeof(WFLocaleManager));
            });
            return "Boot";
        }

        /// <summary>What the Simu scene holds beside WF_SIMU: the objects that its code looks up by name.</summary>
        public static void SimuObjects()
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            new GameObject("wallpaper");
            foreach (var lRoot in new[] { "RootHUD", "RootHUDGuide", "RootHUDGuideFree" }) new GameObject(lRoot);
            // The failed overlay and the manipulation error blink: hidden until an exercise shows them.
            new GameObject("exerciseFailed", typeof(GUITexture)).GetComponent<GUITexture>().enabled = false;
            new GameObject("guideWarnManipulationError", typeof(GUITexture)).GetComponent<GUITexture>().enabled = false;
            // The in-cabin camera screen with its programming-order panel (a prefab instance in the scene).
            // Its order rows are prefab references set in the scene.
            var lCameraScreen = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Simu/cameraScreen"));
            lCameraScreen.name = "cameraScreen";
            var lOrder = lCameraScreen.GetComponent<WFUICameraScreen>().m_HeadrigG4ProgrammingOrder;
            lOrder.m_OrderDetailPrefab = Resources.Load<GameObject>("Simu/orderDetail");
            lOrder.m_OrderDetailMT4Prefab = Resources.Load<GameObject>("Simu/orderDetailMT4");
            // The HeadrigG4's retake circuit (a prefab instance in the scene), saved inactive: the G4 tool turns it on
            // for the exercises that use it.
            var lRetakeCircuit = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Simu/retakeCircuit"));
            lRetakeCircuit.name = "retakeCircuit";
            lRetakeCircuit.SetActive(false);
        }
    }
}
