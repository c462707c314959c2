/*
 * One id for each asynchronous Vulcan call, most of them matching a method of
 * MbVulcanConnectorInterface. VULCAN_KEEP_ALIVE_ID is 0 and each later member adds one, ending at
 * 18.
 */
namespace Quarevo.Vulcan
{
  public enum MbAsyncVulcanOperation
  {
    VULCAN_KEEP_ALIVE_ID,
    VULCAN_GET_USERS_ID,
    VULCAN_GET_FULL_USERS_ID,
    VULCAN_USER_LOGIN_ID,
    VULCAN_USER_LOGOUT_ID,
    VULCAN_USER_GET_CURSUS_ID,
    VULCAN_USER_SEND_SCORE_ID,
    VULCAN_USER_SEND_SCORE_XDATA_ID,
    VULCAN_USER_GET_SCORE_XDATA_ID,
    VULCAN_USER_GET_SCORE_XDATA_VALUE_ID,
    VULCAN_USER_GET_TRAINEES_ID,
    VULCAN_USER_GET_FULL_TRAINEES_ID,
    VULCAN_USER_GET_TRAINEE_FULL_CURSUS_ID,
    VULCAN_GET_SITE_ID,
    VULCAN_GET_USERS_BY_CLASS_ID_ID,
    VULCAN_GET_USERS_BY_GROUP_ID_ID,
    VULCAN_USER_GET_SCORE_ID_ID,
    VULCAN_USER_START_SEND_SAMPLING_BLOCKS_ID,
    VULCAN_USER_STOP_SEND_SAMPLING_BLOCKS_ID
  }
}
