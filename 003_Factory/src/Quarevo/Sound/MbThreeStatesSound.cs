using Quarevo.Rendering;
using UnityEngine;

namespace Quarevo.Sound
{
	/// <summary>
	/// Sound split into start, loop and end parts. destroy acts only on the shared parent object
	/// built by the factory.
	/// </summary>
	public class MbThreeStatesSound : MbISound
	{
		protected MbISound mStartAudioSource;
		protected MbISound mLoopAudioSource; 
		protected MbISound mEndAudioSource; 
		protected GameObject mAudioObject;
		protected string mFilePath;

		public MbThreeStatesSound(GameObject pAudioObject, MbISound pStartAudioSource, MbISound pLoopAudioSource,
                                  MbISound pEndAudioSource, string pFilePath)
		{
			mStartAudioSource = pStartAudioSource;
			mLoopAudioSource = pLoopAudioSource;
			mEndAudioSource = pEndAudioSource;
			mAudioObject = pAudioObject;
			mFilePath = pFilePath;
		}
			
		public string getFilePath()
		{
			return mFilePath;
		}

		public void setLoop(bool pLoop)
		{
			//The loop is handled by the loop audio source
		}

		public string getName()
		{
			return mAudioObject.name;
		}

		public bool isPlaying()
		{
            // The end part is not counted. A sound whose end part is still sounding counts as
            // stopped, and play cuts that end part.
            return mLoopAudioSource.isPlaying() || mStartAudioSource.isPlaying();
		}

		public void play()
		{
			if (!isPlaying())
			{
				mEndAudioSource.stop();
				mStartAudioSource.stop();
				mStartAudioSource.play();
				// The loop is delayed by the start clip's length so it follows the start part.
				mLoopAudioSource.playDelayed(mStartAudioSource.getLenght());
			}
		}

        public void PlayOneShot()
        {
            if (!isPlaying())
            {
                mEndAudioSource.stop();
                mStartAudioSource.stop();
                mStartAudioSource.play();
                // One-shot plays start then end and skips the loop.
                mEndAudioSource.playDelayed(mStartAudioSource.getLenght());
            }
        }
		
		public void playOrReplay()
		{
			play();
		}

		public void stop()
		{
			if (isPlaying())
			{
				mStartAudioSource.stop();
				mLoopAudioSource.stop();
				// Stopping cuts start and loop, then plays the end part.
				mEndAudioSource.play();
			}
		}

        public void playDelayed(float pDelay)
        {
            //Impossible to do correctly when a sound is divided in several parts like this one
        }

		public void pause()
		{
            //Impossible to do correctly when a sound is divided in several parts like this one
		}
			
		public void mute(bool pStatus)
		{
		    mStartAudioSource.mute(pStatus);
			mLoopAudioSource.mute(pStatus);
			mEndAudioSource.mute(pStatus);
		}

        public bool isMuted()
        {
            // Reports only the start part. mute always sets all three parts alike.
            return mStartAudioSource.isMuted();
        }
			
		/// <summary>
		/// Fixed value of 1, not a clip length. Callers such as playDelayed scheduling get no real
		/// duration.
		/// </summary>
		public float getLenght()
		{
            //Impossible to do correctly when a sound is divided in several parts like this one
			return 1;
		}

		public void destroy()
		{
			MbGameObjectTools.Destroy(ref mAudioObject);
		}
	}
}
