/*
 * Link status; NLS_CONNECTED is 0, so it is the default value.
 */
namespace Quarevo.NetworkLink
{
  public enum MbNetworkLinkStatus
  {
    NLS_CONNECTED,
    NLS_DISCONNECTED,
    NLS_UNKNOW
  }
}
