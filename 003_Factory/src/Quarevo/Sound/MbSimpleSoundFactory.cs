/*
 * Loads one clip file into a new object that carries an AudioSource, wrapped as an MbSound.
 * couldLoad accepts any existing file. load reads the option strings after index 0 and passes them
 * to the static Load, which Mb3StateSoundFactory also calls directly for each of its three parts.
 * Distance, rolloff and spatial blend are set only when the sound is 3D.
 */
using Quarevo.Logger;
using Quarevo.Rendering;
using UnityEngine;
using UnityEngine.Audio;

namespace Quarevo.Sound
{
    public class MbSimpleSoundFactory : MbISoundFactory
    {
        /// <summary>
        /// "loop" must match the whole option exactly and is case-sensitive, while the other
        /// options are matched by prefix.
        /// </summary>
        protected static readonly string C_LOOP_PARAMETER = "loop";
        protected static readonly string C_POS_PARAMETER = "pos:";
        protected static readonly string C_MAX_SIZE_PARAMETER = "maxS:";
        protected static readonly string C_MIN_SIZE_PARAMETER = "minS:";
        /// <summary>
        /// Spatial blend value written to AudioSource.spatialBlend, where 1 means fully 3D; it
        /// applies only once a pos option has made the sound 3D.
        /// </summary>
        protected static readonly string C_SPATIAL_BLENDING_PARAMETER = "sB:";

        /// <summary>
        /// Shared and writable by any caller. A change affects only 3D sounds built after it, not
        /// sources that already exist.
        /// </summary>
        public static AudioRolloffMode DefaultRolloffMode = AudioRolloffMode.Linear;

        public static MbISound Load(string pName, string pFilePath, GameObject pParent, bool pLoop = false,
            bool p3D = false, Vector3 pPosition = default(Vector3), float pMaxSize = 1, float pMinSize = 0,
            float pSpatialBlending = 1)
        {
            // The 3D flag is also passed to the clip loader, so the same file can load differently
            // for 2D and 3D use.
            AudioClip audioClip = MbUtilities.LoadAudioClipFromFile(pFilePath, p3D);

            // A clip that fails to load returns null before any object is created, so nothing is
            // left to clean up.
            if (audioClip != null)
            {
                GameObject audioObject = MbGameObjectTools.BuildGameObject(pName, pParent, pPosition,
                    MbAttachOptions.AO_NONE);
                AudioSource audioSource = audioObject.AddComponent<AudioSource>();
                audioSource.clip = audioClip;
                audioSource.loop = pLoop;
                audioSource.playOnAwake = false;

                // For a 2D sound the AudioSource keeps its component defaults for distance,
                // rolloff and blend, and pMaxSize, pMinSize and pSpatialBlending are ignored.
                if (p3D)
                {
                    // maxS becomes maxDistance and minS becomes minDistance; they are copied as
                    // given, with no check that min is below max.
                    audioSource.maxDistance = pMaxSize;
                    audioSource.minDistance = pMinSize;
                    audioSource.rolloffMode = DefaultRolloffMode;
                    audioSource.spatialBlend = pSpatialBlending;
                }
                return new MbSound(audioObject, audioSource, pFilePath);
            }

            return null;
        }

        public bool couldLoad(string pName, string pFilePath, string[] pParameters, GameObject pParent)
        {
            return MbUtilities.ExistsFile(pFilePath);
        }

        public MbISound load(string pName, string pFilePath, string[] pParameters, GameObject pParent)
        {
            bool pLoop = false;
            bool p3D = false;
            Vector3 pPosition = Vector3.zero;
            float pMaxSize = 1;
            float pMinSize = 0;
            // These defaults match the static Load defaults.
            float pSpatialBlending = 1;

            // Example: {"a.ogg", "loop", "pos:" plus a vector, "maxS:20"} gives a looping 3D sound
            // with maxDistance 20, minDistance 0 and spatial blend 1.
            if (pParameters.Length > 1)
            {
                //First parameter is file path
                for (int i = 1; i < pParameters.Length; ++i)
                {
                    //Parameters
                    if (pParameters[i] == C_LOOP_PARAMETER)
                    {
                        pLoop = true;
                    }
                    else if (pParameters[i].StartsWith(C_POS_PARAMETER, System.StringComparison.CurrentCulture))
                    {
                        pPosition = MbUtilities.StringToVector(pParameters[i].Substring(C_POS_PARAMETER.Length));
                        // pos is the only switch into 3D, so minS, maxS and sB without a pos
                        // option have no effect.
                        p3D = true;
                    }
                    else if (pParameters[i].StartsWith(C_MIN_SIZE_PARAMETER, System.StringComparison.CurrentCulture))
                    {
                        pMinSize = MbUtilities.StringToFloat(pParameters[i].Substring(C_MIN_SIZE_PARAMETER.Length));
                    }
                    else if (pParameters[i].StartsWith(C_MAX_SIZE_PARAMETER, System.StringComparison.CurrentCulture))
                    {
                        pMaxSize = MbUtilities.StringToFloat(pParameters[i].Substring(C_MAX_SIZE_PARAMETER.Length));
                    }
                    else if (pParameters[i].StartsWith(C_SPATIAL_BLENDING_PARAMETER, System.StringComparison.CurrentCulture))
                    {
                        pSpatialBlending = MbUtilities.StringToFloat(pParameters[i].Substring(C_SPATIAL_BLENDING_PARAMETER.Length));
                    }
                }
            }

            return Load(pName, pFilePath, pParent, pLoop, p3D, pPosition, pMaxSize, pMinSize, pSpatialBlending);
        }
    }
}
