/*
 * Defines bit-flag result codes as static long fields and maps a value back to a field name
 * through reflection. GetValueName scans the public fields and uses CheckIfContains, a bitwise
 * AND, to return the first long field that shares a bit with the given value.
 */
using System;
using System.Reflection;

namespace Factory.Analyzer
{
    public class WFAnalyserResultsCode
    {
        /// <summary>
        /// Zero-valued fields (this one and the reserved IDs below) can never pass CheckIfContains,
        /// because x &amp; 0 is always 0, so GetValueName never returns their names.
        /// </summary>
        public static readonly long WF_RC_NOTHING                               = 0;
        public static readonly long WF_RC_WRONG_CUT_DIRECTION                   = 1 << 1;
        public static readonly long WF_RC_CHANGING_CUT_DIRECTION                = 1 << 2;
        public static readonly long WF_RC_CLAWS_CUTTING                         = 1 << 3;
        public static readonly long WF_RC_CLAWS_CUTTING_TRY_WEAK                = 1 << 4;
        public static readonly long WF_RC_CANT_USE_CAISSON_WHILE_CUTTING        = 1 << 5;
        public static readonly long WF_RC_CANT_CUT_WHILE_BLADE_GUIDE_DOWN       = 1 << 6;
        public static readonly long WF_RC_MUST_SHIFT_CAISSON_AFTER_SAW          = 1 << 7;
        public static readonly long WF_RC_RESERVED_ID1                          = 0;
        public static readonly long WF_RC_RESERVED_ID2                          = 0;
        public static readonly long WF_RC_RESERVED_ID3                          = 0;
        public static readonly long WF_RC_RESERVED_ID4                          = 0;


        public static String GetValueName(long pValue)
        {
            // Only one name comes back even when pValue combines several flags: the first match in
            // the order GetFields yields the fields. A value of 0 matches nothing and gives
            // String.Empty.
            foreach(FieldInfo lField in typeof(WFAnalyserResultsCode).GetFields())
            {
                // If any bit of the current value is in the given one
                if (lField.FieldType == typeof(long) && CheckIfContains(pValue, (long)lField.GetValue(null)))
                {
                    return lField.Name; 
                }
            }
            return String.Empty;
        }

        public static bool CheckIfContains(long pValue, long pContainedValue)
        {
            // Example: 6 & 4 = 4 gives true, while 6 & 8 = 0 gives false.
            return (pValue & pContainedValue) != 0;
        }
    }
}
