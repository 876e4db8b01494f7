// Stand-in for Anima2D (2D skeletal sprites): our code only imports its namespace (InputController);
// SpriteMeshInstance, its sprite-mesh renderer, stands for the library and draws nothing.
namespace Anima2D
{
    public class SpriteMeshInstance : UnityEngine.Renderer
    {
    }
}
