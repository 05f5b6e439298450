// Stand-in for UnityEngine.UI.Image (Unity UI): holds fill amount (clamped 0..1), sprite and color; draws nothing.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        private float _fillAmount = 1f;
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public float fillAmount { get => _fillAmount; set => _fillAmount = System.Math.Clamp(value, 0f, 1f); }
    }
}
