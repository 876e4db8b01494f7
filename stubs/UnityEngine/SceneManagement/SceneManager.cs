// Stand-in for the Unity engine's SceneManager: at the end of the frame every root object not kept
// by DontDestroyOnLoad is destroyed and the host's builder for that name makes the new scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }
    }
}
