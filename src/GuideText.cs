using TMPro;
using UnityEngine;

public static class GuideText
{
    private static GuidePrompt guideText;
    private static TextMeshProUGUI ugui;

    [RuntimeInitializeOnLoadMethod]
    private static void OnLoad()
    {
        var obj = GameObject.FindGameObjectWithTag("GuideText");
        if (!obj) return;
        guideText = obj.GetComponent<GuidePrompt>();
        ugui = obj.GetComponent<TextMeshProUGUI>();
    }

    public static void Prompt(string text, bool slowPrint = true)
    {
        // Retries the tag lookup when the prompt object was absent at load, such as after a scene
        // change.
        if (!guideText) OnLoad();
        // Clears the label so slow printing appends to empty text; a scene without one has none.
        if (ugui) ugui.text = "";
        if (guideText)
        {
            guideText.Prompt(text, slowPrint);
        }
    }
}
