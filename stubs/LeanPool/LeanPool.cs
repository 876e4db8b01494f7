// Stand-in for Lean.Pool (object pooling): the game's files import the namespace but call none of
// its members, so only the namespace and its main class stand here.
namespace Lean.Pool
{
    public static class LeanPool
    {
    }
}
