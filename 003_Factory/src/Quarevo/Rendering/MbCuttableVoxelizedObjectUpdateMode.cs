/*
 * When a cuttable voxel object updates: always, during a cut, or at cut end.
 */
namespace Quarevo.Rendering
{
  public enum MbCuttableVoxelizedObjectUpdateMode
  {
    CVOUM_ALWAYS,
    CVOUM_DURING_CUT,
    CVOUM_AT_CUT_END
  }
}
