// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings and the effects the game touches
// (post-processing stack v2): settings holders, nothing rendered.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = false, overrideState = true };
    }

    public sealed class DepthOfField : PostProcessEffectSettings
    {
        public FloatParameter focusDistance = new FloatParameter { value = 10f };
    }

    public sealed class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter postExposure = new FloatParameter { value = 0f };
    }

    /// <summary>
    /// These hold none of the effects' parameters, unlike the real classes.
    /// </summary>
    public sealed class AmbientOcclusion : PostProcessEffectSettings { }
    public sealed class Grain : PostProcessEffectSettings { }
    public sealed class MotionBlur : PostProcessEffectSettings { }
}
