// Stand-in for TeamUtility.IO (input manager): the game's files import the namespace but call none
// of its members, so only the namespace and its main class stand here.
namespace TeamUtility.IO
{
    public static class InputManager
    {
    }
}
