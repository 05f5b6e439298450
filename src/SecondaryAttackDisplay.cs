/*
 * Resizes this object's own bar to show the selected weapon's secondary charge, reading
 * UserCombat.Singleton every frame. With no UserCombat the bar is left as it is, and with no
 * weapon it shrinks to zero. A weapon with no secondary fire, or a sniper, gets the full original
 * size. Any other weapon gets a width scaled by charge over maximum, at the original height.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecondaryAttackDisplay : MonoBehaviour
{
    private RectTransform _specialBar;
    private Vector2 _specialBarOriginal;
    private Image _featureImage;

    private void Start()
    {
        _featureImage = GetComponent<Image>();
        _specialBar = GetComponent<RectTransform>();
        // Original size from the first frame; the later widths are fractions of this.
        _specialBarOriginal = _specialBar.sizeDelta;
    }

    private void Update()
    {
        if (!UserCombat.Singleton)
        {
            return;
        }
        if (!UserCombat.Singleton.SelectedWeapon)
        {
            _specialBar.sizeDelta = Vector2.zero;
            return;
        }

        if (!UserCombat.Singleton.SelectedWeapon.SecondaryFire || UserCombat.Singleton.SelectedWeapon.WeaponType == Weapon.WeaponEnum.Sniper)
        {
            _specialBar.sizeDelta = _specialBarOriginal;
            return;
        }

        // The float cast keeps the division fractional: a charge of 3 of 4 on a 200-wide bar gives
        // width 150.
        _specialBar.sizeDelta = new Vector2(
            (float)UserCombat.Singleton.SelectedWeapon.SecondaryChangeUp / UserCombat.Singleton.SelectedWeapon.SecondaryChangeUpMax * _specialBarOriginal.x,
            _specialBarOriginal.y
        );
    }
}
