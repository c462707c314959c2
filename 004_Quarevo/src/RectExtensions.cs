/*
 * Rect helpers for reading the min corner and for scaling edges about a pivot.
 */
using UnityEngine;

public static class RectExtensions
{
    public static Vector2   TopLeft(this Rect rect) { return new Vector2(rect.xMin, rect.yMin); }
    public static Rect      ScaleSizeBy(this Rect rect, float scale) { return rect.ScaleSizeBy(scale, rect.center); }
    public static Rect      ScaleSizeBy(this Rect rect, float scale, Vector2 pivotPoint)
    {
        Rect result = rect;
        // Moving the pivot to the origin makes the edge multiplication scale about it: x 0..10,
        // pivot 5, scale 2 gives -5..15.
        result.x    -= pivotPoint.x;
        result.y    -= pivotPoint.y;
        result.xMin *= scale;
        result.xMax *= scale;
        result.yMin *= scale;
        result.yMax *= scale;
        result.x    += pivotPoint.x;
        result.y    += pivotPoint.y;
        return result;
    }
}
