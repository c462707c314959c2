using System;
using System.Text.RegularExpressions;

namespace Quarevo.Vulcan.Object
{
    /**
     * This class validates JSON values.
     */
    public class MbValidator
    {
        /**
         * This method validates a string.
         */
        public static string String(string pValue)
        {
            // Null becomes an empty string so callers never get null.
            if (pValue == null)
            {
                return string.Empty;
            }
            return pValue;
        }

        /**
         * This method validates a pin value.
         */
        public static string Pin(string pValue)
        {
            // Exactly four ASCII digits, for example "0420"; "420" and "04201" fail.
            Regex regex = new Regex("^([0-9]{4})$");
            if (regex.Match(String(pValue)).Success)
            {
                return pValue;
            }
            throw new Exception("Validator.PIN: validation failed on " + String(pValue));
        }
    }
}
