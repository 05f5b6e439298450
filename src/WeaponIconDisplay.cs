using UnityEngine;
using UnityEngine.UI;

public class WeaponIconDisplay : MonoBehaviour
{
    Image _image;

    static Weapon SelectedWeapon => UserCombat.Singleton.SelectedWeapon;

    void Start() => _image = GetComponent<Image>();

    void Update()
    {
        if (!UserCombat.Singleton) return;

        // Unity's object-to-bool conversion shows the icon only while a weapon is selected; the
        // image is hidden rather than this object, so Update still runs.
        _image.enabled = SelectedWeapon;
        if (!SelectedWeapon)
        {
            _image.sprite = null;
            return;
        }
        _image.sprite = SelectedWeapon.Icon;
    }
}
