/*
 * Contract for an exercise: update reports running or ended, and steps are counted. It also
 * receives JSON messages and returns its results as an MbScore.
 */
using Quarevo.Tools;
using Quarevo.Vulcan.Object;

namespace Quarevo.Exercise
{
  public interface MbIExercise
  {
    MbExerciseUpdateResult update();
    bool hasStepsToPerform();
    int getStepsCount();
    int getCurrentStepNumber();
    void receiveMessage(int pMessageId, JSONNode pMessageData);
    MbScore getResults();
  }
}
