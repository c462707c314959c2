/*
 * Contract for a playable sound with play, delayed, one-shot and replay variants. It also covers
 * pause, stop, looping, muting, length and destruction.
 */
namespace Quarevo.Sound
{
  public interface MbISound
  {
    string getFilePath();
    void setLoop(bool pLoop);
    string getName();
    bool isPlaying();
    void play();
    void PlayOneShot();
    void playOrReplay();
    void playDelayed(float pDelay);
    void stop();
    void pause();
    void mute(bool pStatus);
    bool isMuted();
    float getLenght();
    void destroy();
  }
}
