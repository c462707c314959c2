/*
 * Tracked sources: the head, two hands, two wands, four props and four tools.
 */
namespace Quarevo.Tracking
{
  public enum MbTrackingDataBinder
  {
    TDB_HEAD,
    TDB_LEFT_HAND,
    TDB_RIGHT_HAND,
    TDB_WAND,
    TDB_WAND_2,
    TDB_PROP,
    TDB_PROP_1,
    TDB_PROP_2,
    TDB_PROP_3,
    TDB_TOOL,
    TDB_TOOL_1,
    TDB_TOOL_2,
    TDB_TOOL_3
  }
}
