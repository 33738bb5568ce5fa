/*
 * Static helpers that draw outlines, crosses and arrows as line segments and rays through Unity's
 * Gizmos API. Each uses the current Gizmos color and matrix, so calls belong in a gizmo-drawing
 * callback. DrawBox and DrawCross take a size centered on a point. DrawRect treats its rect as
 * offsets from a center point, scaled per axis.
 */
using UnityEngine;

public static class PPGizmos
{
    /// <summary>
    /// Corners run counterclockwise from bottom-left in the plane z = center.z. For example, center
    /// (0,0,0) with width 2 and height 1 spans (-1,-0.5) to (1,0.5).
    /// </summary>
    public static void DrawBox(Vector3 center, float width, float height)
    {
        var p0 = new Vector3(center.x - width * 0.5f, center.y - height * 0.5f, center.z);
        var p1 = new Vector3(center.x + width * 0.5f, center.y - height * 0.5f, center.z);
        var p2 = new Vector3(center.x + width * 0.5f, center.y + height * 0.5f, center.z);
        var p3 = new Vector3(center.x - width * 0.5f, center.y + height * 0.5f, center.z);

        Gizmos.DrawLine(p0, p1);
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p0);
    }

    /// <summary>
    /// Rect edges are scaled per axis and then offset by center. For example, rect xMin -1, yMin 0,
    /// width 2, height 1 with scale (2,1) and center (5,5) spans x 3..7 and y 5..6.
    /// </summary>
    public static void DrawRect(Rect rect, Vector3 center, Vector2 scale)
    {
        var p0 = new Vector3(center.x + rect.xMin * scale.x, center.y + rect.yMin * scale.y, center.z);
        var p1 = new Vector3(center.x + rect.xMax * scale.x, center.y + rect.yMin * scale.y, center.z);
        var p2 = new Vector3(center.x + rect.xMax * scale.x, center.y + rect.yMax * scale.y, center.z);
        var p3 = new Vector3(center.x + rect.xMin * scale.x, center.y + rect.yMax * scale.y, center.z);
        
        Gizmos.DrawLine(p0, p1);
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p0);
    }

    /// <summary>
    /// Two segments crossing at center, each spanning the full width or height.
    /// </summary>
    public static void DrawCross(Vector3 center, float width, float height)
    {
        var p0 = new Vector3(center.x + width * 0.5f, center.y, center.z);
        var p1 = new Vector3(center.x - width * 0.5f, center.y, center.z);
        var p2 = new Vector3(center.x, center.y + height * 0.5f, center.z);
        var p3 = new Vector3(center.x, center.y - height * 0.5f, center.z);

        Gizmos.DrawLine(p0, p1);
        Gizmos.DrawLine(p2, p3);
    }

    public static void DrawArrow(Vector3 from, Vector3 to, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20f)
    {
        Vector3 direction = to - from;
        Gizmos.DrawRay(from, direction);

        // Each head line is the look rotation of the direction, turned about its local Y by 180 ±
        // arrowHeadAngle degrees. The two rays therefore point back from the tip, spread to either
        // side.
        var right = (Quaternion.LookRotation(direction, Vector3.forward) * Quaternion.Euler(0, 180 + arrowHeadAngle, 0) * Vector3.forward);
        var left = (Quaternion.LookRotation(direction, Vector3.forward) * Quaternion.Euler(0, 180 - arrowHeadAngle, 0) * Vector3.forward);

        Gizmos.DrawRay(to, right * arrowHeadLength);
        Gizmos.DrawRay(to, left * arrowHeadLength);
    }
}
