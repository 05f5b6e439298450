using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Lists the active challenges on the HUD and shows completed ones in the big help panel.
/// </summary>
public class ChallengeDisplay : MonoBehaviour
{
    private static ChallengeDisplay _singleton;
    /// <summary>
    /// Completions wait here while an earlier one is shown, since the panel keeps one prompt per author;
    /// the one shown leaves when closed, so a load while it is shown brings it back in the loaded scene.
    /// </summary>
    private static readonly Queue<(string Title, string Text)> Completed = new Queue<(string Title, string Text)>();

    private TextMeshProUGUI _text;

    private void Start()
    {
        _singleton = this;
        _text = GetComponent<TextMeshProUGUI>();
        if (Completed.Count > 0) ShowNext();
    }

    private void Update()
    {
        _text.text = string.Join("\n", Challenges.All.Where(challenge => challenge.IsActive).SelectMany(challenge => challenge.DisplayInfo()));
    }

    /// <summary>
    /// The panel freezes play until the interaction key closes it.
    /// </summary>
    public static void DisplayCompleteChallenge(string title, string text)
    {
        Completed.Enqueue((title, text));
        if (HugeHelpText.Registered.All(prompt => prompt.Author != _singleton)) ShowNext();
    }

    private static void ShowNext()
    {
        var (title, text) = Completed.Peek();
        HugeHelpText.Add(new Prompt
        {
            Author = _singleton,
            Title = title,
            Text = text,
            Callback = () =>
            {
                HugeHelpText.Remove(_singleton);
                Completed.Dequeue();
                if (Completed.Count > 0) ShowNext();
            }
        });
    }
}
