// Stand-in for the Unity engine's rendering, canvas and physics components: they keep their state;
// nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool receiveShadows = true;
        public MotionVectorGenerationMode motionVectorGenerationMode = MotionVectorGenerationMode.Object;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public Rendering.LightProbeUsage lightProbeUsage = Rendering.LightProbeUsage.BlendProbes;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage = Rendering.ReflectionProbeUsage.BlendProbes;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            // Unity picks the first enabled camera tagged MainCamera; this stub checks no tag.
            get { return FindObjectOfType<Camera>(); }
        }

        public float orthographicSize = 5f;
        public float aspect = 9f / 16f;

        /// <summary>Orthographic: the screen's height spans twice orthographicSize world units
        /// around the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // A zero Screen.height is taken as 1920, and the width comes from aspect, not
            // Screen.width.
            float height = Screen.height > 0 ? Screen.height : 1920f;
            float unitsPerPixel = 2f * orthographicSize / height;
            Vector3 camera = transform.position;
            return new Vector3(camera.x + (position.x - height * aspect / 2f) * unitsPerPixel, camera.y + (position.y - height / 2f) * unitsPerPixel, camera.z + position.z);
        }
    }

    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, int> m_integers = new System.Collections.Generic.Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            m_integers[name] = value;
        }
    }
}
