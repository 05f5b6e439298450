/*
 * Shows a plaque panel whose header and body text are set from outside through the static
 * SetContent, and fills it with a row of flickering feature images. Start records the instance as
 * Singleton and spawns the images under _head. Update then shows the panel only while Plaque.Used
 * is true and jitters each image's fill every frame. SetContent reaches the labels through
 * Singleton, so it needs Start to have run first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class PlaqueDisplay : MonoBehaviour
{
    public static PlaqueDisplay Singleton;
    
    [SerializeField] private TextMeshProUGUI _header;
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private RectTransform _head;

    [SerializeField] private GameObject FeatureImage;
    /// <summary>
    /// Number of feature images built in Start; zero builds none and leaves Update's loop empty.
    /// </summary>
    [SerializeField] private uint FeatureAmount;
    [SerializeField] private Vector2 _startOffset;
    [SerializeField] private Vector2 _offset;
    
    
    
    private Image[] _featureImages;

    private void Start()
    {
        Singleton = this;
        _featureImages = new Image[FeatureAmount];

        for (var i = 0; i < FeatureAmount; i++)
        {
            // Image i sits at this object's position plus _startOffset plus i times _offset; with
            // _startOffset (10,0) and _offset (0,-20), image 2 lands at (10,-40) from it.
            _featureImages[i] = Instantiate(
                FeatureImage,
                new Vector2(transform.position.x, transform.position.y) + _startOffset + _offset * i,
                Quaternion.identity,
                _head
                ).GetComponent<Image>();
        }
    }

    private void Update()
    {
        _head.gameObject.SetActive(Plaque.Used);

        foreach (var featureImage in _featureImages)
        {
            // Each frame moves the fill by up to half its range either way, then it is held within
            // 0 to 1.
            featureImage.fillAmount += Random.Range(-0.5f, 0.5f);
            if (featureImage.fillAmount > 1) featureImage.fillAmount = 1;
            else if (featureImage.fillAmount < 0) featureImage.fillAmount = 0;
        }
    }

    public static void SetContent(Plaque.PlaquePage page)
    {
        Singleton._header.text = page.PageName;
        Singleton._text.text = page.Content;
    }
}
