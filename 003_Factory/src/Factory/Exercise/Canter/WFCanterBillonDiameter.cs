/*
 * Billon diameters; each value is its name's number in hex, e.g. 0x190 is 400.
 */
namespace Factory.Exercise.Canter
{
  public enum WFCanterBillonDiameter
  {
    CBD_400 = 0x190,
    CBD_350 = 0x15E,
    CBD_300 = 0x12C,
    CBD_240 = 0xF0
  }
}
