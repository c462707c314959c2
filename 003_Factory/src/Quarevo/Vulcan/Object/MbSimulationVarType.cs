/*
 * The single letters S, T, F and B alias STRING, TEXT, FLOAT and BOOL by value.
 */
using System;

namespace Quarevo.Vulcan.Object
{
  public enum MbSimulationVarType
  {
    STRING = 0x0,
    TEXT = 0x1,
    FLOAT = 0x2,
    BOOL = 0x3,
    S = 0x0,
    T = 0x1,
    F = 0x2,
    B = 0x3
  }
}
