/*
 * Builds the payload of message 200 by returning the canter station's own JSON form unchanged.
 */
using Factory.Application;
using Quarevo.Tools;

namespace Factory.Exercise.Canter
{
  public static class EX_MSG_TO_UI_INIT_CANTER
  {
    public static readonly int ID = 200;

    public static JSONNode BuildData(WFSimulatorStationCanter pStation)
    {
      return pStation.toJson();
    }
  }
}
