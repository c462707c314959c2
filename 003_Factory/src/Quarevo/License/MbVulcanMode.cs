/*
 * Where Vulcan runs: embedded, on site or on cloud, numbered 0 to 2.
 */
namespace Quarevo.License
{
  public enum MbVulcanMode
  {
    VULCAN_EMBEDDED,
    VULCAN_ON_SITE,
    VULCAN_ON_CLOUD
  }
}
