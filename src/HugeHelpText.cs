/*
 * Holds the shared list of full-screen help prompts shown by HugeHelpTextObject, with Add ignoring
 * a second prompt from an author already listed and Remove dropping the first match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HugeHelpText : MonoBehaviour
{
    public static readonly List<Prompt> Registered = new List<Prompt>();

    public static void Add(Prompt prompt)
    {
        if (Registered.Any(x => x.Author == prompt.Author)) return;

        Registered.Add(prompt);
    }

    public static void Remove(MonoBehaviour author)
    {
        if (Registered.Any(x => x.Author == author))
        {
            Registered.Remove(Registered.First(x => x.Author == author));
        }
    }
}
