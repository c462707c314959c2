/*
 * Cut progress (not started, started, finished), numbered 0 to 2.
 */
namespace Quarevo.Rendering
{
  public enum ECutState
  {
    ECT_NOT_STARTED,
    ECT_STARTED,
    ECT_FINISHED
  }
}
