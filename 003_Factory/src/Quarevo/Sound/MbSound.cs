/*
 * Wraps one AudioSource and the object that owns it. getName returns the object's name, which
 * MbSoundManager uses as the sound's unique key. play and playDelayed do nothing while the source
 * is playing, whereas playOrReplay always restarts it. destroy removes the whole object.
 */
using Quarevo.Rendering;
using UnityEngine;

namespace Quarevo.Sound
{
    public class MbSound : MbISound
    {
        protected AudioSource mAudioSource;
        protected GameObject mAudioObject;
        protected string mFilePath;

        public MbSound(GameObject pAudioObject, AudioSource pAudioSource, string pFilePath)
        {
            mAudioSource = pAudioSource;
            mAudioObject = pAudioObject;
            mFilePath = pFilePath;
        }

        public string getFilePath()
        {
            return mFilePath;
        }

        public void setLoop(bool pLoop)
        {
            mAudioSource.loop = pLoop;
        }

        public string getName()
        {
            return mAudioObject.name;
        }

        public bool isPlaying()
        {
            return mAudioSource.isPlaying;
        }

        public void play()
        {
            // A call made while the sound is playing is ignored rather than restarting it.
            if (!isPlaying())
            {
                mAudioSource.Play();
            }
        }

        public void playOrReplay()
        {
            mAudioSource.Play();
        }

        public void PlayOneShot()
        {
            // PlayOneShot plays the clip over whatever is already playing, and it ignores the loop
            // flag.
            mAudioSource.PlayOneShot(mAudioSource.clip);
        }

        public void playDelayed(float pDelay)
        {
            if (!isPlaying())
            {
                mAudioSource.PlayDelayed(pDelay);
            }
        }

        public void stop()
        {
            // A paused source reports isPlaying false but keeps a time above zero, so this check
            // lets stop also rewind a paused sound.
            if (isPlaying() || mAudioSource.time > 0f)
            {
                mAudioSource.Stop();
            }
        }

        public void pause()
        {
            mAudioSource.Pause();
        }

        public void mute(bool pStatus)
        {
            mAudioSource.mute = pStatus;
        }

        public bool isMuted()
        {
            return mAudioSource.mute;
        }

        public float getLenght()
        {
            // Clip length in seconds. MbThreeStatesSound uses it as the delay before its loop or
            // end part starts.
            return mAudioSource.clip.length;
        }

        public void destroy()
        {
            // Destroys the owning object and the AudioSource on it, through the by-ref helper.
            MbGameObjectTools.Destroy(ref mAudioObject);
        }
    }
}
