/*
 * Keeps the shared list of interaction prompts that HelpTextObject shows, with Enabled letting
 * other code hide them all.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class HelpText
{
    public static readonly List<Prompt> Registered = new List<Prompt>();

    public static bool Enabled = true;

    public static void Add(Prompt prompt)
    {
        // A second prompt from an author already listed is ignored until Remove drops the first.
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
