/*
 * Fills this image with the shared target's health over its max health each frame, and hides the
 * background and empties the fill while no target is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveStatus : MonoBehaviour
{
    private Image _image;

    [SerializeField] private GameObject _background;

    public static EntityHealth TargetHealth;

    private void Start()
    {
        _image = GetComponent<Image>();
    }

    private void Update()
    {
        _background.SetActive(TargetHealth);
        if (!TargetHealth)
        {
            _image.fillAmount = 0;
            return;
        }

        _image.fillAmount = TargetHealth._health / TargetHealth.MaxHealth;
    }
}
