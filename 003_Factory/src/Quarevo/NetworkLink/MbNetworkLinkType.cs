/*
 * Link role: server is 0, client is 1, unknown is 2.
 */
namespace Quarevo.NetworkLink
{
  public enum MbNetworkLinkType
  {
    NLT_SERVER,
    NLT_CLIENT,
    NLT_UNKNOW
  }
}
