/*
 * Discharge zones 1 and 2 plus a trash zone, numbered 0 to 2.
 */
namespace Factory.Exercise.Headrig.DischargeAreaController
{
  public enum WFDischargeAreaZoneState
  {
    DAZS_1,
    DAZS_2,
    DAZS_TRASH
  }
}
