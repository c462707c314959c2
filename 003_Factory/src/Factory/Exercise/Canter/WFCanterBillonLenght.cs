/*
 * A single billon length, whose value 2000 matches its name.
 */
namespace Factory.Exercise.Canter
{
  public enum WFCanterBillonLenght
  {
    CBL_2000 = 2000
  }
}
