/*
 * Screen viewing side: NONE is 0, then front, back, left and right.
 */
namespace Factory.Exercise.Canter
{
  public enum WFCanterScreenConf
  {
    NONE,
    FROM_FRONT,
    FROM_BACK,
    FROM_LEFT,
    FROM_RIGHT
  }
}
