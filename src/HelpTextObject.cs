/*
 * Each frame shows the text of the registered help prompt whose author is nearest the player on
 * the "PressE" label, and runs its callback on the interaction key or one of its extra keys.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class HelpTextObject : MonoBehaviour
{
    private TextMeshProUGUI _text;

    private void Start()
    {
        _text = GameObject.FindGameObjectWithTag("PressE").GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        // Any of these hides the prompt and ignores keys.
        if (FreeCam.Enabled || PauseMenu.Enabled || !HelpText.Enabled || !UserCombat.Player)
        {
            _text.text = "";
            return;
        }

        Prompt? closestPrompt = null;
        for (var i = 0; i < HelpText.Registered.Count; i++)
        {
            var prompt = HelpText.Registered[i];

            // Prompts whose author has been destroyed are pruned here instead of shown.
            if (!prompt.Author)
            {
                HelpText.Remove(prompt.Author);
                continue;
            }

            if (!UserCombat.Player)
            {
                closestPrompt = prompt;
                break;
            }

            var weightPrompt = Vector3.Distance(prompt.Author.transform.position, UserCombat.Player.transform.position);

            // The strict comparison keeps the earlier prompt on ties; with authors 3 and 5 units
            // away, the 3-unit one is picked.
            if (closestPrompt is null)
                closestPrompt = prompt;
            else if (Vector3.Distance(closestPrompt.Value.Author.transform.position, UserCombat.Player.transform.position) > weightPrompt)
                closestPrompt = prompt;
        }

        _text.text = closestPrompt is null ? "" : closestPrompt.Value.Text;

        // A prompt without a callback still shows its text but reacts to no key.
        if (closestPrompt?.Callback == null) return;
        if (Input.GetKeyDown(KeyBind.Interaction))
        {
            closestPrompt.Value.Callback();
        }
        else if (closestPrompt.Value.AdditionalKeyCodes is not null && closestPrompt.Value.AdditionalKeyCodes.Any(Input.GetKeyDown))
        {
            closestPrompt.Value.Callback();
        }
    }
}
