/*
 * Holds a byte RGBA color that can be written to and read from JSON, and offers static tests that
 * compare two Color32 values channel by channel. Each test takes the absolute difference of each
 * channel and checks it against a tolerance. The tolerance is either one byte for all channels or
 * a separate value per channel in a Color32. The Fast variants skip alpha, and cmpColorsExFast
 * looks only at red.
 */
using System;
using UnityEngine;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;


namespace Quarevo.Rendering
{
    /// <summary>
    /// Only the constructors, subclasses or parseJson can change the channels, because the setters
    /// are protected.
    /// </summary>
    public class MbColorRGBA : MbJsonableClass
    {
        public byte R { get; protected set; }
        public byte G { get; protected set; }
        public byte B { get; protected set; }
        public byte A { get; protected set; }

        public MbColorRGBA(byte pR, byte pG, byte pB, byte pA)
        {
            R = pR;
            G = pG;
            B = pB;
            A = pA;
        }

        /// <summary>
        /// Defaults to opaque white, with all four channels at 255.
        /// </summary>
        public MbColorRGBA() : this(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue)
        {}

        public Color32 toColor32()
        {
            return new Color32(R, G, B, A);
        }

        public Color toColor()
        {
            // Relies on Unity's implicit Color32-to-Color conversion, which scales each byte by
            // 1/255, so 128 becomes about 0.502.
            return toColor32();
        }

        protected override JSONClass toJson(JSONClass pJson)
        {
            // Each byte is widened to int so each channel is stored as a plain JSON number under
            // its one-letter tag.
            pJson.Add(TAG_R, new JSONData(Convert.ToInt32(R)));
            pJson.Add(TAG_G, new JSONData(Convert.ToInt32(G)));
            pJson.Add(TAG_B, new JSONData(Convert.ToInt32(B)));
            pJson.Add(TAG_A, new JSONData(Convert.ToInt32(A)));
            return pJson;
        }

        protected override void parseJson(JSONClass pJson)
        {
            // Convert.ToByte throws OverflowException for values outside 0 to 255, so a stored 300
            // or -1 makes parsing fail instead of wrapping.
            R = Convert.ToByte(pJson[TAG_R].AsInt);
            G = Convert.ToByte(pJson[TAG_G].AsInt);
            B = Convert.ToByte(pJson[TAG_B].AsInt);
            A = Convert.ToByte(pJson[TAG_A].AsInt);
        }

        private const string TAG_R = "r";
        private const string TAG_G = "g";
        private const string TAG_B = "b";
        private const string TAG_A = "a";
    }

    public class MbColorTools
    {
        /// <summary>
        /// Passes only when every channel differs by at most its own tolerance, inclusive. The byte
        /// channels are subtracted as ints, so no wrap occurs. Example: (10,20,30,255) against
        /// (12,20,27,255) with tolerance (3,3,3,0) gives differences 2,0,3,0 and returns true.
        /// </summary>
        public static bool compareColors( Color32 pA, Color32 pB, Color32 pEpsilon )
        {
            // Using: http://www.tek.com/support/faqs/what-algorithm-used-dgflcl-test-limits in tek, option Fail +/= Ext Band
            return ( ( System.Math.Abs( pA.r - pB.r ) <= pEpsilon.r ) &&
                     ( System.Math.Abs( pA.g - pB.g ) <= pEpsilon.g ) &&
                     ( System.Math.Abs( pA.b - pB.b ) <= pEpsilon.b ) &&
                     ( System.Math.Abs( pA.a - pB.a ) <= pEpsilon.a ) );
        }

        /// <summary>
        /// Same inclusive test as above, but one tolerance applies to all four channels.
        /// </summary>
        public static bool compareColors(Color32 pA, Color32 pB, byte pEpsilon)
        {
            // Using: http://www.tek.com/support/faqs/what-algorithm-used-dgflcl-test-limits in tek, option Fail +/= Ext Band
            return ((System.Math.Abs(pA.r - pB.r) <= pEpsilon) &&
                     (System.Math.Abs(pA.g - pB.g) <= pEpsilon) &&
                     (System.Math.Abs(pA.b - pB.b) <= pEpsilon) &&
                     (System.Math.Abs(pA.a - pB.a) <= pEpsilon));
        }

        /// <summary>
        /// Requires an exact match on all four channels, which is the same as a zero tolerance.
        /// </summary>
        public static bool compareColors( Color32 pA, Color32 pB )
        {
            // Using: http://www.tek.com/support/faqs/what-algorithm-used-dgflcl-test-limits in tek, option Fail +/= Ext Band
            return ( ( System.Math.Abs( pA.r - pB.r ) == 0 ) &&
                     ( System.Math.Abs( pA.g - pB.g ) == 0 ) &&
                     ( System.Math.Abs( pA.b - pB.b ) == 0 ) &&
                     ( System.Math.Abs( pA.a - pB.a ) == 0 ) );
        }

        /// <summary>
        /// Same tolerance test as compareColors, but alpha is ignored, so colors that differ only
        /// in transparency still match.
        /// </summary>
        public static bool compareColorsFast(Color32 pA, Color32 pB, Color32 pEpsilon)
        {
            // Using: http://www.tek.com/support/faqs/what-algorithm-used-dgflcl-test-limits in tek, option Fail +/= Ext Band
            return ((System.Math.Abs(pA.r - pB.r) <= pEpsilon.r) &&
                     (System.Math.Abs(pA.g - pB.g) <= pEpsilon.g) &&
                     (System.Math.Abs(pA.b - pB.b) <= pEpsilon.b));
        }

        public static bool compareColorsFast(Color32 pA, Color32 pB, byte pEpsilon)
        {
            // Using: http://www.tek.com/support/faqs/what-algorithm-used-dgflcl-test-limits in tek, option Fail +/= Ext Band
            return ((System.Math.Abs(pA.r - pB.r) <= pEpsilon) &&
                     (System.Math.Abs(pA.g - pB.g) <= pEpsilon) &&
                     (System.Math.Abs(pA.b - pB.b) <= pEpsilon));
        }

        public static bool compareColorsFast(Color32 pA, Color32 pB )
        {
            // Using: http://www.tek.com/support/faqs/what-algorithm-used-dgflcl-test-limits in tek, option Fail +/= Ext Band
            return ( ( System.Math.Abs( pA.r - pB.r ) == 0 ) &&
                     ( System.Math.Abs( pA.g - pB.g ) == 0 ) &&
                     ( System.Math.Abs( pA.b - pB.b ) == 0 ) );
        }

        /// <summary>
        /// Compares only the red channel for exact equality and ignores green, blue and alpha.
        /// </summary>
        public static bool cmpColorsExFast( Color32 pA, Color32 pB )
        {
            return ( System.Math.Abs( pA.r - pB.r ) == 0 );
        }

    }
}
