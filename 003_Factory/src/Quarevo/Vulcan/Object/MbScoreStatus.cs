/*
 * Score status: SUCCEED is 0, FAILED is 1, and the three FAILURE_ members are 2 to 4.
 */
namespace Quarevo.Vulcan.Object
{
  public enum MbScoreStatus
  {
    SUCCEED,
    FAILED,
    FAILURE_ABORTED,
    FAILURE_TIME_OUT,
    FAILURE_FATAL
  }
}
