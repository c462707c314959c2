/*
 * Billon kinds with explicit values 0 to 9, CBT_NONE being zero and so the default value.
 */
namespace Factory.Exercise.Canter
{
  public enum WFCanterBillonType
  {
    CBT_NONE = 0x0,
    CBT_PLANK = 0x1,
    CBT_RAW_PLANK = 0x2,
    CBT_BEAM = 0x3,
    CBT_PLOT = 0x4,
    CBT_STD = 0x5,
    CBT_HB = 0x6,
    CBT_PRODUCT_1 = 0x7,
    CBT_PRODUCT_2 = 0x8,
    CBT_PRODUCT_3 = 0x9
  }
}
