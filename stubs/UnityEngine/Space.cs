// Stand-in for the Unity engine's Space: whether coordinates are read in world or local space.
namespace UnityEngine
{
    public enum Space
    {
        World,
        Self,
    }
}
