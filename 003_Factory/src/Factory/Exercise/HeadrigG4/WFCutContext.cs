/*
 * G4 cut contexts, numbered 0 to 6 in declaration order.
 */
namespace Factory.Exercise.HeadrigG4
{
  public enum WFCutContext
  {
    CC_NONE,
    CC_DOSSE,
    CC_RELATED,
    CC_SECONDARY,
    CC_MAIN,
    CC_FINISHED,
    CC_RETAKE
  }
}
