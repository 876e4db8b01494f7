// Stand-in for the Unity engine's UnityEngine.Assertions.Must: imported by the game's files, none of
// its extension methods is called.
namespace UnityEngine.Assertions.Must
{
    public static class MustExtensions
    {
    }
}
