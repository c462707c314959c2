/*
 * Contract for a named configuration store addressed by section and key strings. It is loaded from
 * a file name and saved, and it can be queried per section or key and edited per key.
 */
using System.Collections.Generic;

namespace Quarevo.Configuration
{
  public interface MbIConfiguration
  {
    string getName();
    void load(string pFileName);
    void save();
    Dictionary<string, string> getSectionValues(string pSection);
    bool containsSectionKey(string pSection, string pKey);
    string getKeyValue(string pSection, string pKey);
    bool setKeyValue(string pSection, string pKey, string pValue);
  }
}
