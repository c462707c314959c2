/*
 * Decodes a signed license string and keeps its fields for later rights queries. The input is
 * Base64 text holding a JSON envelope with the signed payload, its signature and a public key in
 * XML form, and the signature is checked before the payload is parsed. The payload must name a
 * hardware key equal to the local fingerprint and an expiration in the future, and then supplies
 * module tags, licensee, serial and Vulcan settings. release resets every field and is called by
 * the constructor and on several failure paths; it sets the expiration to the release time, so
 * rights checks answer false until the next successful decode.
 */
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;


namespace Quarevo.License
{
    public class MbSimpleLicenseImpl : MbILicenseImpl
    {
        //==============================================================================
        // INTERNAL VARIABLES
        //==============================================================================
        protected string mLicense;
        protected string mVersion;
        protected string mHK;
        protected DateTime mExpirationDate;
        protected string mLicenseeName;
        /// <summary>
        /// Module tags from the last successful decode, kept sorted; empty after release.
        /// </summary>
        protected string[] mRights;
        protected string mSerial;
        protected MbVulcanLicense mVulcanLicense;
        protected MbDecodeResult mDecodeResult;
        /// <summary>
        /// Envelope key naming the payload string that the signature covers.
        /// </summary>
        private const string C_LICENSE_KEY = "serializedLicense";
        private const string C_SIGNATURE_KEY = "signature";

        /// <summary>
        /// Envelope key whose value is the RSA public key in XML form used to check the signature.
        /// </summary>
        private const string C_XML_PUBLIC_KEY = "xmlPublicKey";

        //==============================================================================
        // PUBLIC
        //==============================================================================
        /// <summary>
        /// Constructor
        /// </summary>
        public MbSimpleLicenseImpl()
        {
            // Starting from release gives every field a non-null value, so getters and rights
            // checks work before any decode.
            release();
        }

        /// <summary>
        /// Get decode result after the last license decoding
        /// </summary>
        /// <returns></returns>
        public MbDecodeResult getDecodeResult()
        {
            return mDecodeResult;
        }

        /// <summary>
        /// Decode license from given data
        /// </summary>
        /// <returns></returns>
        public MbDecodeResult decode(string pLicense)
        {
            // Decode license
            mDecodeResult = internalDecode(pLicense);

            // Return the decode result
            return mDecodeResult;
        }

