/*
 * Exercise difficulty: beginner is 0, advanced is 1, expert is 2.
 */
using System;

namespace Quarevo.Vulcan.Object
{
  public enum MbExerciseLevel
  {
    BEGINNER,
    ADVANCED,
    EXPERT
  }
}
