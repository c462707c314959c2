/*
 * Screen element names TOP, RETAKE and LATERAL, numbered 0 to 2.
 */
using UnityEngine;

namespace Factory.Exercise.HeadrigG4
{
  public enum WFScreenElementName
  {
    TOP,
    RETAKE,
    LATERAL
  }
}
