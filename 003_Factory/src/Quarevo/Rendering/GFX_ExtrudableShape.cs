/*
 * Turns a two-colour shape image into a flat mesh on its own GameObject. The protected constructor
 * sets up the object, material, mesh filter, collider and blink component, and the public
 * constructors then call extrude. Unless pixels were supplied, extrude reduces the shape texture
 * to shape and background colours. It then traces the shape's edge pixels into a chain of points
 * centred on the origin, scaled to mShapeSize and made clockwise per MbGeometryTools, and hands
 * that chain to a new TriangulatorType. Shape pixels are indexed with the colour texture's width
 * and height, so both images must have the same dimensions.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using static Quarevo.Rendering.MbConstants;
using static Quarevo.Rendering.MbExtrusionConstants;

namespace Quarevo.Rendering
{

    /// <summary>
    /// Generic over the triangulator so that extrude can create one with new(); subclasses reach
    /// all state through the protected fields, which extrude and extractShapeBoundary read after
    /// the constructor has filled them.
    /// </summary>
    public class MbExtrudableShape<TriangulatorType> where TriangulatorType : MbITriangulator, new()
    {

        /// <summary>
        /// Source of the texture dimensions and of mColorPixels, and the material's main texture.
        /// </summary>
        protected Texture2D mColorTexture;
        protected Texture2D mShapeTexture;

        /// <summary>
        /// Taken from the colour texture; extractShapeBoundary uses them to index mShapePixels as a
        /// row-major array (index = y * width + x).
        /// </summary>
        protected int mTextureHeight;
        protected int mTextureWidth;

        /// <summary>
        /// x spans the texture width and z its height; the whole vector is also passed to the
        /// triangulator.
        /// </summary>
        protected Vector3 mShapeSize;
        protected Color32 mMeshBaseColor;
        protected Color32 mMeshBlinkColor;

        protected string mName;
        protected GameObject mObject;

        /// <summary>
        /// Row-major pixels holding only C_SHAPE_COLOR or C_BACKGROUND_COLOR once extrude has
        /// classified them, or an array supplied ready-made through the copy constructor.
        /// </summary>
        protected Color32[] mShapePixels;
        /// <summary>
        /// CPU copy of the colour texture, read once in the constructor; a subclass draws into it
        /// and uploads it back.
        /// </summary>
        protected Color32[] mColorPixels;

        /// <summary>
        /// World size of one texel, e.g. a 10-unit-wide shape on a 200-pixel texture gives x =
        /// 0.05; y is always 0.
        /// </summary>
        protected Vector3 mPixelSize;

        protected MbBlinkingComponent mBlinkComponent;

        /// <summary>
        /// Fraction of marked edge pixels the walk must have visited before a dead end ends it;
        /// below this it backtracks through the recovery list.
        /// </summary>
        protected static readonly float C_BOUNDARY_EXPLORATION_THRESHOLD = .9f;
        /// <summary>
        /// Cap on the recovery list; it also sets how many steps the emitted boundary points lag
        /// behind the walk.
        /// </summary>
        protected static readonly int C_MAX_RECOVERY_POINTS = 20;


        /// <summary>
        /// Builds a new GameObject on the same Texture2D objects, size and colours as pShape,
        /// tracing pShapePixels instead of classifying the texture; if pShapePixels is null,
        /// extrude classifies the shared shape texture instead.
        /// </summary>
        public MbExtrudableShape(string pName, 
            MbExtrudableShape<TriangulatorType> pShape,
            Color32[] pShapePixels) 
            : 
            this(pName, 
                 pShape.mColorTexture, 
                 pShape.mShapeTexture, 
                 pShape.mShapeSize, 
                 pShape.mMeshBaseColor, 
                 pShape.mMeshBlinkColor)
        {
            // Set after the protected constructor has built the object and before extrude, which
            // classifies the texture only while this field is still null.
            mShapePixels = pShapePixels;
            extrude();
        }


        /// <summary>
        /// Loads both images from file paths and extrudes at once; the colour image's dimensions
        /// drive the pixel layout, so the shape image must match them.
        /// </summary>
        public MbExtrudableShape(
            string pName,
            string pColorTexturePath, 
            string pShapeTexturePath, 
            Vector3 pShapeSize, 
            Color32 pMeshBaseColor,
            Color32 pMeshBlinkColor)
            : 
            this(
               pName, 
               MbUtilities.LoadTextureFromFile(pColorTexturePath),
               MbUtilities.LoadTextureFromFile(pShapeTexturePath),
               pShapeSize, 
               pMeshBaseColor,
               pMeshBlinkColor)
        {
            extrude();
        }


        /// <summary>
        /// Sets up state and components without building a mesh; the public constructors follow it
        /// with extrude, the copy constructor after setting mShapePixels.
        /// </summary>
        protected MbExtrudableShape(
            string pName,
            Texture2D pColorTexture,
            Texture2D pShapeTexture,
            Vector3 pShapeSize,
            Color32 pMeshBaseColor, 
            Color32 pMeshBlinkColor)
        {
            mName = pName;
            mShapeSize = pShapeSize;
            mColorTexture = pColorTexture;
            mTextureHeight = pColorTexture.height;
            mTextureWidth = pColorTexture.width;
            mShapeTexture = pShapeTexture;
            mMeshBaseColor = pMeshBaseColor;
            mMeshBlinkColor = pMeshBlinkColor;
            
            mColorPixels = mColorTexture.GetPixels32();
            

            mPixelSize = new Vector3(mShapeSize.x / mTextureWidth,
                                     0,
                                     mShapeSize.z / mTextureHeight );

            mObject = MbGameObjectTools.BuildGameObject(getName());

            var lMeshRenderer = mObject.AddComponent<MeshRenderer>();

            // C_SHADER_DIFFUSE comes from MbConstants; the base colour tints the colour texture
            // and is the colour blinking switches away from and back to.
            lMeshRenderer.material = new Material(Shader.Find(C_SHADER_DIFFUSE));
            lMeshRenderer.material.color = mMeshBaseColor;
            lMeshRenderer.material.mainTexture = mColorTexture;

            mObject.AddComponent<MeshFilter>();
            mObject.AddComponent<MeshCollider>();

            mBlinkComponent = mObject.AddComponent<MbBlinkingComponent>();
            // The first callback switches the material to the blink colour and the second restores
            // the base colour; both look the renderer up through the virtual getGameObject, so an
            // override of that method changes which object blinks.
            mBlinkComponent.configure(
                () => { getGameObject().GetComponent<MeshRenderer>().material.color = mMeshBlinkColor; },
                () => { getGameObject().GetComponent<MeshRenderer>().material.color = mMeshBaseColor;  });
        }


        /// <summary>
        /// Passes pDuration to the blink component, which drives the alternation through the
        /// callbacks set in the constructor.
        /// </summary>
        public void blink(long pDuration)
        {
            mBlinkComponent.start(pDuration);
        }


        /// <summary>
        /// Classifies pixels if needed, extracts the boundary chain and triangulates it; when the
        /// chain has C_MIN_BOUNDARY_VERTICES points or fewer, it only logs and leaves any mesh
        /// already on the filter and collider in place.
        /// </summary>
        protected void extrude()
        {
            if (mShapePixels == null)
            {
                var lPixels = mShapeTexture.GetPixels32();
                var lPixelsCount = lPixels.Length;

                mShapePixels = new Color32[lPixelsCount];
                for (int i = 0; i < lPixelsCount; i++)
                {
                    // Anything that does not match the background under C_CMP_COLOR_MASK becomes
                    // shape, so the output holds exactly two colours, which the later comparisons
                    // against C_SHAPE_COLOR rely on.
                    if (!MbColorTools.compareColorsFast(lPixels[i],
                                                        C_BACKGROUND_COLOR, 
                                                        C_CMP_COLOR_MASK))
                    {
                        mShapePixels[i] = C_SHAPE_COLOR;
                    }
                    else
                    {
                        mShapePixels[i] = C_BACKGROUND_COLOR;
                    }
                }
            }

            var lBoundary = extractShapeBoundary();
            // The comparison is strictly greater, so with the constant at 3 a chain needs at least
            // four points.
            if (lBoundary.Count > C_MIN_BOUNDARY_VERTICES)
            {
                var lTriangulator = new TriangulatorType();
                
                var lMesh = lTriangulator.triangulate(lBoundary, mShapeSize);

                mObject.GetComponent<MeshFilter>().mesh = lMesh;
                // Filter and collider share one Mesh instance, so collisions follow the rendered
                // shape; bounds are recalculated after both assignments.
                mObject.GetComponent<MeshCollider>().sharedMesh = lMesh;
                lMesh.RecalculateBounds();
            }
            else
            {
                Logger.MbLogger.LogError("Not enough boundary vertices to build a shape (" +
                    lBoundary.Count + " vertices)");
            }
        }


        /// <summary>
        /// Traces the edge in two passes. The first pass marks every shape pixel that
        /// hasNeighboursOutside accepts and keeps the first in row-major order as the start. The
        /// walk then moves from pixel to marked neighbour, unmarking as it goes and pushing each
        /// pixel it leaves onto the front of a recovery list capped at C_MAX_RECOVERY_POINTS.
        /// Pixels dropped from the old end of that list are sampled into the result, one in four.
        /// Returns shape-local points, possibly none.
        /// </summary>
        protected List<Vector2> extractShapeBoundary()
        {
            int lPixelsCount = 0;
            var lProcessedPixels = new bool[mShapePixels.Length];
            var lBoundary = new List<Vector2>();

            // Float copies keep the pixel-to-local conversions below in floating point.
            float lTexW = mTextureWidth;
            float lTexH = mTextureHeight;
            float lShapeW2 = mShapeSize.x / 2;
            float lShapeH2 = mShapeSize.z / 2;

            int lStartIndex = -1;

            int lX = 0, 
                lY = 0;

            var lIsExploring = true;

            // Counts down once per pixel dropped from the recovery list; a point is emitted when
            // it reaches zero and the counter resets to 3, so the counts run 3, 2, 1, 0 and every
            // fourth dropped pixel becomes a vertex.
            var lRecoveryPointsVisitCounter = 3;
            var lRecoveryPointsVisitCounterLimit = lRecoveryPointsVisitCounter;

            // lUsedPixels counts pixels the walk has visited and lUsedPixelsGlobal counts pixels
            // marked in the first pass; their ratio decides whether a dead end ends the walk.
            var lUsedPixels = 0;
            var lUsedPixelsGlobal = 0;

            // The most recent pixel sits at the front, used for backtracking; the oldest sits at
            // the back, sampled into the boundary.
            var lRecoveryPoints = new LinkedList<int>();

            for (int j = 0; j < mTextureHeight; j++)
            {
                for (int i = 0; i < mTextureWidth; i++)
                {
                    // Only shape pixels with outside neighbours are marked as walkable.
                    if (MbColorTools.cmpColorsExFast(mShapePixels[lPixelsCount], C_SHAPE_COLOR) &&
                        hasNeighboursOutside(mShapePixels, mTextureWidth, mTextureHeight, i, j))
                    {
                        
                        lProcessedPixels[lPixelsCount] = true;
                        lUsedPixelsGlobal++;

                        if (lStartIndex == -1 )
                        {
                            lStartIndex = lPixelsCount;
                        }

                    }

                    lPixelsCount++;
                }

                // Resets the flat index at each row start; after the inner loop it already holds
                // this value.
                lPixelsCount = (j + 1) * mTextureWidth;
            }

            // Without an edge pixel there is nothing to walk; the empty list goes back to extrude,
            // which reports too few vertices.
            if (lStartIndex < 0)
            {
                Logger.MbLogger.LogError("MbExtrudableShape.extractShapeBoundary: no start pixel candidate found");
                return lBoundary;
            }

            do
            {

                lX = lStartIndex % mTextureWidth;
                lY = lStartIndex / mTextureWidth;


                // Unmarking the current pixel keeps the walk from stepping back onto it.
                lProcessedPixels[lStartIndex] = false;

                lUsedPixels++;

                // Once the list is full, each step drops its oldest entry, so a pixel reaches the
                // output 20 steps after the walk left it.
                if (lRecoveryPoints.Count >= C_MAX_RECOVERY_POINTS)
                {
                    if (lRecoveryPointsVisitCounter-- == 0)
                    {
                        var lIdx = lRecoveryPoints.Last.Value;

                        float lX2 = lIdx % mTextureWidth;
                        float lY2 = lIdx / mTextureWidth;

                        // Maps the pixel centre into a rectangle centred on the origin: with a
                        // 100-pixel width and mShapeSize.x = 10, pixel 0 gives -5 + 0.5/100*10 =
                        // -4.95 and pixel 99 gives 4.95; y uses the texture height and
                        // mShapeSize.z.
                        lBoundary.Add(new Vector2
                        {
                            x = -lShapeW2 + ((lX2 + .5f) / lTexW) * mShapeSize.x,
                            y = -lShapeH2 + ((lY2 + .5f) / lTexH) * mShapeSize.z
                        });

                        lRecoveryPointsVisitCounter = lRecoveryPointsVisitCounterLimit;
                    }
                    
                    lRecoveryPoints.RemoveLast();
                }

                // Neighbour order is left, y+1, right, y-1, then the diagonals (x-1,y+1),
                // (x+1,y+1), (x+1,y-1), (x-1,y-1); the first marked one is taken, and the pixel
                // being left goes to the front of the recovery list. The bounds checks keep every
                // lookup inside the texture.
                if (lX > 0 &&
                    lProcessedPixels[lY * mTextureWidth + (lX - 1)])
                {
                    lRecoveryPoints.AddFirst(lStartIndex);

                    lStartIndex = (lY) * mTextureWidth + (lX - 1);
                }
                else if (lY < mTextureHeight - 1 &&
                         lProcessedPixels[(lY + 1) * mTextureWidth + (lX)])
                {
                    lRecoveryPoints.AddFirst(lStartIndex);

                    lStartIndex = (lY + 1) * mTextureWidth + (lX);
                }
                else if (lX < mTextureWidth - 1 &&
                         lProcessedPixels[(lY) * mTextureWidth + (lX + 1)])
                {
                    lRecoveryPoints.AddFirst(lStartIndex);

                    lStartIndex = (lY) * mTextureWidth + (lX + 1);
                }
                else if (lY > 0 &&
                         lProcessedPixels[(lY - 1) * mTextureWidth + (lX)])
                {
                    lRecoveryPoints.AddFirst(lStartIndex);

                    lStartIndex = (lY - 1) * mTextureWidth + (lX);
                }
                else if (lX > 0 &&
                         lY < mTextureHeight - 1 &&
                         lProcessedPixels[(lY + 1) * mTextureWidth + (lX - 1)])
                {
                    lRecoveryPoints.AddFirst(lStartIndex);

                    lStartIndex = (lY + 1) * mTextureWidth + (lX - 1);
                }
                else if (lX < mTextureWidth - 1 &&
                         lY < mTextureHeight - 1 &&
                         lProcessedPixels[(lY + 1) * mTextureWidth + (lX + 1)]) 
                {
                    lRecoveryPoints.AddFirst(lStartIndex);

                    lStartIndex = (lY + 1) * mTextureWidth + (lX + 1);
                }
                else if (lX < mTextureWidth - 1 &&
                         lY > 0 &&
                         lProcessedPixels[(lY - 1) * mTextureWidth + (lX + 1)])
                {
                    lRecoveryPoints.AddFirst(lStartIndex);

                    lStartIndex = (lY - 1) * mTextureWidth + (lX + 1);
                }
                else if (lX > 0 &&
                         lY > 0 &&
                         lProcessedPixels[(lY - 1) * mTextureWidth + (lX - 1)])
                {
                    lRecoveryPoints.AddFirst(lStartIndex);

                    lStartIndex = (lY - 1) * mTextureWidth + (lX - 1);
                }
                else
                { 
                    // Dead end: no marked neighbour is left around the current pixel.
                    if (lRecoveryPoints.Count > 0)
                    {
                        // Below 90% of marked pixels visited, the walk steps back to the most
                        // recently left pixel and tries its neighbours instead of stopping; e.g.
                        // 50 of 200 marked pixels (25%) backtracks.
                        if (lUsedPixels / (float)lUsedPixelsGlobal < C_BOUNDARY_EXPLORATION_THRESHOLD)
                        {
                            Logger.MbLogger.LogWarning("Less than " + C_BOUNDARY_EXPLORATION_THRESHOLD * 100 +
                                                       "% of pixels used for the boundary (" +
                                                       lUsedPixels / (float)lUsedPixelsGlobal * 100 +
                                                       "%). Trying to go back to find another path");

                            Logger.MbLogger.LogWarning("Trying to recover boundary exploration from pixel " +
                                        lX + " x - " + lY + " y");

                            //recover a potential unexplored boundary
                            lStartIndex = lRecoveryPoints.First.Value;
                            lRecoveryPoints.RemoveFirst();
                            // The revisited pixel is counted again at the top of the loop, so this
                            // keeps the count unchanged; continue jumps to the loop condition,
                            // which is still true.
                            lUsedPixels--;

                            continue;
                        }
                        else if(lUsedPixels != lUsedPixelsGlobal)
                        {
                            Logger.MbLogger.LogWarning("Not all pixels are used in extrudable shape (" +
                                lUsedPixels + " used on " + lUsedPixelsGlobal + ")");
                        }
                    }
                    else
                    {
                        // The list is empty, for example because the start pixel had no marked
                        // neighbour or backtracking used it up; the walk ends with the points
                        // emitted so far.
                        Logger.MbLogger.LogError("Unrecoverable error in boundary exploration");
                    }

                    // Flushes the remaining recovery pixels from the oldest end with the same
                    // one-in-four sampling, so the tail of the walk still contributes vertices.
                    while (lRecoveryPoints.Count > 0)
                    {
                        if (lRecoveryPointsVisitCounter-- == 0)
                        {
                            var lIdx = lRecoveryPoints.Last.Value;

                            float lX2 = lIdx % mTextureWidth;
                            float lY2 = lIdx / mTextureWidth;

                            lBoundary.Add(new Vector2
                            {
                                x = -lShapeW2 + ((lX2 + .5f) / lTexW) * mShapeSize.x,
                                y = -lShapeH2 + ((lY2 + .5f) / lTexH) * mShapeSize.z
                            });

                            lRecoveryPointsVisitCounter = lRecoveryPointsVisitCounterLimit;
                        }

                        
                        lRecoveryPoints.RemoveLast();
                    }

                    lIsExploring = false;
                }

            } while (lIsExploring);


            // Makes the chain clockwise per MbGeometryTools whichever way the walk went, so the
            // triangulator always receives that orientation.
            if (!MbGeometryTools.VertexChainIsOrientedClockwise(lBoundary))
            {
                lBoundary.Reverse();
            }

            return lBoundary;
        }


        /// <summary>
        /// Any pixel on the texture's outer border counts as an edge pixel; any other pixel needs
        /// one to three of its eight neighbours to be non-shape. The caller checks the pixel's own
        /// colour. A pixel on a straight edge sees 3 outside neighbours and qualifies, while a
        /// convex rectangle corner sees 5 and a lone pixel 8, so neither is marked, and neither is
        /// an interior pixel with 0.
        /// </summary>
        protected bool hasNeighboursOutside(
            Color32[] pPixels,
            int pTexSizeX,
            int pTexSizeY, 
            int pX, 
            int pY)
        {

            if (pX == 0)
            {
                return true;
            }

            if (pY == 0)
            {
                return true;
            }

            if (pX == pTexSizeX - 1)
            {
                return true;
            }

            if (pY == pTexSizeY - 1)
            {
                return true;
            }

            if (pX - 1 < 0 && pY - 1 < 0)
            {
                return true;
            }

            if (pX + 1 >= pTexSizeX && pY - 1 < 0)
            {
                return true;
            }

            if (pX + 1 >= pTexSizeX && pY + 1 >= pTexSizeY)
            {
                return true;
            }

            if (pX - 1 < 0 && pY + 1 >= pTexSizeY)
            {
                return true;
            }

            // All eight lookups stay inside the texture, because border pixels have already
            // returned.
            var lCounter = 0;

            //left
            if (!MbColorTools.cmpColorsExFast(MbImageTools.GetPixel(
                pPixels, pTexSizeX, pX - 1, pY), C_SHAPE_COLOR))
            {
                lCounter++;
            }

            //up
            if (!MbColorTools.cmpColorsExFast(MbImageTools.GetPixel(
                pPixels, pTexSizeX, pX, pY - 1), C_SHAPE_COLOR))
            {
                lCounter++;
            }

            //right
            if (!MbColorTools.cmpColorsExFast(MbImageTools.GetPixel(
                pPixels, pTexSizeX, pX + 1, pY), C_SHAPE_COLOR))
            {
                lCounter++;
            }

            //down
            if (!MbColorTools.cmpColorsExFast(MbImageTools.GetPixel(
                pPixels, pTexSizeX, pX, pY + 1), C_SHAPE_COLOR))
            {
                lCounter++;
            }

            //left up
            if (!MbColorTools.cmpColorsExFast(MbImageTools.GetPixel(
                pPixels, pTexSizeX, pX - 1, pY - 1), C_SHAPE_COLOR))
            {
                lCounter++;
            }

            //right up
            if (!MbColorTools.cmpColorsExFast(MbImageTools.GetPixel(
                pPixels, pTexSizeX, pX + 1, pY - 1), C_SHAPE_COLOR))
            {
                lCounter++;
            }

            //right lower
            if (!MbColorTools.cmpColorsExFast(MbImageTools.GetPixel(
                pPixels, pTexSizeX, pX + 1, pY + 1), C_SHAPE_COLOR))
            {
                lCounter++;
            }

            //left lower
            if (!MbColorTools.cmpColorsExFast(MbImageTools.GetPixel(
                pPixels, pTexSizeX, pX - 1, pY + 1), C_SHAPE_COLOR))
            {
                lCounter++;
            }


            if (lCounter == 1 || lCounter == 2 || lCounter == 3)
            {
                return true;
            }

            return false;
        }
        

        public Vector3 getSize()
        {
            return mShapeSize;
        }


        public string getName()
        {
            return mName;
        }


        /// <summary>
        /// Gives callers a value instead of an exception when there is no object.
        /// </summary>
        public Vector3 getPosition()
        {
            if (mObject != null)
            {
                return mObject.transform.position;
            }

            return Vector3.zero;
        }


        /// <summary>
        /// The field is passed by reference, which lets the helper clear it; getPosition and a
        /// repeated destroy check it for null.
        /// </summary>
        public virtual void destroy()
        {
            if (mObject != null)
            {
                MbGameObjectTools.DestroyImmediate(ref mObject);
            }
        }


        public virtual GameObject getGameObject()
        {
            return mObject;
        }


        public Texture2D getShapeTexture()
        {
            return mShapeTexture;
        }


        /// <summary>
        /// Returns the array itself, not a copy, so changes by a caller affect this shape's pixels;
        /// such an array can be passed to the copy constructor.
        /// </summary>
        public Color32[] getShapePixels()
        {
            return mShapePixels;
        }


        /// <summary>
        /// These are the shape texture's dimensions, not mTextureWidth and mTextureHeight from the
        /// colour texture; extraction assumes the two agree.
        /// </summary>
        public int getShapePixelsWidth()
        {
            return mShapeTexture.width;
        }


        public int getShapePixelsHeight()
        {
            return mShapeTexture.height;
        }

    }

    /// <summary>
    /// Values reached by the extrusion code through using static.
    /// </summary>
    public class MbExtrusionConstants
    {
        public static readonly int C_MIN_BOUNDARY_VERTICES = 3;
        public static readonly int C_MIN_PIXELS_ZONE = 10;
        /// <summary>
        /// Mask passed to the background comparison in extrude.
        /// </summary>
        public static readonly Color32 C_CMP_COLOR_MASK = new Color32(15, 15, 15, 255);
        /// <summary>
        /// Background is fully transparent black and shape is opaque red; the classified pixel
        /// array holds only these two values.
        /// </summary>
        public static readonly Color32 C_BACKGROUND_COLOR = new Color32(0, 0, 0, 0);
        public static readonly Color32 C_SHAPE_COLOR = new Color32(255, 0, 0, 255);
    }
}
