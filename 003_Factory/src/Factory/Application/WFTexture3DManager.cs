/*
 * Builds a 3D texture of concentric colored rings around the cube's vertical axis, the ring edges
 * wobbling with angle and depth. Generate first returns a match from a static in-memory cache,
 * then tries a binary pixel file named after the wood type, and only otherwise computes the voxels
 * from a random tint per ring and a seamless random displacement map. Each texture it builds is
 * queued into the cache, which keeps the two newest. Wood type plays no part in the cache match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Quarevo.Tools;
using Quarevo.Logger;
namespace Factory.Application
{
public class WFTexture3DManager
{
/// <summary>
/// Shared by every Generate call; insertion order is eviction order.
/// </summary>
protected static Queue<WFCache> msCache = new Queue<WFCache>();
protected static readonly int C_MAX_CACHE_SIZE = 2;
/// <summary>
/// Generation parameters for one texture, also used as the cache key although only three fields
/// take part in matching.
/// </summary>
public class WFContext
{
    public static readonly int C_DEFAULT_CIRCLE_QUANTITY = 64;
    public static readonly float C_DEFAULT_CIRCLE_MIN_COLOR_FACTOR = 0.9f;
    public static readonly float C_DEFAULT_CIRCLE_MAX_COLOR_FACTOR = 1.0f;
    /// <summary>
    /// Seeds lie in [0, amplitude) and each subdivision pass adds an offset within plus or minus
    /// half of it; the pass count sets the map side to 2 * 2^passes, 4 for the default 1.
    /// </summary>
    public static readonly float C_DEFAULT_CIRCLE_DISPLACEMENT_AMPLITUDE = 0.03f;
    public static readonly int C_DEFAULT_CIRCLE_DISPLACEMENT_STEP_QUANTITY = 1;
    public Color mHeartColor;
    public Color mMainColor;
    /// <summary>
    /// Fraction of rings, from the centre out, that take the heart color: with 64 rings and 0.25,
    /// ring i qualifies while (i+1)/64 &lt;= 0.25, so rings 0 to 15.
    /// </summary>
    public float mNormalizedHeartRadius;
    public int mCircleQuantity ;
    public float mCircleMinColorFactor;
    public float mCircleMaxColorFactor;
    public float mCircleDisplacementAmplitude;
    public int mCircleDisplacementStepQuantity;
    public int mWidth;
    public int mHeight;
    public int mDepth;
    public WFContext(Color pHeartColor, float pNormalizedHeartRadius, Color pMainColor)
    {
        this.mHeartColor = pHeartColor;
        this.mNormalizedHeartRadius = pNormalizedHeartRadius;
        this.mMainColor = pMainColor;
        this.mCircleQuantity = C_DEFAULT_CIRCLE_QUANTITY;
        this.mCircleMinColorFactor = C_DEFAULT_CIRCLE_MIN_COLOR_FACTOR;
        this.mCircleMaxColorFactor = C_DEFAULT_CIRCLE_MAX_COLOR_FACTOR;
        this.mCircleDisplacementAmplitude = C_DEFAULT_CIRCLE_DISPLACEMENT_AMPLITUDE;
        this.mCircleDisplacementStepQuantity = C_DEFAULT_CIRCLE_DISPLACEMENT_STEP_QUANTITY;
        mWidth = WFConstants.C_BILLONS_TEXTURE_WIDTH;
        mHeight = WFConstants.C_BILLONS_TEXTURE_HEIGHT;
        mDepth = WFConstants.C_BILLONS_TEXTURE_DEPTH;
    }

    /// <summary>
    /// The copy is rebuilt from the constructor arguments alone, so ring or size fields changed
    /// after construction are at their defaults in the copy.
    /// </summary>
    public WFContext clone()
    {
        return new WFContext(mHeartColor, mNormalizedHeartRadius, mMainColor);
    }

    /// <summary>
    /// Exact match on heart color, heart radius and main color, the same three fields clone keeps;
    /// pA must not be null.
    /// </summary>
    public bool isEqual(WFContext pA)
    {
        if(pA.mHeartColor.Equals(mHeartColor) && pA.mNormalizedHeartRadius.Equals(mNormalizedHeartRadius) && pA.mMainColor.Equals(mMainColor))
            return true;
        return false;
    }
}
public class WFCache
{
    public WFContext mContext;
    public Texture3D mTexture3D;
    public WFCache(WFContext pContext, Texture3D pTexture3D)
    {
        this.mContext = pContext;
        this.mTexture3D = pTexture3D;
    }
}

public static Texture3D Generate(WFContext pContext, WFBillonParameters.WFWoodType pWoodType)
{
    return Generate(pContext, pWoodType, false);
}
/// <summary>
/// pForceRegeneration skips both the memory cache and the file and always generates; the result is
/// still cached.
/// </summary>
public static Texture3D Generate(WFContext pContext, WFBillonParameters.WFWoodType pWoodType, bool pForceRegeneration)
{
    if (!pForceRegeneration)
    {
        foreach (WFCache cache in msCache)
        {
            if (cache.mContext.isEqual(pContext))
            {
                MbLogger.LogInfo("Getting texture " + pWoodType + " from regular cache");
                return cache.mTexture3D;
            }
        }

        if (MbUtilities.ExistsFile(MbUtilities.GetAssetsDirectory() + WFConstants.C_BILLONS_TEXTURE_FOLDER + pWoodType + WFConstants.C_BILLONS_TEXTURE_BIN_EXT))
        {
            MbLogger.LogInfo("Building texture " + pWoodType + " from file cache");
            Texture3D tmpTex = BuildEmptyTexture(pContext);
            // If reading or converting fails, the error is logged and the texture is still
            // applied, cached and returned without the file's pixels.
            try
            {
                tmpTex.SetPixels(MbUtilities.ConvertByteArrayToColorArray(MbUtilities.ReadFileContentAsByteArray(MbUtilities.GetAssetsDirectory() + WFConstants.C_BILLONS_TEXTURE_FOLDER + pWoodType + WFConstants.C_BILLONS_TEXTURE_BIN_EXT)));
            }
            catch (Exception e) { MbLogger.LogError("Fail to generate texture " + pWoodType + ": " + e.ToString()); }
            tmpTex.Apply();
            AddAndManageInternalTextureCache(pContext, tmpTex);
            return tmpTex;
        }
    }
    MbLogger.LogInfo("Generating texture " + pWoodType + " on the fly");

    //calculate min and max color factor in circle
    float[] circleColorFactors = new float[pContext.mCircleQuantity];
    // With the defaults 0.9 to 1.0 each ring is darkened by up to 10 percent; Color times float
    // scales alpha too.
    for(int i=0; i<pContext.mCircleQuantity; ++i) { circleColorFactors[i] = MbRandom.Range(pContext.mCircleMinColorFactor, pContext.mCircleMaxColorFactor);}

    //build circle color palette
    Color[] circleColors = new Color[pContext.mCircleQuantity];
    for(int i=0; i<pContext.mCircleQuantity; ++i)
    {
        // Ring i ends at (i+1)/N, e.g. N = 64, i = 0 gives 0.015625, compared against the heart
        // radius.
        float normalizedDistance = ((float)(i+1) / pContext.mCircleQuantity);
        float circleColorFactor = circleColorFactors[i];
        if(normalizedDistance <= pContext.mNormalizedHeartRadius)
        {
            circleColors[i] = pContext.mHeartColor * circleColorFactor;
        }
        else
        {
            circleColors[i] = pContext.mMainColor * circleColorFactor;
        }
    }

    //generate displacement map
    int nbPass = pContext.mCircleDisplacementStepQuantity;
    int rootSampleDimension = 2;
    float[] rootDisplacement = new float[rootSampleDimension * rootSampleDimension];
    for(int i=0; i<rootSampleDimension; ++i)
        for(int j=0; j<rootSampleDimension; ++j)
        {
            rootDisplacement[i * rootSampleDimension + j] = UnityEngine.Random.value * pContext.mCircleDisplacementAmplitude;
        }

    int displacementMapDimension = 1;
    float[] displacementMap = GenerateDisplacementMap2D(nbPass, rootDisplacement, rootSampleDimension, pContext.mCircleDisplacementAmplitude, out displacementMapDimension);

    Vector3 billonCenter = new Vector3(0.5f, 0.5f, 0.5f);

    //generate color matrix (using displacement map)
    Color[] pixels = new Color[pContext.mWidth * pContext.mHeight * pContext.mDepth];
    for(int d=0; d<pContext.mDepth; d++)
    {
        Vector2 localBillonCenter = new Vector2(billonCenter.x, billonCenter.y);
        // 0.5 is the centre-to-face distance mapped onto the full ring range; voxels towards the
        // corners, up to about 0.707 away, clamp to the last ring.
        float maxSliceDistance = 0.5f;
        for(int h=0; h<pContext.mHeight; h++)
        {
            for(int w=0; w<pContext.mWidth; w++)
            {
                // x varies fastest, then y, then depth, the order Texture3D.SetPixels expects.
                int pixelIndex = (int)((d * pContext.mWidth * pContext.mHeight) + (h * pContext.mWidth) + w);
                // Each axis is scaled to [0, 1], so every dimension must be at least 2 for these
                // divisions to be finite.
                Vector3 localPixelPosition = new Vector3((float)w / (pContext.mWidth - 1), (float)h / (pContext.mHeight - 1), (float)d / (pContext.mDepth - 1));
                Vector2 newProjectedCenterForTransformations = new Vector2(localPixelPosition.x - billonCenter.x, localPixelPosition.y - billonCenter.y);
                Vector2 newProjectedCenterForTransformationsNormalized = newProjectedCenterForTransformations / Vector2.Distance(Vector2.zero, newProjectedCenterForTransformations);
                // Acos gives [0, pi]; points below the centre are mirrored to 2pi minus that, e.g.
                // direction (0, -1): pi/2 becomes 3pi/2.
                float projectedCenterAngle = Mathf.Acos(newProjectedCenterForTransformationsNormalized.x);
                if(newProjectedCenterForTransformationsNormalized.y < 0)
                    projectedCenterAngle = Mathf.PI + (Mathf.PI - projectedCenterAngle);
                // Angle fraction and depth become map coordinates, so the wobble varies around the
                // circumference and through the depth.
                Vector2 localCoordinates = new Vector2(projectedCenterAngle / (Mathf.PI * 2), localPixelPosition.z);
                // A coordinate of exactly 1, as at the last depth slice, is nudged below 1 so the
                // tile index stays under the map side.
                if(localCoordinates.x == 1)
                    localCoordinates.x -= 0.000001f;
                if(localCoordinates.y == 1)
                    localCoordinates.y -= 0.000001f;
                // E.g. map side 4 and x = 0.6: tile 2, position inside the tile (0.6 % 0.25) /
                // 0.25 = 0.4.
                int startTileI = (int)(localCoordinates.x * displacementMapDimension);
                int startTileJ = (int)(localCoordinates.y * displacementMapDimension);
                Vector2 localTileCoordinates = new Vector2((localCoordinates.x %  (1.0f / displacementMapDimension)) / (1.0f / displacementMapDimension),  (localCoordinates.y %  (1.0f / displacementMapDimension)) / (1.0f / displacementMapDimension));
                int localTileCoordinateIndex_0_0_i = startTileI;
                int localTileCoordinateIndex_0_0_j = startTileJ;
                int localTileCoordinateIndex_X_0_i = startTileI + 1;
                int localTileCoordinateIndex_X_0_j = startTileJ;
                int localTileCoordinateIndex_0_X_i = startTileI;
                int localTileCoordinateIndex_0_X_j = startTileJ + 1;
                int localTileCoordinateIndex_X_X_i = startTileI + 1;
                int localTileCoordinateIndex_X_X_j = startTileJ + 1;
                // Neighbours past the last tile wrap to tile 0, so angle 2pi joins angle 0 without
                // a seam.
                if(localTileCoordinateIndex_X_0_i >= displacementMapDimension)
                    localTileCoordinateIndex_X_0_i = 0;
                if(localTileCoordinateIndex_0_X_j >= displacementMapDimension)
                    localTileCoordinateIndex_0_X_j = 0;
                if(localTileCoordinateIndex_X_X_i >= displacementMapDimension)
                    localTileCoordinateIndex_X_X_i = 0;
                if(localTileCoordinateIndex_X_X_j >= displacementMapDimension)
                    localTileCoordinateIndex_X_X_j = 0;
                float cornerValueDisplacement_0_0 = displacementMap[localTileCoordinateIndex_0_0_j * displacementMapDimension + localTileCoordinateIndex_0_0_i];
                float cornerValueDisplacement_X_0 = displacementMap[localTileCoordinateIndex_X_0_j * displacementMapDimension + localTileCoordinateIndex_X_0_i];
                float cornerValueDisplacement_0_X = displacementMap[localTileCoordinateIndex_0_X_j * displacementMapDimension + localTileCoordinateIndex_0_X_i];
                float cornerValueDisplacement_X_X = displacementMap[localTileCoordinateIndex_X_X_j * displacementMapDimension + localTileCoordinateIndex_X_X_i];
                // Each weight is 1 minus the distance to that corner, normalised by their sum
                // below: at a corner its weight is 1 and the opposite one about -0.414; at (0.5,
                // 0.5) all four are equal and the result is the plain average.
                float weight_0_0 = 1.0f - Mathf.Sqrt((Mathf.Pow(localTileCoordinates.x - 0.0f, 2) + Mathf.Pow(localTileCoordinates.y - 0.0f, 2)));
                float weight_X_0 = 1.0f - Mathf.Sqrt((Mathf.Pow(localTileCoordinates.x - 1.0f, 2) + Mathf.Pow(localTileCoordinates.y - 0.0f, 2)));
                float weight_0_X = 1.0f - Mathf.Sqrt((Mathf.Pow(localTileCoordinates.x - 0.0f, 2) + Mathf.Pow(localTileCoordinates.y - 1.0f, 2)));
                float weight_X_X = 1.0f - Mathf.Sqrt((Mathf.Pow(localTileCoordinates.x - 1.0f, 2) + Mathf.Pow(localTileCoordinates.y - 1.0f, 2)));
                float weight = (cornerValueDisplacement_0_0 * weight_0_0 + cornerValueDisplacement_X_0 * weight_X_0 + cornerValueDisplacement_0_X * weight_0_X + cornerValueDisplacement_X_X * weight_X_X) / (weight_0_0 + weight_X_0 + weight_0_X + weight_X_X);
                float distance = Vector2.Distance(new Vector2(localPixelPosition.x, localPixelPosition.y), localBillonCenter);
                // Scales the radius by 1 - 2 * weight: distance 0.25 and weight 0.02 give 0.24;
                // negative map values push a voxel outward.
                distance = distance - weight * distance / maxSliceDistance;
                // E.g. 0.24 / 0.5 * 64 = 30.72, ring 30, then clamped into [0, N - 1].
                int circleIndex = (int)(distance / maxSliceDistance * pContext.mCircleQuantity);
                if(circleIndex >= pContext.mCircleQuantity) circleIndex = pContext.mCircleQuantity - 1;
                if(circleIndex < 0) circleIndex = 0;
                pixels[pixelIndex] = circleColors[circleIndex];
            }
        }
    }

    Texture3D gTex = BuildEmptyTexture(pContext);
    gTex.SetPixels(pixels);
    gTex.Apply();
    AddAndManageInternalTextureCache(pContext, gTex);
    return gTex;
}

protected static Texture3D BuildEmptyTexture(WFContext pContext)
{
    return new Texture3D(pContext.mWidth, pContext.mHeight, pContext.mDepth, TextureFormat.RGBA32, false);
}

protected static void AddAndManageInternalTextureCache(WFContext pContext, Texture3D pTexture3D)
{
    // Stores a clone so later changes to the caller's context leave the key alone, then drops from
    // the front until at most two remain.
    msCache.Enqueue(new WFCache(pContext.clone(), pTexture3D));
    while (msCache.Count > C_MAX_CACHE_SIZE)
    {
        msCache.Dequeue();
    }
}

/// <summary>
/// Each pass doubles the side of a periodic square grid, filling new points with the average of
/// four neighbours plus an offset in [-a/2, a/2) divided by pass + 1, indices wrapping at the
/// edges. Output side is pSeedSide * 2^pNbPasses; pSeeds needs pSeedSide squared values and is
/// copied, not changed.
/// </summary>
protected static float[] GenerateDisplacementMap2D(int pNbPasses, float[] pSeeds, int pSeedSide, float pDisplacementAmplitude, out int pMapSide)
{
    int rootSideLength = pSeedSide;
    float[] rootDisplacement = new float[rootSideLength * rootSideLength];
    Array.Copy(pSeeds, rootDisplacement, rootSideLength * rootSideLength);
    for(int i=0; i<pNbPasses; i++)
    {
        int targetSideLength = rootSideLength * 2;
        float[] targetDisplacement = new float[targetSideLength * targetSideLength];

        //copy root samples to the even positions of the next resolution
        for(int ri=0; ri<rootSideLength; ri++)
        {
            for(int rj=0; rj<rootSideLength; rj++)
            {
                // Root sample (ri, rj) lands at row 2ri, column 2rj; e.g. side 2 to 4, (1, 0) goes
                // to index 8.
                int targetIndex = ri * 2 * targetSideLength + rj * 2;
                targetDisplacement[targetIndex] = rootDisplacement[ri * rootSideLength + rj];
            }
        }

        //cell centers from the four surrounding corners
        for(int ri=0; ri<rootSideLength; ri++)
        {
            for(int rj=0; rj<rootSideLength; rj++)
            {
                int cornerIndex = ri * 2 * targetSideLength + rj * 2;
                int columnL = rj * 2;
                int rowU = ri * 2;
                int columnR = (rj + 1) * 2;
                int rowD = (ri + 1) * 2;
                if(columnR >= targetSideLength)
                    columnR = 0;
                if(rowD >= targetSideLength)
                    rowD = 0;
                float valueUL = targetDisplacement[rowU * targetSideLength + columnL];
                float valueUR = targetDisplacement[rowU * targetSideLength + columnR];
                float valueDL = targetDisplacement[rowD * targetSideLength + columnL];
                float valueDR = targetDisplacement[rowD * targetSideLength + columnR];
                float randomComponent = ((-pDisplacementAmplitude / 2.0f) + UnityEngine.Random.value * pDisplacementAmplitude);
                // Cell centre (2ri+1, 2rj+1) sits at cornerIndex + side + 1.
                targetDisplacement[cornerIndex + targetSideLength + 1] = (valueUL + valueUR + valueDL + valueDR) / 4.0f + randomComponent * 1.0f / (i + 1);
            }
        }

        //points between two horizontal corners
        for(int ri=0; ri<rootSideLength; ri++)
        {
            for(int rj=0; rj<rootSideLength; rj++)
            {
                int cornerIndex = ri * 2 * targetSideLength + rj * 2;
                int centerColumn = rj * 2 + 1;
                // rowU is the centre row of the cell above, wrapping to side - 1 on the first row.
                int rowU = ri * 2 - 1;
                int row = ri * 2;
                int columnL = rj * 2;
                int columnR = (rj + 1) * 2;
                if(rowU < 0)
                    rowU = targetSideLength - 1;
                if(columnR >= targetSideLength)
                    columnR = 0;
                float valueC = targetDisplacement[(row + 1) * targetSideLength + centerColumn];
                float valueU = targetDisplacement[rowU * targetSideLength + centerColumn];
                float valueL = targetDisplacement[row * targetSideLength + columnL];
                float valueR = targetDisplacement[row * targetSideLength + columnR];
                float randomComponent = ((-pDisplacementAmplitude / 2.0f) + UnityEngine.Random.value * pDisplacementAmplitude);
                // Edge point (2ri, 2rj+1) averages its left and right corners with the centres
                // below and above, so the centre pass must run first.
                targetDisplacement[cornerIndex + 1] = (valueC + valueU + valueL + valueR) / 4.0f + randomComponent * 1.0f / (i + 1);
            }
        }

        //points between two vertical corners
        for(int ri=0; ri<rootSideLength; ri++)
        {
            for(int rj=0; rj<rootSideLength; rj++)
            {
                int cornerIndex = ri * 2 * targetSideLength + rj * 2;
                int centerRow = ri * 2 + 1;
                int row = ri * 2;
                int column = rj * 2;
                int columnL = rj * 2 - 1;
                int rowD = (ri + 1) * 2;
                if(columnL < 0)
                    columnL = targetSideLength - 1;
                if(rowD >= targetSideLength)
                    rowD = 0;
                float valueD = targetDisplacement[rowD * targetSideLength + column];
                float valueC = targetDisplacement[row * targetSideLength + column];
                float valueL = targetDisplacement[centerRow * targetSideLength + columnL];
                float valueR = targetDisplacement[centerRow * targetSideLength + column + 1];
                float randomComponent = ((-pDisplacementAmplitude / 2.0f) + UnityEngine.Random.value * pDisplacementAmplitude);
                // Edge point (2ri+1, 2rj) averages the corners above and below with the centres
                // left and right, columnL wrapping to side - 1.
                targetDisplacement[cornerIndex + targetSideLength] = (valueD + valueC + valueL + valueR) / 4.0f + randomComponent * 1.0f / (i + 1);
            }
        }
        rootDisplacement = new float[targetSideLength * targetSideLength];
        Array.Copy(targetDisplacement, rootDisplacement, targetSideLength * targetSideLength);
        rootSideLength = targetSideLength;
    }
    pMapSide = rootSideLength;
    return rootDisplacement;
}
}
}
