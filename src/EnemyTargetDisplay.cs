using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A sniper target cross: its image fills while the cross stays on the enemy, full after one second.
/// </summary>
public class EnemyTargetDisplay : MonoBehaviour
{
    /// <summary>
    /// Seconds the cross has been shown; SniperScopeDisplay adds to it and sets it to 0 when hidden.
    /// </summary>
    public float FocusTime;

    private Image _image;

    private void Start()
    {
        _image = GetComponent<Image>();
    }

    private void Update()
    {
        _image.fillAmount = Mathf.Min(1, FocusTime);
    }
}
