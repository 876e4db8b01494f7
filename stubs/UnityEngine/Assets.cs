// Stand-in for the Unity engine's assets: ScriptableObject holds data loaded from src/Resources;
// art and sound are blank placeholders named after their path.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class Sprite : Object
    {
        public Rect rect;
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Color> m_colors = new System.Collections.Generic.Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            m_colors[name] = value;
        }
    }
}
