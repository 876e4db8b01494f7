// Stand-in for the Unity engine's renderer settings: the values are only kept on the renderer.
namespace UnityEngine
{
    public enum MotionVectorGenerationMode
    {
        Camera,
        Object,
        ForceNoMotion,
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly,
    }

    public enum LightProbeUsage
    {
        Off,
        BlendProbes,
        UseProxyVolume,
        CustomProvided,
    }

    public enum ReflectionProbeUsage
    {
        Off,
        BlendProbes,
        BlendProbesAndSkybox,
        Simple,
    }
}
