/*
 * Which side of a cut shape to keep: left is 0, right is 1.
 */
namespace Quarevo.Rendering
{
  public enum EShapeToKeepSide
  {
    ESKS_LEFT,
    ESKS_RIGHT
  }
}
