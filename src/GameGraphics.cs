/*
 * Reads saved graphics options from GameSettings and applies each to Unity's quality settings, the
 * player's post-process layer, or volume profiles found by tag in the loaded scene. Every setter
 * both saves its value through GameSettings.SetSetting and pushes it to the engine, so loading
 * also writes each value back. Texture quality is read before the first scene loads. The rest
 * waits until after loading, because most setters look up objects tagged Player, PrimaryLight,
 * MainPP or Settings.
 */
using System;
using System.Globalization;
using Mirror;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Experimental.Rendering.HDPipeline;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Experimental.GlobalIllumination;
using UnityEngine.SceneManagement;
using Volume = UnityEngine.Experimental.Rendering.Volume;


/// <summary>
/// Collection for setting graphical settings
/// </summary>
public static class GameGraphics
{
	/// <summary>
	/// Copies of the last applied values, returned by the getters instead of querying the engine,
	/// so they hold type defaults until ReadSettings runs.
	/// </summary>
	private static PostProcessLayer.Antialiasing _antiAliasing;
	private static ShadowQuality _shadowQuality;
	private static bool _ambientOcclusion;
	private static bool _grain;
	private static bool _motionBlur;
	private static int _textureQuality;
	private static bool _vSync;
	private static bool _contactShadows;
	private static bool _ssr;
	private static bool _volumetricFog;
	private static float _brightness;

	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	public static void ReadSettingsBefore()
	{
		// Runs before any scene loads so the mip limit is in place before scene textures are used;
		// masterTextureLimit 0 is full resolution and each step halves it, so a saved 2 gives
		// quarter-size textures. int.Parse throws if the saved text is not an integer.
		TextureQuality = int.Parse(GameSettings.GetSetting("TextureQuality"));
		QualitySettings.masterTextureLimit = _textureQuality;
	}

	/// <summary>
	/// Reads and Applies saved settings; UserCombat.Start runs it once the player is set
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
	public static void ReadSettings()
	{
		// In the scene named Main Menu nothing is read, so no setter below looks up tagged objects
		// there.
		if(SceneManager.GetActiveScene().name == "Main Menu")
			return;
		
		AmbientOcclusion = bool.Parse(GameSettings.GetSetting("AmbientOcclusion"));
		Grain = bool.Parse(GameSettings.GetSetting("Grain"));
		MotionBlur = bool.Parse(GameSettings.GetSetting("MotionBlur"));
		VSync = bool.Parse(GameSettings.GetSetting("VSync"));
		ContactShadows = bool.Parse(GameSettings.GetSetting("ContactShadows"));
		ContactShadows = bool.Parse(GameSettings.GetSetting("ContactShadows"));
		ScreenSpaceReflections = bool.Parse(GameSettings.GetSetting("ScreenSpaceReflections"));
		VolumetricFog = bool.Parse(GameSettings.GetSetting("VolumetricFog"));
		// Invariant culture makes a value written with a dot, such as 1.5, parse the same whatever
		// the system's decimal separator.
		LodBias = float.Parse(GameSettings.GetSetting("LodBias"), CultureInfo.InvariantCulture);
		LightingQuality = bool.Parse(GameSettings.GetSetting("LightingQuality"));
		Brightness = float.Parse(GameSettings.GetSetting("Brightness"), CultureInfo.InvariantCulture);

		// When the saved text matches no member, TryParse leaves the local at the enum's zero
		// value, so ShadowQuality becomes Disable and antialiasing becomes None.
		Enum.TryParse(GameSettings.GetSetting("ShadowQuality"), out ShadowQuality shadowQuality);
		Enum.TryParse(GameSettings.GetSetting("AntialiasingMode"),
			out PostProcessLayer.Antialiasing antialiasing);
		ShadowQuality = shadowQuality;
		AntiAliasing = antialiasing;
	}

	public static PostProcessLayer.Antialiasing AntiAliasing
	{
		set
		{
			// Without a player nothing is saved or stored, since the layer is found under the
			// Player-tagged object.
			if(UserCombat.Player == null)
				return;
			GameSettings.SetSetting("AntialiasingMode", value);
			_antiAliasing = value;
			// Reads back through the getter, so the field assignment above has to come first.
			GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<PostProcessLayer>().antialiasingMode =
				AntiAliasing;
		}
		get => _antiAliasing;
	}

	public static bool LightingQuality
	{
		// No backing field: the value lives on the PrimaryLight object's HD light data and is
		// looked up by tag on every get and set.
		get => GameObject.FindGameObjectWithTag("PrimaryLight").GetComponent<HDAdditionalLightData>()
			.nonLightmappedOnly;
		set
		{
			GameObject.FindGameObjectWithTag("PrimaryLight").GetComponent<HDAdditionalLightData>().nonLightmappedOnly =
				value;
			GameSettings.SetSetting("LightingQuality", value);
		}
	}

