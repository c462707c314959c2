/*
 * User laterality: R is 0 and L is 1.
 */
using System;

namespace Quarevo.Vulcan.Object
{
  public enum MbUserLaterality
  {
    R = 0x0,
    L = 0x1
  }
}
