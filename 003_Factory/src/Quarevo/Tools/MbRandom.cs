/*
 * Wraps Unity's random generator for uniform ranges and normally distributed samples, and defines
 * a resource-file helper that picks the first file with a given extension in a folder. The
 * Gaussian overloads build on one another: the plain one makes a standard normal value, the second
 * scales and shifts it, and the third resamples until it falls inside bounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Quarevo.Tools
{



    public class MbRandom
    {




        //*******************************************************************
        public static float Range ( float pMin, float pMax )
        //*******************************************************************
        {
            return UnityEngine.Random.Range(pMin, pMax);
        }

        //*******************************************************************
        public static int Range(int pMin, int pMax)
        //*******************************************************************
        {
            // Unity's integer Range excludes its upper bound, so adding 1 makes pMax reachable:
            // Range(1, 6) calls Unity with (1, 7) and returns 1 to 6.
            return UnityEngine.Random.Range(pMin, pMax + 1);
        }

        //*******************************************************************
        public static float NextGaussian ()
        //*******************************************************************
        {
            float u, v, S;

            do
            {
                // Polar method: draws a point in the square [-1, 1] x [-1, 1] and rejects it if it
                // lies outside the unit circle or at the origin, where Log(S) would be undefined.
                u = 2.0f * UnityEngine.Random.Range(0.0f, 1.0f) - 1.0f;
                v = 2.0f * UnityEngine.Random.Range(0.0f, 1.0f) - 1.0f;
                S = u * u + v * v;
            }
            while( S >= 1.0f || S == 0.0f );
    
            // For u = 0.5 and v = 0.5, S = 0.5; -2 * ln(0.5) / 0.5 is about 2.77, its root about
            // 1.66, so the result is about 0.83. The v-based second value is discarded.
            S = Mathf.Sqrt( -2.0f * Mathf.Log(S) / S );
    
            return u * S;
        }
        
        //*******************************************************************
        public static float NextGaussian ( float pMu, float pSigma )
        //*******************************************************************
        {
           return pMu + NextGaussian() * pSigma;
        }

        //*******************************************************************
        public static float NextGaussian ( float pMu, float pSigma, float pMin, float pMax )
        //*******************************************************************
        {
            float x;

            do
            {
                // Redraws until x lies in [pMin, pMax], bounds included; with pMin greater than
                // pMax no value can pass and the loop does not end.
                x = NextGaussian(pMu, pSigma);
            }
            while( x < pMin || x > pMax );

            return x;
        }
    }





////////////////////////////////////////////////////////////////////////
public class MbResFile
////////////////////////////////////////////////////////////////////////
{
    // File name
    public string FileName
    {
        // Getter
        get; 
        // Setter (protected)
        protected set;
    }
    // Extension filter
    protected string mExtension;
    // Folder
    protected string mFolder;
    
    // Constructor
    //*******************************************************************
    public MbResFile( string pExtension, string pFolder )
    //*******************************************************************
    {
        FileName = string.Empty;
        mExtension = pExtension;
        mFolder = pFolder;

        // Build the path
        string lCompleteFolderPath = MbUtilities.GetCustomAssetsDirectory () + pFolder;

        // Check if pFolder is a complete path
        if ((pFolder.Length > 1) && (pFolder[1] == ':'))
        {
            // A second character of ':' marks a drive-letter path such as C:\data, which is used
            // as is instead of under the custom assets directory.
            lCompleteFolderPath = pFolder;
        }
 
        // Check if the directory exists
        if (MbUtilities.ExistsFolder (lCompleteFolderPath) == true)
        {
            // Find a valid file
            List<string> lFiles = MbUtilities.ListFilesFromFolder( lCompleteFolderPath, pExtension, false);
            // Select the first file found
            if (lFiles.Count > 0)
            {
                // Use the first file
                FileName = lFiles[0];
            }
        }
    }
    
    // Checks if the class is valid
    //*******************************************************************
    public bool isValid()
    //*******************************************************************
    {
        // True only when the constructor found a matching file, since FileName stays empty
        // otherwise.
        return FileName.Length > 0;
    }
}

}
