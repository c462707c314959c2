/*
 * Builds a three-part sound from a folder path. A parent object holds three child sounds, loaded
 * from the "start", "loop" and "end" clip files under that path, and an MbThreeStatesSound wraps
 * them. The instance methods fill the factory contract that MbSoundManager calls: couldLoad
 * accepts the path when it names an existing folder, and load turns the option strings into
 * arguments for the static Load. Only the loop part is built with looping turned on.
 */
using System;
using Quarevo.Logger;
using Quarevo.Rendering;
using UnityEngine;

namespace Quarevo.Sound
{
	/// <summary>
    /// Mb3StateSoundFactory will build a three state sound, from an sound file.
    /// It will build three MbSimpleSoundFactory typed sound, to handle :
    /// the start, loop and end parts of the sound
    /// 
    /// Parameters :
    ///  pos: position
    ///  maxS: maximum size of the sound
    ///  minS: minimum size of the sound
    /// </summary>
	public class Mb3StateSoundFactory : MbISoundFactory
	{
		/// <summary>
		/// Part file names are appended straight to pFilePath with no separator added, so the
		/// folder path must end with one: "Sounds/Engine/" gives "Sounds/Engine/start.ogg", while
		/// "Sounds/Engine" would give "Sounds/Enginestart.ogg".
		/// </summary>
		protected static readonly string C_3SS_START_NAME = "start";
		protected static readonly string C_3SS_LOOP_NAME = "loop";
		protected static readonly string C_3SS_END_NAME = "end";
		protected static readonly string C_3SS_EXT = ".ogg";

		/// <summary>
		/// Options are matched by prefix, and the text after the prefix is parsed as the value.
		/// </summary>
		protected static readonly string C_POS_PARAMETER = "pos:";
		protected static readonly string C_MAX_SIZE_PARAMETER = "maxS:";
		protected static readonly string C_MIN_SIZE_PARAMETER = "minS:";

		public static MbISound Load(string pName, string pFilePath, GameObject pParent, bool p3D = false,
			Vector3 pPosition = default(Vector3), float pMaxSize = 1, float pMinSize = 0)
		{
			// The parts are built with Vector3.zero and this object as their parent, so this
			// object carries the given position.
			GameObject audioObject = MbGameObjectTools.BuildGameObject(pName, pParent, pPosition, MbAttachOptions.AO_NONE);

			MbISound startAudioSource = MbSimpleSoundFactory.Load(C_3SS_START_NAME, pFilePath + C_3SS_START_NAME + C_3SS_EXT,
				                   audioObject, false, p3D, Vector3.zero, pMaxSize, pMinSize);
			// The loop part is the only one of the three built with looping on; the start and end
			// parts play once.
			MbISound loopAudioSource = MbSimpleSoundFactory.Load(C_3SS_LOOP_NAME, pFilePath + C_3SS_LOOP_NAME + C_3SS_EXT,
				                   audioObject, true, p3D, Vector3.zero, pMaxSize, pMinSize);
			MbISound endAudioSource = MbSimpleSoundFactory.Load(C_3SS_END_NAME, pFilePath + C_3SS_END_NAME + C_3SS_EXT,
				                   audioObject, false, p3D, Vector3.zero, pMaxSize, pMinSize);
			
			// A part comes back null when its clip could not be loaded, and any one failure
			// rejects the whole sound.
			if (startAudioSource != null && loopAudioSource != null && endAudioSource != null)
			{
				return new MbThreeStatesSound(audioObject, startAudioSource, loopAudioSource, endAudioSource, pFilePath);
			}
			else
			{
				MbLogger.LogError("A three state sound could not be built. Missing or invalid sound part");
				// The parent object already built for the parts is destroyed, so a failed load
				// leaves it behind in neither the scene nor the manager.
				MbGameObjectTools.Destroy(ref audioObject);
				return null;
			}
		}

		/// <summary>
		/// Only the folder is checked, not the three part files, so load can still return null
		/// after this returns true.
		/// </summary>
		public bool couldLoad(string pName, string pFilePath, string[] pParameters, GameObject pParent)
		{
			return MbUtilities.ExistsFolder(pFilePath);
		}

		public MbISound load(string pName, string pFilePath, string[] pParameters, GameObject pParent)
		{
			// These defaults match the static Load defaults, so a path with no options builds a 2D
			// sound.
			bool p3D = false;
			Vector3 pPosition = Vector3.zero;
			float pMaxSize = 1;
			float pMinSize = 0;

			// Index 0 is the bare file path split off by MbSoundManager.createSound; options start
			// at index 1, and unknown ones are skipped.
			if (pParameters.Length > 1)
			{
				//First parameter is file path
				for (int i = 1; i < pParameters.Length; ++i)
				{
					//Parameters
					if (pParameters[i].StartsWith(C_POS_PARAMETER, StringComparison.CurrentCulture))
					{
						pPosition = MbUtilities.StringToVector(pParameters[i].Substring(C_POS_PARAMETER.Length));
						// A position is the only option that turns on 3D; minS and maxS alone
						// leave the sound 2D.
						p3D = true;
					}
					else if (pParameters[i].StartsWith(C_MIN_SIZE_PARAMETER, StringComparison.CurrentCulture))
					{
						pMinSize = MbUtilities.StringToFloat(pParameters[i].Substring(C_MIN_SIZE_PARAMETER.Length));
					}
					else if (pParameters[i].StartsWith(C_MAX_SIZE_PARAMETER, StringComparison.CurrentCulture))
					{
						// A repeated option overwrites the earlier value, because the later entry
						// is read last.
						pMaxSize = MbUtilities.StringToFloat(pParameters[i].Substring(C_MAX_SIZE_PARAMETER.Length));
					}
				}
			}

			return Load(pName, pFilePath, pParent, p3D, pPosition, pMaxSize, pMinSize);
			
		}
	}
}
