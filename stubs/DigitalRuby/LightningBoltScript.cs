// Stand-in for DigitalRuby.LightningBolt.LightningBoltScript (Lightning Bolt asset): holds the bolt's settings; nothing rendered.
namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : UnityEngine.MonoBehaviour
    {
        public float ChaosFactor;
    }
}
