/*
 * UV side choice: depends on selection (0), the XZ plane (1) or the XY plane (2).
 */
namespace Quarevo.Rendering
{
  public enum MbVoxelsToMeshVerticesUVSide
  {
    VTMV_SIDE_DEPENDS_ON_SELECTED,
    VTMV_SIDE_XZ,
    VTMV_SIDE_XY
  }
}
