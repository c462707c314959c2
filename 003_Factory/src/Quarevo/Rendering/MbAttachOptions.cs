/*
 * Attach options as bit values; AO_NONE is 0 and AO_PRESERVE_LAYER is 0x2.
 */
namespace Quarevo.Rendering
{
  public enum MbAttachOptions
  {
    AO_NONE = 0x0,
    AO_PRESERVE_LAYER = 0x2
  }
}
