/*
 * Binary JSON tags numbered 1 to 8; Class takes 2 implicitly, after Array.
 */
using System;

namespace Quarevo.Tools
{
  public enum JSONBinaryTag
  {
    Array = 1,
    Class,
    Value = 3,
    IntValue,
    DoubleValue,
    BoolValue,
    FloatValue,
    LongValue
  }
}
