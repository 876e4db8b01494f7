using UnityEngine;

/// <summary>
/// A Catmull-Rom curve through every point of a path; the first and last points are repeated as
/// their own outer control points, so the curve starts and ends on them.
/// </summary>
public static class CatmullRomSpline
{
    /// <summary>
    /// The point at t (0 to 1, clamped) along the whole path, each segment between two points
    /// taking an equal share of t.
    /// </summary>
    public static Vector3 GetCatmullRomPosition(float t, Vector3[] points)
    {
        if (points == null || points.Length == 0)
            return Vector3.zero;
        if (points.Length == 1)
            return points[0];

        int segments = points.Length - 1;
        float scaled = Mathf.Clamp01(t) * segments;
        int index = Mathf.Min(Mathf.FloorToInt(scaled), segments - 1);
        float local = scaled - index;

        Vector3 p0 = points[Mathf.Max(index - 1, 0)];
        Vector3 p1 = points[index];
        Vector3 p2 = points[index + 1];
        Vector3 p3 = points[Mathf.Min(index + 2, points.Length - 1)];

        return GetCatmullRomPosition(local, p0, p1, p2, p3);
    }

    public static Vector3 GetCatmullRomPosition(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        Vector3 a = 2f * p1;
        Vector3 b = p2 - p0;
        Vector3 c = 2f * p0 - 5f * p1 + 4f * p2 - p3;
        Vector3 d = -p0 + 3f * p1 - 3f * p2 + p3;
        return 0.5f * (a + (b * t) + (c * t * t) + (d * t * t * t));
    }
}
