/*
 * Cell states (on, off, trouble, and trouble with alert), numbered 0 to 3.
 */
namespace Factory.Exercise.Canter
{
  public enum WFCanterElementCellsState
  {
    CECS_ON,
    CECS_OFF,
    CECS_TROUBLE,
    CECS_TROUBLE_ALERT
  }
}
