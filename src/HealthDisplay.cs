/*
 * Resizes this bar each frame so that its width is the player's health fraction of the width
 * recorded at Start, keeping the original height.
 */
using UnityEngine;

public class HealthDisplay : MonoBehaviour
{
    private RectTransform    _healthBar;
    private Vector2          _healthBarOriginal;
    private static EntityHealth PlayerHealth => UserCombat.Singleton.Health;

    private void Start()
    {
        _healthBar = GetComponent<RectTransform>();
        _healthBarOriginal = _healthBar.sizeDelta;
    }

    private void Update()
    {
        if (!UserCombat.Player)
        {
            _healthBar.gameObject.SetActive(false);
            return;
        }

        if (!UserCombat.Singleton.Health) return;
        // Example: 50 health of 100 on a 200-wide bar gives width 100.
        _healthBar.sizeDelta = new Vector2(
            PlayerHealth._health / PlayerHealth.MaxHealth * _healthBarOriginal.x
            , _healthBarOriginal.y);

        // Health above the maximum shows the bar at its original full size instead of wider.
        if (PlayerHealth._health > PlayerHealth.MaxHealth)
        {
            _healthBar.sizeDelta = _healthBarOriginal;
        }
    }
}
