// Stand-in for UnityEngine.Experimental.Rendering.HDPipeline (HDRP): light data and the volume components the game
// switches; settings holders, nothing rendered.
using System;

namespace UnityEngine.Experimental.Rendering.HDPipeline
{
    public class HDAdditionalLightData : MonoBehaviour
    {
        public bool nonLightmappedOnly;
    }

    public class ContactShadows : VolumeComponent
    {
        public BoolParameter enable = new BoolParameter();
    }

    public class ScreenSpaceReflection : VolumeComponent { }
    public abstract class AtmosphericScattering : VolumeComponent { }
    public class VolumetricFog : AtmosphericScattering { }

    public enum FogType { None, Exponential, Volumetric }
    [Serializable] public sealed class FogTypeParameter : VolumeParameter<FogType> { }

    public sealed class VisualEnvironment : VolumeComponent
    {
        public FogTypeParameter fogType = new FogTypeParameter();
    }
}
