using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The player at the keyboard: one typed line is one frame of input.</summary>
public static class Host
{
    /// <summary>
    /// Keys held ("W LeftShift Mouse0"), axes ("Mouse X=0.5"), "wait N", "click NAME", "set NAME VALUE" (drags a slider
    /// or picks a dropdown's option) or "status".
    /// </summary>
    public static void Feed(string line)
    {
        line = line.Trim();
        var held = new List<KeyCode>();
        var axes = new Dictionary<string, float>();
        var frames = 1;
        if (line.StartsWith("wait ") && int.TryParse(line.Substring(5), out var wait)) frames = wait;
        else if (line.StartsWith("click ")) Click(line.Substring(6).Trim());
        else if (line.StartsWith("set ")) Set(line.Substring(4).Trim());
        else if (line == "status") Status();
        else
        {
            // Words are key names, which start with a letter (Enum.TryParse would read "2" or "+2" as KeyCode 2);
            // "Name=value" sets an axis, whose name may have spaces ("Mouse X=0.5").
            var name = "";
            foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = word.IndexOf('=');
                if (eq >= 0 && float.TryParse(word.Substring(eq + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var axis))
                {
                    axes[name + word.Substring(0, eq)] = axis;
                    name = "";
                }
                else if (char.IsLetter(word[0]) && Enum.TryParse(word, true, out KeyCode key) && name == "") held.Add(key);
                else name += word + " ";
            }
            if (name != "") Console.WriteLine($"(unknown input: {name.Trim()})");
        }
        Input.SetFrame(held, axes);
        for (var i = 0; i < frames && !Application.HasQuit; i++) Engine.Frame();
    }

    /// <summary>What the screen shows of the player: where they stand, their health and the weapon in hand.</summary>
    private static void Status()
    {
        var combat = UserCombat.Singleton;
        if (!combat)
        {
            Console.WriteLine("(no player)");
            return;
        }
        var at = combat.transform.position;
        var weapon = combat.SelectedWeapon;
        Console.WriteLine($"(player at {at.x:0.0} {at.y:0.0} {at.z:0.0}, health {combat.Health.Health:0}, armour {combat.Health.Armor:0}, "
            + (weapon ? $"{weapon.name} {weapon.Ammo}/{weapon.MaxRounds}" : "no weapon")
            + (PauseMenu.Enabled ? ", paused" : "") + (FreeCam.Enabled ? ", free camera" : "") + ")");
    }

    private static void Click(string name) => Use(name, "click", target =>
    {
        if (target.GetComponent<Button>() is Button button) button.onClick.Invoke();
        target.GetComponent<IPointerClickHandler>()?.OnPointerClick(new PointerEventData()); // after the button's, as Unity calls each
    });

    /// <summary>"NAME VALUE": sets the named slider's value or dropdown's option index, so its onValueChanged runs.</summary>
    private static void Set(string nameAndValue)
    {
        var space = nameAndValue.LastIndexOf(' ');
        if (space < 0 || !float.TryParse(nameAndValue.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture,
            out var value))
        {
            Console.WriteLine($"(unknown input: set {nameAndValue})");
            return;
        }
        Use(nameAndValue.Substring(0, space), "set", target =>
        {
            if (target.GetComponent<Slider>() is Slider slider) slider.value = value;
            else if (target.GetComponent<Dropdown>() is Dropdown dropdown) dropdown.value = (int)value;
        });
    }

    private static void Use(string name, string verb, Action<GameObject> act)
    {
        var target = GameObject.Find(name);
        if (!target)
        {
            Console.WriteLine($"(nothing named {name} to {verb})");
            return;
        }
        // As Unity's event system does, an exception in a UI handler is logged and the game goes on.
        try
        {
            act(target);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
        }
    }
}
