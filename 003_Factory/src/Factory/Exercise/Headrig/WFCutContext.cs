/*
 * Headrig cut contexts; CC_NONE is 0 and so the default value.
 */
namespace Factory.Exercise.Headrig
{
  public enum WFCutContext
  {
    CC_NONE,
    CC_DOSSE,
    CC_FLACHEUX,
    CC_AVIVE
  }
}
