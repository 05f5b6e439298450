/*
 * Shows a guide message on this object's TextMeshPro label, at once or typed one character per 0.1
 * seconds by a repeating Printout that cancels itself after the last character.
 */
using TMPro;
using UnityEngine;

public class GuidePrompt : MonoBehaviour
{
    private string _prompt;
    private int _index = 0;

    public void Prompt(string text, bool slowPrint)
    {
        // A prompt given mid-print stops the earlier repeating Printout before restarting at index 0.
        CancelInvoke("Printout");
        _prompt = text;
        _index = 0;
        if (slowPrint)
        {
            InvokeRepeating("Printout", 0f, 0.1f);
        }
        else
        {
            GetComponent<TextMeshProUGUI>().text = _prompt;
        }
    }

    private void Printout()
    {
        // For "Hi" the third tick finds _index 2 and ends the repeat.
        if (_index >= _prompt.Length)
        {
            CancelInvoke("Printout");
            return;
        }

        var label = GetComponent<TextMeshProUGUI>();
        label.text += _prompt[_index++];
    }
}
