/*
 * Each method builds a whole new vector and assigns it back. Vector3 is a struct and the property
 * returns a copy, so its components cannot be set in place.
 */
using UnityEngine;

/// <summary>
/// Sets one coordinate of a transform's position and keeps the others.
/// </summary>
public static class TransformExtensions
{
    public static void SetX(this Transform transform, float x)
    {
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    public static void SetY(this Transform transform, float y)
    {
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }

    /// <summary>
    /// The local variants change localPosition, which is relative to the parent, instead of the
    /// world position.
    /// </summary>
    public static void SetLocalX(this Transform transform, float x)
    {
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
    }

    public static void SetLocalY(this Transform transform, float y)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
    }
}
