using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scales this bar's width by the special attack cooldown.
/// </summary>
public class SpecialAttackDisplay : MonoBehaviour
{
    private RectTransform _displayBar;
    private Vector2 _displayBarOriginal;

    private void Start()
    {
        _displayBar = GetComponent<RectTransform>();
        _displayBarOriginal = _displayBar.sizeDelta;
    }

    private void Update()
    {
        // Without a player the bar shrinks to nothing; its object stays active, so Update still runs.
        if (!UserCombat.Player)
        {
            _displayBar.sizeDelta = Vector2.zero;
            return;
        }
        // Until the player's health component is set the bar keeps its current size.
        if (!UserCombat.Singleton.Health)
        {
            return;
        }

        // Width is the cooldown times the original, so a cooldown of 0.5 gives half width.
        _displayBar.sizeDelta = new Vector2(
            UserCombat.SpecialCooldown * _displayBarOriginal.x,
            
            _displayBarOriginal.y
        );
    }
}
