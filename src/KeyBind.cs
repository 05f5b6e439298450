/*
 * Holds four input bindings as static KeyCode fields that start at built-in defaults, are
 * overwritten from saved settings after the first scene loads, and are restored and saved again by
 * ResetDefault.
 */
using UnityEngine;
using Mirror;
using UnityEngine.Rendering;
using System;

public static class KeyBind
{
	public static KeyCode PrimaryFire = KeyCode.Mouse0;
	public static KeyCode SecondaryFire = KeyCode.Mouse1;
	public static KeyCode Melee = KeyCode.F;
	public static KeyCode Interaction = KeyCode.E;

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
	public static void ReadSettings()
	{
		// Parsing straight into the fields means an unmatched saved name sets that binding to
		// KeyCode.None instead of keeping its default.
		Enum.TryParse(GameSettings.GetSetting("PrimaryAttackKeyBind"), out PrimaryFire);
		Enum.TryParse(GameSettings.GetSetting("SecondaryAttackKeyBind"), out SecondaryFire);
		Enum.TryParse(GameSettings.GetSetting("MeleeAttackKeyBind"), out Melee);
		Enum.TryParse(GameSettings.GetSetting("InteractionKeyBind"), out Interaction);
		// The pause menu's key labels are refreshed only when its singleton exists.
		if(PauseMenu.Singleton)
			PauseMenu.Singleton.UpdateKeyBindText();
	}

	public static void ResetDefault()
	{
		PrimaryFire = KeyCode.Mouse0;
		SecondaryFire = KeyCode.Mouse1;
		Melee = KeyCode.F;
		Interaction = KeyCode.E;

		GameSettings.SetSetting("PrimaryAttackKeyBind", PrimaryFire);
		GameSettings.SetSetting("SecondaryAttackKeyBind", SecondaryFire);
		GameSettings.SetSetting("MeleeAttackKeyBind", Melee);
		GameSettings.SetSetting("InteractionKeyBind", Interaction);
	}
}
