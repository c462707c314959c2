// Stand-in for the Unity engine: scenes and the SceneManager; a scene's content comes from the builder that the host registered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public partial struct Scene
    {
        internal int mHandle;
        internal string mName;
        internal Scene(int pHandle) { mHandle = pHandle; mName = null; }
        internal int handle { get { return mHandle; } }
        private Engine.SceneData Data { get { var h = mHandle; return Engine.sScenes.FirstOrDefault(s => s.handle == h); } }
        public string name { get { return Data?.name ?? mName; } }
        /// <summary>
        /// The path is always built from the name under Assets/Scenes, unlike Unity, which gives
        /// the scene's real asset path wherever the scene lies.
        /// </summary>
        public string path { get { return name == null ? null : "Assets/Scenes/" + name + ".unity"; } }
        public int buildIndex { get { return Data?.buildIndex ?? -1; } }
        public bool isLoaded { get { return Data?.loaded ?? false; } }
        public int rootCount { get { return mHandle == 0 ? 0 : Engine.Roots(mHandle).Count; } }
        public bool IsValid() { return mHandle != 0; }
        public override int GetHashCode() { return mHandle; }
        public override bool Equals(object pOther) { return pOther is Scene s && s.mHandle == mHandle; }
        public static bool operator ==(Scene a, Scene b) { return a.mHandle == b.mHandle; }
        public static bool operator !=(Scene a, Scene b) { return a.mHandle != b.mHandle; }
    }

    public static partial class SceneManager
    {
        private static List<Engine.SceneData> Loaded { get { return Engine.sScenes.Where(s => s.loaded && s != Engine.sDontDestroyScene).ToList(); } }
        public static int sceneCount { get { return Loaded.Count; } }
        public static Scene GetSceneAt(int pIndex) { return new Scene(Loaded[pIndex].handle); }
        public static Scene GetActiveScene() { return Engine.sActiveScene == null ? default(Scene) : new Scene(Engine.sActiveScene.handle); }
        public static bool SetActiveScene(Scene pScene)
        {
            var lData = Engine.sScenes.FirstOrDefault(s => s.handle == pScene.handle && s.loaded);
            if (lData == null) return false;
            Engine.sActiveScene = lData;
            return true;
        }
        public static Scene GetSceneByName(string pName) { var d = Loaded.FirstOrDefault(s => s.name == pName); return d == null ? default(Scene) : new Scene(d.handle); }
        public static Scene GetSceneByBuildIndex(int pIndex) { var d = Loaded.FirstOrDefault(s => s.buildIndex == pIndex); return d == null ? default(Scene) : new Scene(d.handle); }

        public static void LoadScene(int pIndex, LoadSceneMode pMode) { Engine.QueueLoad(Engine.SceneNameOf(pIndex), pMode); }
        public static AsyncOperation LoadSceneAsync(string pName, LoadSceneMode pMode) { return Engine.QueueLoad(pName, pMode); }
        public static AsyncOperation LoadSceneAsync(int pIndex, LoadSceneMode pMode = LoadSceneMode.Single) { return Engine.QueueLoad(Engine.SceneNameOf(pIndex), pMode); }
        public static AsyncOperation UnloadSceneAsync(int pIndex) { return Engine.QueueUnload(Loaded.FirstOrDefault(s => s.buildIndex == pIndex)); }
    }
}
