/*
 * Progression status; IN_PROGRESS is 0, so it is the default value.
 */
namespace Quarevo.Vulcan.Object
{
  public enum MbProgressionStatus
  {
    IN_PROGRESS,
    SUCCEED,
    FAILED,
    TODO
  }
}
