/*
 * License decode outcome; DR_OK is 0, so the default value reads as OK.
 */
namespace Quarevo.License
{
  public enum MbDecodeResult
  {
    DR_OK,
    DR_EXPIRED,
    DR_INVALID,
    DR_NONE
  }
}
