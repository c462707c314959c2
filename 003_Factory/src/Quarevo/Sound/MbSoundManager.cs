/*
 * Keeps a list of named sounds under one root object. Each sound is created by the first
 * registered factory that accepts its path. Volume is global: an int from 0 to 100 mapped onto
 * AudioListener.volume from 0 to 1, and muting sets it to 0 while unmuting restores the last
 * nonzero value. Volume and a default listener are read from the "Sound" configuration section,
 * and the volume is written back there.
 */
using System.Collections.Generic;
using Quarevo.Configuration;
using Quarevo.Logger;
using Quarevo.Rendering;
using UnityEngine;

namespace Quarevo.Sound
{
    /// <summary>
    /// MbSoundManager handles and manages audio source from Unity.
    /// Sound are loaded from a configuration file (MbConfiguration), with the "Sound" section.
    /// 
    /// You can add and delete sounds, set volume, mute all of them..
    /// 
    /// Note: This object should be created only once
    /// </summary>
	public class MbSoundManager : MbIConfigurable
	{
		/// <summary>
		/// Sound paths may carry options, as in "file|loop|maxS:20"; the part before the first
		/// separator is the file path.
		/// </summary>
		protected static readonly char C_PARAMETERS_SEPARATOR = '|';

		protected List<MbISoundFactory> mFactories;
		protected List<MbISound> mSounds = new List<MbISound>();
        protected GameObject mSoundRoot;
        /// <summary>
        /// Last nonzero volume, starting at 100. mute(false) restores it; setVolume(0) leaves it as
        /// it was.
        /// </summary>
        protected int mLastVolume = 100;

        #region Constructors
        /// <summary>
        /// this() runs first, so the factories and root exist before the configuration sets the
        /// volume or adds a listener.
        /// </summary>
        public MbSoundManager(MbConfiguration pConfig) : this()
        {
            loadConfiguration(pConfig);
        }

        public MbSoundManager()
        {   
            mSounds = new List<MbISound>();
            mFactories = new List<MbISoundFactory>();

            // Root object named after the runtime type. Every factory receives it as the parent of
            // the objects it builds.
            mSoundRoot = MbGameObjectTools.BuildGameObject(GetType().Name);
            
            //Register factories
            mFactories.Add(new MbSimpleSoundFactory());
            // Order decides which factory wins: an existing file goes to the simple factory, an
            // existing folder to the three-state factory, and only then is a Resources prefab
            // tried.
            mFactories.Add(new Mb3StateSoundFactory());
            mFactories.Add(new MbPrefabSoundFactory());

            MbLogger.LogInfo("Sound manager built");
        }
        #endregion

        #region Manage sounds

        #region Mute
        public bool isMute()
        {
            // Any volume of 0 counts as muted, including one set through setVolume(0).
            return getVolume() == 0;
        }

        public void mute(bool pMute)
        {
            if (pMute)
            {
                setVolume(0);
            }
            else
            {
                setVolume(mLastVolume);
            }
        }
        #endregion

        public void updateConfiguration(MbConfiguration pConfig)
        {
            if (pConfig != null)
            {
                MbLogger.LogInfo("Updating sound informations");
                // Only the volume is written back; the listener flag is not.
                pConfig.setKeyValue("Sound", "soundVolume", getVolume());
            }
        }

        public void loadConfiguration(MbConfiguration pConfig)
        {
            if (pConfig != null)
            {
                MbLogger.LogInfo("Loading sound informations");
				
                // The current volume is the fallback when the key is missing, so an absent key
                // leaves the volume unchanged.
                setVolume(pConfig.getKeyValueAsInt("Sound", "soundVolume", getVolume()));

                if (pConfig.getKeyValueAsBool("Sound", "createDefaultListener", false))
                {
                    createDefaultAudioListener();
                }
			}
		}

		/// <summary>
		/// Puts the listener on the sound root. Calling this again adds another AudioListener
		/// component to the same object.
		/// </summary>
		protected void createDefaultAudioListener()
		{
            mSoundRoot.AddComponent<AudioListener>();
		}


		/// <summary>
		/// Loads all sounds from a dictionary. Entries are required as Sound_Name = Sound_Path
		/// Sound path is relative to the assets directory.
		/// </summary>
		/// <param name="pSounds"> The sounds to load</param>
		public void loadSoundsFromConfigurationKeys(Dictionary<string, string> pSounds)
		{
			foreach (var s in pSounds)
			{
				// Each value is appended to the assets directory before being split in
				// createSound, so it may carry "|" options.
				addSound(s.Key, MbUtilities.GetAssetsDirectory() + s.Value);
			} 
		}

