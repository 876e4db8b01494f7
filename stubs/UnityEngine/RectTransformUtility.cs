// Stand-in for the Unity engine's RectTransformUtility: nothing is rendered, so a screen point is
// taken as the same point in the canvas plane of the rectangle.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>The screen point on the plane of the rectangle; always found.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z : 0f);
            return true;
        }
    }
}
