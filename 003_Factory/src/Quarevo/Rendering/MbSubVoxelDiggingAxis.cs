/*
 * Digging axis: X, Y, Z, or all three together, numbered 0 to 3.
 */
namespace Quarevo.Rendering
{
  public enum MbSubVoxelDiggingAxis
  {
    SVDA_X,
    SVDA_Y,
    SVDA_Z,
    SVDA_XYZ
  }
}