		public MbISound addSound(string pName, string pFilePath)
		{
			// A null or empty name or path returns null with nothing logged.
			if (!string.IsNullOrEmpty(pName) && !string.IsNullOrEmpty(pFilePath))
			{
				// Names must be unique; a duplicate name is rejected with a warning and never
				// reaches a factory.
				if (!existsSound(pName))
				{
					MbISound sound = createSound(pName, pFilePath);

					if (sound != null)
					{
						mSounds.Add(sound);
						MbLogger.LogInfo("Loaded sound " + pFilePath + ".");

						return sound;
					}
					else
					{
						MbLogger.LogError("Loading sound " + pFilePath + " failed.");
					}
				}
				else
				{
					MbLogger.LogWarning("Sound " + pName + " already exists.");
				}
			}

			return null;
		}

		public void addSound(MbISound pSound)
		{
			// The name of the given sound must be unique too. A rejected sound is not destroyed
			// here, so it stays the caller's to clean up.
			if (pSound != null && !existsSound(pSound.getName()))
			{
				mSounds.Add(pSound);
				MbLogger.LogInfo("Loaded sound " + pSound.getFilePath());
			}
			else
			{
				MbLogger.LogWarning("Sound already exists or is null");
			}
		}

		public bool removeSound(string pName)
		{
			if (existsSound(pName))
			{
				MbISound toRemove = getSound(pName);
				// The sound's object is destroyed before the entry leaves the list.
				toRemove.destroy();
				return mSounds.Remove(toRemove);
			}

			return false;
		}

		public MbISound getSound(string pName)
		{
			foreach (MbISound sound in mSounds)
			{
				// Linear search comparing names with ==. The first match is returned, and null
				// when there is none.
				if (sound.getName() == pName)
				{
					return sound;
				}
			}

			return null;
		}

        public MbISound getDuplicatedSound(string pName)
        {
            var originialSound = this.getSound(pName);
            if (originialSound != null)
            {
                // n runs from 1 to 8, so at most eight copies can exist: "name1" to "name8". Taken
                // names are skipped, and null is returned once all are used.
                const int MaxLoadCount = 9;

                for (int n = 1; n < MaxLoadCount; n++)
                {
                    var dupName = pName + n;
                    if (!existsSound(dupName))
                    {
                        // getFilePath holds the path left after createSound split it, so the copy
                        // is built from the bare path with default options.
                        return this.addSound(dupName, originialSound.getFilePath());
                    }
                }
                MbLogger.LogWarning("Reached the maximal count of duplicated sounds for the sound " + pName);
            }
            return null;
        }

		public bool existsSound(string pName)
		{
			return getSound(pName) != null;
		}

		public void setVolume(int pVolume)
		{
			// Out-of-range input is clamped: setVolume(150) sets listener volume 1.0, and
			// setVolume(-5) sets 0.
			if (pVolume > 100)
			{
				pVolume = 100;
			}
			else if (pVolume < 0)
			{
				pVolume = 0;
			}

			if (pVolume != 0)
			{
				mLastVolume = pVolume;
			}

            // Dividing by 100f keeps the fraction; integer division would turn every value below
            // 100 into 0.
            AudioListener.volume = pVolume / 100f;
		}

		public int getVolume()
		{
            // The cast truncates toward zero, so a listener volume of 0.555 set elsewhere reads as
            // 55.
            return (int) (AudioListener.volume * 100f);
		}

		/// <summary>
		/// Destroys every sound's object and then empties the list. The root and its listener stay.
		/// </summary>
		public void clear()
		{
			foreach (MbISound sound in mSounds)
			{
				sound.destroy();
			}

			mSounds.Clear();
		}

		protected MbISound createSound(string pName, string pFilePath)
		{
			// With no separator the array holds only the path, and each factory still receives
			// this one-element array.
			string[] parameters = pFilePath.Split(C_PARAMETERS_SEPARATOR);

			if (parameters.Length > 1)
			{
				//First parameter is file path
				pFilePath = parameters[0];
			}

			//Find the correct sound factory for the file path
			foreach (MbISoundFactory f in mFactories)
			{
                // The first factory whose couldLoad returns true is used. If its load then returns
                // null, no other factory is tried.
                if (f.couldLoad(pName, pFilePath, parameters, mSoundRoot))
				{
					return f.load(pName, pFilePath, parameters, mSoundRoot);
				}
			}

			return null;
		}

		#endregion

		#region Manage playing sound

		/// <summary>
		/// Applies to each listed sound. MbThreeStatesSound implements pause as a no-op, so
		/// three-part sounds keep playing.
		/// </summary>
		public void pauseAll()
		{
			foreach (MbISound sound in mSounds)
			{
				sound.pause();
			}
		}

		public void stopAll()
		{
			foreach (MbISound sound in mSounds)
			{
				sound.stop();
			}
		}

		#endregion
	}
}