        /// <summary>
        /// Decode license from given data
        /// </summary>
        /// <returns></returns>
        protected MbDecodeResult internalDecode(string pLicense)
        {
            try
            {
                // Parse it
                JSONNode lJSONLicense = JSON.Parse(decodeBase64(pLicense));

                // Validate that node was parsed 
                if (lJSONLicense == null)
                {
                    MbLogger.LogError("Could not parse the license file");
                    return MbDecodeResult.DR_INVALID;
                }
                // The payload is read as its raw string so that its exact characters are what the
                // signature is checked against, before any parsing.
                string lSignedData = lJSONLicense[C_LICENSE_KEY].Value;

                // The signature, the payload and the public key used for verification all come
                // from this same envelope.
                if (!checkLicenseSignature(lJSONLicense))
                {
                    MbLogger.LogError("Invalid license - Current license content does not match is signature");
                    return MbDecodeResult.DR_INVALID;
                }
                MbLogger.LogInfo("Current license signature was verified");

                // The payload is itself JSON text, so it is parsed a second time, only after the
                // signature matched.
                JSONNode lJSONLicenseData = JSON.Parse(lSignedData);
                if (lJSONLicenseData == null)
                {
                    MbLogger.LogError("Could not parse the license file");
                    return MbDecodeResult.DR_INVALID;
                }

                // Validate hardware key
                mHK = lJSONLicenseData["hwKey"].Value;
                MbLogger.LogInfo("HardwareKey -> " + mHK);
                String lFingerPrint = "*undefined*";


                lFingerPrint = MbFingerPrint.Get(false);

                // Both a mismatch and an empty fingerprint fail; the length test means an empty
                // hwKey cannot pass by equalling an empty fingerprint.
                if ((mHK != lFingerPrint) || (lFingerPrint.Length == 0))
                {
                    MbLogger.LogError("Expected " + mHK + " and read " + lFingerPrint);
                    release();
                    return MbDecodeResult.DR_INVALID;
                }

                // Get and validate expiration date
                string lExpireString = lJSONLicenseData["expire"].Value;
                // The timestamp is read as milliseconds and divided by 1000 into seconds, so
                // 1700000000000 becomes 1700000000. A non-numeric value, or a seconds value above
                // 2147483647 when narrowed to Int32, throws and ends in the catch below with
                // DR_INVALID.
                Int64 lExpirationDate = Convert.ToInt64(lExpireString);
                lExpirationDate /= 1000;
                MbLogger.LogInfo("Expiration date string -> " + lExpireString);
                mExpirationDate = getDateTimeFromTimestamp(Convert.ToInt32(lExpirationDate));
                MbLogger.LogInfo("Formated expiration date -> " + mExpirationDate);
                // isExpired compares against the current local time, so a date already past clears
                // all fields and reports DR_EXPIRED instead of DR_INVALID.
                if (isExpired())
                {
                    release();
                    MbLogger.LogError("License has expired");
                    return MbDecodeResult.DR_EXPIRED;
                }
                // Get and validate rights
                JSONNode lModulesNode = lJSONLicenseData["modules"];
                // A missing modules node skips this block, so mRights keeps the value it had
                // before this decode.
                if (lModulesNode != null && lModulesNode.AsArray != null)
                {
                    List<string> lRights = new List<string>();
                    foreach (JSONNode lJModuleNode in lModulesNode.Childs)
                    {
                        string lRightCode = lJModuleNode["tag"].Value;
                        lRights.Add(lRightCode);
                        MbLogger.LogInfo("Available module -> " + lRightCode);
                    }
                    lRights.Sort();
                    mRights = lRights.ToArray();
                }

                // Get licensee information
                mLicenseeName = lJSONLicenseData["licenseeName"].Value;
                MbLogger.LogInfo("Licensee -> " + mLicenseeName);

                // Get serial number
                mSerial = lJSONLicenseData["serialNumber"].Value;
                MbLogger.LogInfo("Serial -> " + mSerial);

                // Get vulcan mode
                mVulcanLicense = new MbVulcanLicense(
                        lJSONLicenseData["activationKey"].Value,
                        lJSONLicenseData["organizationId"].Value,
                        lJSONLicenseData["host"].Value,
                        lJSONLicenseData["mode"].Value == "ON_CLOUD",
                        int.MaxValue,
                        mExpirationDate
                    );

                // The Vulcan license built just above is on-cloud only when mode is exactly
                // "ON_CLOUD", any other value giving embedded mode, and its account limit is fixed
                // at int.MaxValue; this log line masks the activation key and writes the other
                // values as decoded.
                MbLogger.LogInfo("Vulcan license created with " + "***" + " | " + lJSONLicenseData["organizationId"].Value + " | " + lJSONLicenseData["host"].Value + " | " + (lJSONLicenseData["mode"].Value == "ON_CLOUD").ToString() + " | " + mExpirationDate);
                

                // Save globaly the license
                mLicense = pLicense;

                // License is valid
                return MbDecodeResult.DR_OK;
            }
            catch (Exception ex)
            {
                // Any exception from Base64, JSON, signature or number parsing clears all fields
                // before logging, so nothing from this failed attempt stays loaded.
                release();
                MbLogger.LogError("Erreur -> " + ex);
            }
            // Reached only through the catch block, since every path inside the try returns.
            return MbDecodeResult.DR_INVALID;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the input with SHA-512 and returns the digest as lowercase
        /// hex.
        /// </summary>
        private string applySHA512(string pInputString)
        {
            using (SHA512 lSha = SHA512.Create())
            {
                return GetStringFromHash(lSha.ComputeHash(Encoding.UTF8.GetBytes(pInputString)));
            }

        }


        static string GetStringFromHash(byte[] hash)
        {
            var result = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, so 0x0A gives "0a" and a 64-byte
                // SHA-512 digest gives 128 characters.
                result.Append(hash[i].ToString("x2"));
            }
            return result.ToString();
        }

        private bool checkLicenseSignature(JSONNode lJSONLicense)
        {
            string lSignedData = lJSONLicense[C_LICENSE_KEY].Value;

            string lSignature = lJSONLicense[C_SIGNATURE_KEY].Value;

            return VerifyData(lJSONLicense[C_XML_PUBLIC_KEY].Value, lSignedData, lSignature);
        }

        public static bool VerifyData(string pXmlPublicKey, string pSignedData, string pSignature)
        {
            byte[] data = Encoding.UTF8.GetBytes(pSignedData);
            // Convert.FromBase64String throws on malformed text; the exception propagates up to
            // the catch in internalDecode.
            byte[] signature = Convert.FromBase64String(pSignature);

            // The 2048 key size is replaced by whatever key FromXmlString imports on the next
            // line.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);

            rsa.FromXmlString(pXmlPublicKey);
            // RSACryptoServiceProvider.VerifyData hashes the payload bytes with SHA-256 and checks
            // the signature with PKCS#1 v1.5 padding, returning false rather than throwing on a
            // mismatch.
            return rsa.VerifyData(data, HashAlgorithm.Create("SHA256"), signature);
        }

        /// <summary>
        /// Check if the loaded license has the given right on a given domain
        /// </summary>
        /// <returns></returns>
        public bool hasRight(MbDomain pDomain)
        {
            // A domain is granted by a right equal to its UId or by any right that extends it, so
            // UId "D1" also matches the right "D1.X".
            return hasRight(pDomain.UId) || hasRightStartingWith(pDomain.UId);
        }

