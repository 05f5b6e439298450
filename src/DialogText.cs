using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's dialog panel: a speaker image and a line of text shown for a set time.
/// </summary>
public class DialogText : MonoBehaviour
{
    private static DialogText _singleton;

    public GameObject DialogDisplay;
    public Image Speaker;
    public TextMeshProUGUI Text;

    private void Start()
    {
        _singleton = this;
        DialogDisplay.SetActive(false);
    }

    /// <summary>
    /// Needs Start to have run first. A new dialog replaces the shown one and gets its full time, in
    /// scaled seconds.
    /// </summary>
    public static void SetDialog(Sprite sprite, string dialog, float time)
    {
        _singleton.Speaker.sprite = sprite;
        _singleton.Text.text = dialog;
        _singleton.DialogDisplay.SetActive(true);
        _singleton.CancelInvoke(nameof(Hide));
        _singleton.Invoke(nameof(Hide), time);
    }

    private void Hide()
    {
        DialogDisplay.SetActive(false);
    }
}
