/*
 * Four discharge zones for the G4 headrig, numbered 0 to 3.
 */
namespace Factory.Exercise.HeadrigG4.DischargeAreaController
{
  public enum WFDischargeAreaZoneState
  {
    DAZS_1,
    DAZS_2,
    DAZS_3,
    DAZS_4
  }
}
