/*
 * Rasterises into a row-major Color32 array indexed y * width + x. fillCircle paints a disc
 * clipped to the image; drawSegment walks a line with an integer error term, painting one pixel
 * per step, or a disc through fillCircle when the radius is above 1.
 */
using System;
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbImageAnalysis
    {

        /// <summary>
        /// Scans the bounding square clipped to the image and paints pixels within pRadius of the
        /// centre; for pX = 5 and pRadius = 2.5 the columns run from (int)2.5 = 2 to (int)7.5 = 7,
        /// and pixels outside the image are never written.
        /// </summary>
        public static void fillCircle(
            Color32[] pPixels,
            int pWidth,
            int pHeight,
            int pX,
            int pY,
            float pRadius,
            Color32 pColor)
        {
            int lXMin = (int)Mathf.Max((pX - pRadius), 0);
            int lYMin = (int)Mathf.Max((pY - pRadius), 0);
            int lXMax = (int)Mathf.Min((pX + pRadius), pWidth - 1);
            int lYMax = (int)Mathf.Min((pY + pRadius), pHeight - 1);

            for (int j = lYMin; j <= lYMax; j++)
                for (int i = lXMin; i <= lXMax; i++)
                    if(Vector2.Distance(new Vector2(i, j), new Vector2(pX, pY)) <= pRadius)
                        pPixels[j * pWidth + i] = pColor;
        }


        /// <summary>
        /// Draws from (pX1, pY1) to (pX2, pY2) inclusive. The longer axis is the major one and
        /// advances every step; the error term accumulates the minor length, and when it reaches
        /// the major length the step also moves along the minor axis. The thin path writes without
        /// clipping, so both ends must lie inside the image.
        /// </summary>
        public static void drawSegment(
            Color32[] pPixels,
            int pWidth,
            int pHeight,
            int pX1,
            int pY1,
            int pX2,
            int pY2,
            Color32 pColor,
            float pRadius)
        {
            int lX2X1 = pX2 - pX1;
            int lY2Y1 = pY2 - pY1;

            int lAddX1 = 0; /* amount in pixel space to move during drawing */
            int lAddY1 = 0; /* amount in pixel space to move during drawing */

            int lAddX2 = 0; /* amount to change x when advancing */
            int lAddY2 = 0; /* amount to change y when advancing */

            // Diagonal step: the sign of each delta, 0 when that delta is 0.
            if (lX2X1 < 0)
            {
                lAddX1 = -1;
            }
            else if (lX2X1 > 0)
            {
                lAddX1 = 1;
            }

            if (lY2Y1 < 0)
            {
                lAddY1 = -1;
            }
            else if (lY2Y1 > 0)
            {
                lAddY1 = 1;
            }

            if (lX2X1 < 0)
            {
                lAddX2 = -1;
            }
            else if (lX2X1 > 0)
            {
                lAddX2 = 1;
            }

            int lX2X1Abs = Math.Abs(lX2X1);
            int lY2Y1Abs = Math.Abs(lY2Y1);

            // When y changes at least as much as x, the lengths swap so y becomes the major axis
            // and the straight step moves along y only; equal lengths make every step diagonal.
            if (lX2X1Abs <= lY2Y1Abs)
            {
                lX2X1Abs = Math.Abs(lY2Y1);
                lY2Y1Abs = Math.Abs(lX2X1);

                if (lY2Y1 < 0)
                {
                    lAddY2 = -1;
                }
                else if (lY2Y1 > 0)
                {
                    lAddY2 = 1;
                }
                lAddX2 = 0;
            }

            /* initialize error term */
            int lError = lX2X1Abs >> 1;//  >>1 divide a number by 2

            /* start at the initial pixel */
            int lX = pX1;
            int lY = pY1;

            if (pRadius <= 1)
            {
                // Trace (0,0) to (4,2): major 4, minor 2, error starts at 2, and the plotted
                // pixels are (0,0), (1,1), (2,1), (3,2), (4,2), major + 1 in all, ending on the
                // endpoint; a zero-length segment plots its single pixel.
                for (int u = 0; u <= lX2X1Abs; u++)
                {
                    pPixels[lY * pWidth + lX] = pColor;

                    lError = lError + lY2Y1Abs;
                    if (lError >= lX2X1Abs)
                    {
                        lError = lError - lX2X1Abs;

                        lX = lX + lAddX1;
                        lY = lY + lAddY1;
                    }
                    else
                    {
                        lX = lX + lAddX2;
                        lY = lY + lAddY2;
                    }
                }
            }
            else
            {
                for (int u = 0; u <= lX2X1Abs; u++)
                {
                    // Thick lines stamp a disc at each step, and fillCircle clips it to the image.
                    fillCircle(pPixels, pWidth, pHeight, lX, lY, pRadius, pColor);

                    lError = lError + lY2Y1Abs;
                    if (lError >= lX2X1Abs)
                    {
                        lError = lError - lX2X1Abs;

                        lX = lX + lAddX1;
                        lY = lY + lAddY1;
                    }
                    else
                    {
                        lX = lX + lAddX2;
                        lY = lY + lAddY2;
                    }
                }
            }
        }

    }   
}
