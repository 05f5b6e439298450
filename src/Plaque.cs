using System;
using UnityEngine;

/// <summary>
/// A readable plaque: within 1.5 units the interaction key opens its pages on the plaque panel and
/// turns them; it closes after the last page or when the player walks away. Escape is left to the
/// pause menu, which only the binoculars hold back.
/// </summary>
public class Plaque : MonoBehaviour
{
    /// <summary>
    /// Static, so the one plaque panel shows while any plaque is being read.
    /// </summary>
    public static bool Used;

    [Serializable]
    public class PlaquePage
    {
        public string PageName;
        [TextArea] public string Content;
    }

    public PlaquePage[] Pages;

    /// <summary>
    /// The page being read, or -1 while closed.
    /// </summary>
    private int _page = -1;

    private void Update()
    {
        if (!UserCombat.Player) return;
        var near = Vector3.Distance(transform.position, UserCombat.Player.transform.position) < 1.5f;
        // Walking away closes it, so the interaction key is left to what is near.
        if (_page >= 0 && !near) Close();
        if (_page >= 0)
        {
            // Re-registered every frame while reading, like the binoculars, so the interaction key
            // stays bound; the empty text shows no prompt message.
            HelpText.Add(new Prompt
            {
                Author = this,
                Text = "",
                Callback = () =>
                {
                    if (++_page < Pages.Length)
                    {
                        PlaqueDisplay.SetContent(Pages[_page]);
                        return;
                    }

                    Close();
                }
            });
        }
        else if (near)
        {
            HelpText.Add(new Prompt
            {
                Author = this,
                Text = $"Press {KeyBind.Interaction} to read the plaque.",
                Callback = () =>
                {
                    Used = true;
                    _page = 0;
                    PlaqueDisplay.SetContent(Pages[0]);
                    // Swapped for the reading prompt on the next Update.
                    HelpText.Remove(this);
                }
            });
        }
        else
        {
            HelpText.Remove(this);
        }
    }

    /// <summary>
    /// Unloaded while read, it closes the panel, which the next scene's plaques share.
    /// </summary>
    private void OnDestroy()
    {
        if (_page >= 0) Close();
    }

    private void Close()
    {
        _page = -1;
        Used = false;
        HelpText.Remove(this);
    }
}
