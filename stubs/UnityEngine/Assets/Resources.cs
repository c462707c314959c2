// Stand-in for the Unity engine: Resources, read from Application.dataPath + "/Resources".
// Text files load as TextAsset, PNG and JPG files as Texture2D (and Sprite), WAV/OGG as AudioClip,
// and a .prefab file as a prefab (Prefabs.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        private static readonly Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();

        /// <summary>Host hook: forgets the prefabs built so far (a new player, or a test).</summary>
        public static void ClearPrefabs() { sPrefabs.Clear(); }

        private static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string pPath) { return Load(pPath, typeof(Object)); }
        public static T Load<T>(string pPath) where T : Object { return Load(pPath, typeof(T)) as T; }
        public static Object Load(string pPath, Type pType)
        {
            var lFile = FindFile(pPath);
            if (lFile == null) return null;
            string lExtension = Path.GetExtension(lFile).ToLowerInvariant();
            string lName = Path.GetFileNameWithoutExtension(lFile);
            if (lExtension == ".prefab")
            {
                if (!sPrefabs.TryGetValue(pPath, out var lPrefab) || lPrefab == null) sPrefabs[pPath] = lPrefab = Engine.LoadPrefab(File.ReadAllText(lFile));
                return typeof(Component).IsAssignableFrom(pType) ? (Object)lPrefab.GetComponent(pType) : pType.IsAssignableFrom(typeof(GameObject)) ? lPrefab : null;
            }
            // Every call builds a new texture, and a new clip below, where Unity gives back the
            // same loaded asset for the same path.
            if (lExtension == ".png" || lExtension == ".jpg" || lExtension == ".jpeg" || lExtension == ".tga")
            {
                var lTexture = new Texture2D(2, 2) { name = lName };
                lTexture.LoadImage(File.ReadAllBytes(lFile));
                if (pType == typeof(Sprite)) return Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), new Vector2(0.5f, 0.5f));
                return pType.IsAssignableFrom(typeof(Texture2D)) ? lTexture : null;
            }
            if (lExtension == ".wav" || lExtension == ".ogg" || lExtension == ".mp3")
                return pType.IsAssignableFrom(typeof(AudioClip)) ? new AudioClip { name = lName, length = 1f } : null;
            if (pType.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(lFile)) { name = lName };
            return null;
        }
        /// <summary>
        /// The path is ignored and a blank object of the type is made, where Unity loads the
        /// built-in asset of that name.
        /// </summary>
        public static T GetBuiltinResource<T>(string pPath) where T : Object { return (T)Activator.CreateInstance(typeof(T), true); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.AllObjects(typeof(T)).Cast<T>().ToArray(); }
        public static AsyncOperation UnloadUnusedAssets() { var r = new AsyncOperation(); r.Complete(); return r; }
        public static void UnloadAsset(Object pAsset) { }

        private static string FindFile(string pPath)
        {
            var lDirectory = Path.GetDirectoryName(Path.Combine(Root, pPath));
            if (!Directory.Exists(lDirectory)) return null;
            var lName = Path.GetFileName(pPath);
            return Directory.GetFiles(lDirectory).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == lName && !f.EndsWith(".meta"));
        }
    }
}