	public static float Brightness
	{
		get => _brightness;
		set
		{
			_brightness = value;
			// Overrides color grading post-exposure on the MainPP volume, an exposure offset where
			// 0 leaves the image unchanged and 1 doubles it.
			GameObject.FindGameObjectWithTag("MainPP").GetComponent<PostProcessVolume>().profile
				.GetSetting<ColorGrading>().postExposure.Override(value);
			GameSettings.SetSetting("Brightness", value);
		}
	}

	public static bool AmbientOcclusion
	{
		get => _ambientOcclusion;
		set
		{
			GameSettings.SetSetting("AmbientOcclusion", value);
			_ambientOcclusion = value;
			var mainPp = GameObject.FindGameObjectWithTag("MainPP");
			// A missing MainPP object converts to false, so the value is still saved and stored
			// but nothing is applied; Grain does the same.
			if(mainPp)
				mainPp.GetComponent<PostProcessVolume>().profile
					.GetSetting<UnityEngine.Rendering.PostProcessing.AmbientOcclusion>().enabled.Override(value);
		}
	}

	public static bool Grain
	{
		get => _grain;
		set
		{
			GameSettings.SetSetting("Grain", value);
			_grain = value;
			if(!GameObject.FindGameObjectWithTag("MainPP"))
				return;
			GameObject.FindGameObjectWithTag("MainPP").GetComponent<PostProcessVolume>().profile
				.GetSetting<UnityEngine.Rendering.PostProcessing.Grain>().enabled.Override(value);
		}
	}

	public static bool MotionBlur
	{
		get => _motionBlur;
		set
		{
			GameSettings.SetSetting("MotionBlur", value);
			_motionBlur = value;
			GameObject.FindGameObjectWithTag("MainPP").GetComponent<PostProcessVolume>().profile
				.GetSetting<UnityEngine.Rendering.PostProcessing.MotionBlur>().enabled.Override(value);
		}
	}

	public static int TextureQuality
	{
		get => _textureQuality;
		set
		{
			GameSettings.SetSetting("TextureQuality", value);
			_textureQuality = value;
		}
	}

	public static bool VSync
	{
		get => _vSync;
		set
		{
			GameSettings.SetSetting("VSync", value);
			_vSync = value;
			// vSyncCount 1 waits for every vertical blank; 0 presents frames without waiting.
			QualitySettings.vSyncCount = _vSync ? 1 : 0;
		}
	}

	public static ShadowQuality ShadowQuality
	{
		get => _shadowQuality;
		set
		{
			GameSettings.SetSetting("ShadowQuality", value);
			_shadowQuality = value;
			QualitySettings.shadows = _shadowQuality;
		}
	}

	public static bool ContactShadows
	{
		get => _contactShadows;
		set
		{
			GameSettings.SetSetting("ContactShadows", value);
			_contactShadows = value;
			// Overrides the ContactShadows component's enable parameter in the Settings volume's
			// profile.
			GameObject.FindGameObjectWithTag("Settings").GetComponent<Volume>().profile
				.TryGet(out ContactShadows contactShadows);
			contactShadows.enable.Override(value);
		}
	}

	public static bool ScreenSpaceReflections
	{
		get => _ssr;
		set
		{
			GameSettings.SetSetting("ScreenSpaceReflections", value);
			_ssr = value;
			GameObject.FindGameObjectWithTag("Settings").GetComponent<Volume>().profile
				.TryGet(out ScreenSpaceReflection reflection);
			// Here the whole component is switched through active rather than through a parameter
			// override.
			reflection.active = value;
		}
	}

	public static bool VolumetricFog
	{
		get => _volumetricFog;
		set
		{
			GameSettings.SetSetting("VolumetricFog", value);
			_volumetricFog = value;
			GameObject.FindGameObjectWithTag("Settings").GetComponent<Volume>().profile
				.TryGet(out VolumetricFog volumetricFog);
			GameObject.FindGameObjectWithTag("Settings").GetComponent<Volume>().profile
				.TryGet(out VisualEnvironment visualEnvironment);
			volumetricFog.active = value;
			// Turning volumetric fog off switches the fog type back to Exponential, so some fog
			// remains.
			visualEnvironment.fogType.value = _volumetricFog ? FogType.Volumetric : FogType.Exponential;
		}
	}

	public static float LodBias
	{
		// Reads the live engine value, so changes made elsewhere to QualitySettings.lodBias show
		// here.
		get => QualitySettings.lodBias;
		set
		{
			GameSettings.SetSetting("LodBias", value);
			QualitySettings.lodBias = value;
		}
	}
}
