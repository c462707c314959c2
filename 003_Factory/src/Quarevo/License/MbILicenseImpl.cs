/*
 * Contract for a license decoder: decode takes a license string and reports an MbDecodeResult. The
 * other members query rights, licensee and serial fields, and expiration.
 */
using System;
using Quarevo.Vulcan.Object;

namespace Quarevo.License
{
  public interface MbILicenseImpl
  {
    MbDecodeResult decode(string pLicense);
    MbDecodeResult getDecodeResult();
    bool hasRight(MbDomain pDomain);
    bool hasRight(MbExercise pExercise);
    void release();
    string getVersion();
    string getHK();
    string getLicenseeName();
    string getSerial();
    MbVulcanLicense getVulcanLicense();
    DateTime getExpirationDate();
    bool isExpired();
  }
}
