/*
 * Shows a registered full-screen help prompt with a title and text. While one with a callback is
 * up, it sets time scale to 0 and disables player combat and movement each frame. Interaction,
 * Escape or one of the prompt's extra keys runs the callback and re-enables the player. Time scale
 * returns to 1 only on a frame with no prompt left.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class HugeHelpTextObject : MonoBehaviour
{
    public GameObject HelpTextDisplay;
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Text;

    private bool _rollback = false;

    private void Start()
    {
        // Hidden until Update finds a prompt.
        HelpTextDisplay.SetActive(false);
    }

    private void Update()
    {
        if (FreeCam.Enabled || PauseMenu.Enabled)
        {
            HelpTextDisplay.SetActive(false);
            return;
        }

        Prompt? closestPrompt = null;
        for (var i = 0; i < HugeHelpText.Registered.Count; i++)
        {
            var prompt = HugeHelpText.Registered[i];

            if (!prompt.Author)
            {
                HugeHelpText.Remove(prompt.Author);
                continue;
            }

            // This is not a distance search: the last live prompt in the list wins.
            closestPrompt = prompt;
        }

        if (closestPrompt is null)
        {
            HelpTextDisplay.SetActive(false);
            Time.timeScale = 1;
            return;
        }

        HelpTextDisplay.SetActive(true);
        Title.text = closestPrompt.Value.Title ?? "";
        Text.text = closestPrompt.Value.Text ?? "";

        // Without a callback the panel shows but the game keeps running.
        if (closestPrompt?.Callback == null) return;
        
        bool unfreezeGame = true;
        if (Input.GetKeyDown(KeyBind.Interaction) || Input.GetKeyDown(KeyCode.Escape))
        {
            closestPrompt.Value.Callback();
            UserCombat.Singleton.enabled = true;
            UserCombat.Singleton.Controller.enabled = true;
            unfreezeGame = false;
        }
        else if (closestPrompt.Value.AdditionalKeyCodes is not null && closestPrompt.Value.AdditionalKeyCodes.Any(Input.GetKeyDown))
        {
            closestPrompt.Value.Callback();
            UserCombat.Singleton.enabled = true;
            UserCombat.Singleton.Controller.enabled = true;
            unfreezeGame = false;
        }
    
        if (!unfreezeGame) return;
        Time.timeScale = 0;
        UserCombat.Singleton.enabled = false;
        UserCombat.Singleton.Controller.enabled = false;
    }
}
