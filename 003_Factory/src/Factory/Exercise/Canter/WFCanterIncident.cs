/*
 * Incident bit flags; combined members OR single ones, e.g. IC_BILLON_CELL = 0x4 | 0x8 = 0xC.
 */
namespace Factory.Exercise.Canter
{
  public enum WFCanterIncident
  {
    IC_NONE = 0x0,
    IC_SCREEN = 0x2,
    IC_BILLON = 0x4,
    IC_CELL = 0x8,
    IC_BILLON_CELL = 0xC,
    IC_BILLON_SCREEN = 0x6,
    IC_CELL_SCREEN = 0xA,
    IC_BILLON_CELL_SCREEN = 0xE
  }
}
