/*
 * Scoring method (range, time outside, time inside), numbered 0 to 2.
 */
using System;

namespace Quarevo.Vulcan.Object
{
  public enum MbLearningVarScoreMethod
  {
    RANGE,
    TIME_OUTSIDE,
    TIME_INSIDE
  }
}