        /// <summary>
        /// Check if the loaded license has the given right on a given exercise
        /// </summary>
        /// <returns></returns>
        public bool hasRight(MbExercise pExercise)
        {
            // An exercise is granted when its module tag begins with a held right, or when its own
            // UId is held exactly; with right "M1", tag "M1.B" passes.
            return hasRightForModule((string)pExercise.Module["tag"]) || hasRight(pExercise.UId);
        }

        /// <summary>
        /// Check if the loaded license has the given right
        /// </summary>
        /// <returns></returns>
        private bool hasRight(string pRight)
        {
            // The license is not expired
            if (!isExpired())
            {
                // Validate the right
                if (!string.IsNullOrEmpty(pRight))
                {
                    // Exact, case-sensitive comparison over the rights array; a released license
                    // never gets here because release leaves it expired.
                    foreach (string lRight in mRights)
                    {
                        if (lRight == pRight)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    MbLogger.LogError("The asked right '" + pRight + "' is invalid");
                }
            }
            else
            {
                MbLogger.LogError("The asked right '" + pRight + "' is expired");
            }

            return false;
        }

        /// <summary>
        /// Check if the loaded license has a right that begin with a given pattern
        /// </summary>
        /// <param name="pString"></param>
        /// <returns></returns>
        private bool hasRightStartingWith(string pString)
        {
            // The license is not expired
            if (!isExpired())
            {
                // Validate the right pattern
                if (!string.IsNullOrEmpty(pString))
                {
                    // The held right must start with the argument, so held right "AB12" matches
                    // pattern "AB".
                    foreach (string lRight in mRights)
                    {
                        if (lRight.StartsWith(pString))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    MbLogger.LogError("The asked right pattern '" + pString + "' is invalid");
                }
            }
            else
            {
                MbLogger.LogError("The asked right pattern '" + pString + "' is expired");
            }

            return false;
        }

        /// <summary>
        /// Check if the licence has a right contained in the given pattern
        /// </summary>
        /// <param name="pString"></param>
        private bool hasRightForModule(string pString)
        {
            // The license is not expired
            if (!isExpired())
            {
                // Validate the right pattern
                if (!string.IsNullOrEmpty(pString))
                {
                    foreach (string lRight in mRights)
                    {
                        // Opposite direction to hasRightStartingWith: the argument must start with
                        // a held right, so tag "AB12" matches held right "AB".
                        if (pString.StartsWith(lRight))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    MbLogger.LogError("The asked right pattern '" + pString + "' is invalid");
                }
            }
            else
            {
                MbLogger.LogError("The asked right pattern '" + pString + "' is expired");
            }

            return false;
        }

        /// <summary>
        /// Reset license properties
        /// </summary>
        public void release()
        {
            mVersion = string.Empty;
            mHK = string.Empty;
            // Setting the expiration to now makes isExpired true from the next tick on, which
            // makes every rights check return false until a new decode succeeds.
            mExpirationDate = DateTime.Now;
            mLicenseeName = string.Empty;
            mLicense = string.Empty;
            mRights = new string[] { };
            mSerial = string.Empty;
            mVulcanLicense = new MbVulcanLicense();
            mDecodeResult = MbDecodeResult.DR_NONE;
        }

        /// <summary>
        /// Get license version
        /// </summary>
        public string getVersion()
        {
            return mVersion;
        }

        /// <summary>
        /// Get license hardware key
        /// </summary>
        public string getHK()
        {
            return mHK;
        }

        /// <summary>
        /// Get the licensee organization name
        /// </summary>
        public string getLicenseeName()
        {
            return mLicenseeName;
        }

        /// <summary>
        /// Get the license serial number
        /// </summary>
        public string getSerial()
        {
            return mSerial;
        }

        /// <summary>
        /// Get vulcan license created based on given information at license file
        /// </summary>
        public MbVulcanLicense getVulcanLicense()
        {
            return mVulcanLicense;
        }

        /// <summary>
        /// Get the expiration date of the current loaded license
        /// </summary>
        public DateTime getExpirationDate()
        {
            return mExpirationDate;
        }

        /// <summary>
        /// Check if the license is expired
        /// </summary>
        public bool isExpired()
        {
            return mExpirationDate < DateTime.Now;
        }

        //==============================================================================
        // PROTECTED
        //==============================================================================
        /// <summary>
        /// Get DateTime object from timestamp from javascript implementation
        /// </summary>
        protected DateTime getDateTimeFromTimestamp(int pTimeStamp)
        {
            // The argument is already in seconds; internalDecode divides the millisecond value by
            // 1000 before calling.
            return MbDateTime.Local(Convert.ToInt32(pTimeStamp));
        }

        /// <summary>
        /// Decode base64 string
        /// </summary>
        protected string decodeBase64(string pBase64String)
        {
            // Base64 text is turned into bytes, and those bytes are read back as UTF-8 text.
            return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(pBase64String));
        }
    }
}
