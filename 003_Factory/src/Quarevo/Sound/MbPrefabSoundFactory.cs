/*
 * Loads a sound from a prefab in Unity Resources. couldLoad loads the asset to check that it
 * carries an AudioSource. load instantiates it through the static Load, reparents it under the
 * manager's root and wraps it in an MbSound. The option strings are ignored.
 */
using Quarevo.Logger;
using Quarevo.Rendering;
using UnityEngine;

namespace Quarevo.Sound
{
    public class MbPrefabSoundFactory : MbISoundFactory
    {
        public static MbISound Load(string pName, string pFilePath, GameObject pParent)
        {
            // Returns null when no asset exists at the path, and in that case Load returns null as
            // well.
            GameObject prefab = MbUtilities.LoadAssetFromResourcesAndInstanciate<GameObject>(pFilePath, pName);

            if (prefab != null)
            {
                AudioSource audioSource = prefab.GetComponent<AudioSource>();

                if (audioSource != null)
                {
                    // With a null parent the instance stays where it was instantiated.
                    if (pParent != null)
                    {
                        prefab.transform.parent = pParent.transform;
                    }

                    // Auto-play is switched off so playback goes through the MbSound methods.
                    audioSource.playOnAwake = false;
                    return new MbSound(prefab, audioSource, pFilePath);
                }
                else
                {
                    MbLogger.LogError("Sound " + pName + " loaded from " + pFilePath + " is not valid (no audioSource)");
                    // An instance with no AudioSource is destroyed at once, so a rejected prefab
                    // leaves no object in the scene.
                    MbGameObjectTools.DestroyImmediate(ref prefab);
                }
            }

            return null;
        }

        public bool couldLoad(string pName, string pFilePath, string[] pParameters,
            GameObject pParent)
        {
            bool result = false;

            // The path is handed to Resources.Load as it is, with no assets-directory prefix.
            GameObject prefab = Resources.Load<GameObject>(pFilePath);
            if (prefab != null)
            {
                result = prefab.GetComponent<AudioSource>() != null;
                Resources.UnloadAsset(prefab);
            }

            return result;
        }

        /// <summary>
        /// The parameter array, including any pos or size options, is not used by this factory.
        /// </summary>
        public MbISound load(string pName, string pFilePath, string[] pParameters, GameObject pParent)
        {
            return Load(pName, pFilePath, pParent);
        }
    }
}
