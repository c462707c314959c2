/*
 * Same members as the headrig consign step: angle, cut size and first-cut flag.
 */
namespace Factory.Exercise.HeadrigG4
{
  public interface WFIHeadrigG4ConsignStep
  {
    float getBillonAngle();
    float getBillonCutSize();
    bool isFirstCut();
  }
}
