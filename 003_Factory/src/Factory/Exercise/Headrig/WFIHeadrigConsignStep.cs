/*
 * One consign step: billon angle and cut size as floats, plus a first-cut flag.
 */
namespace Factory.Exercise.Headrig
{
  public interface WFIHeadrigConsignStep
  {
    float getBillonAngle();
    float getBillonCutSize();
    bool isFirstCut();
  }
}
