/*
 * couldLoad and load take the same arguments; load returns an MbISound placed under pParent.
 */
using UnityEngine;

namespace Quarevo.Sound
{
  public interface MbISoundFactory
  {
    bool couldLoad(string pName, string pFilePath, string[] pParameters, GameObject pParent);
    MbISound load(string pName, string pFilePath, string[] pParameters, GameObject pParent);
  }
}
