/*
 * Analyzer ids use the top four bits of a long; MAID_3 is the sign bit.
 */
namespace Quarevo.Analyzer
{
  public enum MbAnalyzerID : long
  {
    MAID_0 = 0x1000000000000000L,
    MAID_1 = 0x2000000000000000L,
    MAID_2 = 0x4000000000000000L,
    MAID_3 = -9223372036854775808L
  }
}
