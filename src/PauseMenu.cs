/*
 * Runs the in-game pause and settings menu. On Escape it opens and closes panels, freezes time and
 * disables the player's combat and movement components while paused. It forwards graphics, sound,
 * control and display choices to GameGraphics, GameSettings, KeyBind and Screen. Start must run
 * first: it sets the static Singleton that the button table's actions call, loads saved values
 * into the sliders and resolution dropdown, and wires the listeners. Each frame Update syncs the
 * cursor, polls for a pending key rebind, and steps one panel back per Escape press. Rebinding is
 * a two-step handshake: a bind button records the pending action, and HandleKeyBinds takes the
 * next pressed key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
	/// <summary>
	/// Parameterless action run when a settings option button is clicked.
	/// </summary>
	private delegate void ButtonPress();
	/// <summary>
	/// Maps a setting name, matched against SettingsButton.Setting.ToString(), to an option name,
	/// matched against each option's ValueName, to the action to run. The actions read Singleton
	/// only when invoked, so they work once Start has assigned it. Settings or options missing from
	/// this table get no handler. For example, TextureQuality "Low" calls TextureQuality(2), so
	/// lower quality uses the larger number.
	/// </summary>
	private static readonly Dictionary<string, Dictionary<string, ButtonPress>> RegisteredButtonPresses = new Dictionary<string, Dictionary<string, ButtonPress>>()
	{
		{ "AntialiasingMode", new Dictionary<string, ButtonPress>() { { "Low", () => Singleton.AntiAliasingLow() }, { "Med", () => Singleton.AntiAliasingMed() }, { "High", () => Singleton.AntiAliasingHigh() } } },
		{ "TextureQuality", new Dictionary<string, ButtonPress>() { { "Low", () => Singleton.TextureQuality(2) }, { "Med", () => Singleton.TextureQuality(1) }, { "High", () => Singleton.TextureQuality(0) } } },
		{ "AmbientOcclusion", new Dictionary<string, ButtonPress>() { { "On", () => Singleton.AmbientOcclusion(true) }, { "Off", () => Singleton.AmbientOcclusion(false) } } },
		{ "VSync", new Dictionary<string, ButtonPress>() { { "On", () => Singleton.VSync(true) }, { "Off", () => Singleton.VSync(false) } } },
		{ "ContactShadows", new Dictionary<string, ButtonPress>() { { "On", () => Singleton.ContactShadows(true) }, { "Off", () => Singleton.ContactShadows(false) } } },
		{ "MotionBlur", new Dictionary<string, ButtonPress>() { { "On", () => Singleton.MotionBlur(true) }, { "Off", () => Singleton.MotionBlur(false) } } },
		{ "LodBias", new Dictionary<string, ButtonPress>() { { "Low", () => Singleton.LodBias(0.4f) }, { "Med", () => Singleton.LodBias(0.7f) }, { "High", () => Singleton.LodBias(1.2f) } } },
		{ "ScreenSpaceReflections", new Dictionary<string, ButtonPress>() { { "On", () => Singleton.ScreenSpaceReflections(true) }, { "Off", () => Singleton.ScreenSpaceReflections(false) } } },
		{ "VolumetricFog", new Dictionary<string, ButtonPress>() { { "On", () => Singleton.VolumetricFog(true) }, { "Off", () => Singleton.VolumetricFog(false) } } },
		{ "Grain", new Dictionary<string, ButtonPress>() { { "On", () => Singleton.Grain(true) }, { "Off", () => Singleton.Grain(false) } } },
		{ "ShadowQuality", new Dictionary<string, ButtonPress>() { { "Low", () => Singleton.ShadowTypeLow() }, { "Med", () => Singleton.ShadowTypeMed() }, { "High", () => Singleton.ShadowTypeHigh() } } },
		{ "LightingQuality", new Dictionary<string, ButtonPress>() { { "Off", () => Singleton.LightingQuality(false) }, { "On", () => Singleton.LightingQuality(true) } } }
	};
	
	[Tooltip("The menu object.")] [SerializeField]
	public GameObject Menu = null;

	[Tooltip("The main menu object.")] [SerializeField]
	public GameObject MainMenu = null;

	[Tooltip("The settings menu object.")] [SerializeField]
	public GameObject Settings = null;

	[Tooltip("The graphics settings menu object.")] [SerializeField]
	public GameObject GraphicsSettings = null;
	
	[Tooltip("The Sounds settings menu object.")] [SerializeField]
	public GameObject SoundsSettings = null;
	
	[Tooltip("The Control settings menu object.")] [SerializeField]
	public GameObject ControlSettings = null;
	
	[Tooltip("The Gameplay settings menu object.")] [SerializeField]
	public GameObject GameplaySettings = null;
	
	[Tooltip("The resolution drop down menu object.")] [SerializeField]
	public Dropdown ResolutionDropdown = null;
	
	[Tooltip("The FOV slider object.")] [SerializeField]
	public Slider FovSlider = null;
	
	[Tooltip("The Brightness slider object.")] [SerializeField]
	public Slider BrightnessSlider = null;
	
	[Tooltip("The Master value slider.")] [SerializeField]
	public Slider MasterValueSlider;
	
	[Tooltip("The Music value slider.")] [SerializeField]
	public Slider MusicValueSlider;
	
	[Tooltip("The Ambient value slider.")] [SerializeField]
	public Slider AmbientValueSlider;
	
	[Tooltip("The Dialog value slider.")] [SerializeField]
	public Slider DialogValueSlider;
	
	[Tooltip("The SoundEffect value slider.")] [SerializeField]
	public Slider SoundEffectValueSlider;

	[Header("Key Binds")] [SerializeField]
	public TextMeshProUGUI InteractionKeyBind;
	
	[SerializeField]
	public TextMeshProUGUI PrimaryKeyBind;
	
	[SerializeField]
	public TextMeshProUGUI SecondaryKeyBind;
	
	[SerializeField]
	public TextMeshProUGUI MeleeKeyBind;
	
	[SerializeField]
	public TextMeshProUGUI ReloadKeyBind;
	
	[SerializeField]
	public TextMeshProUGUI PressAnyKeyToBind;

	/// <summary>
	/// When true, Update leaves the cursor's visibility and lock state alone.
	/// </summary>
	public bool NoLockMouse = false;
	
	[Header("Audio")] [SerializeField]
	public AudioClip ClickSound;

	private AudioSource _audioSource;
	public static PauseMenu Singleton;
	/// <summary>
	/// Whether the menu counts as open; each frame it drives cursor visibility and whether the
	/// GameSaver pause menu is active.
	/// </summary>
	public static bool Enabled { get; private set; } = false;
	/// <summary>
	/// Action waiting for a new key; None means no rebind is in progress.
	/// </summary>
	private Key _key = Key.None;
	/// <summary>
	/// Remembers whether any of the player's three components were enabled when the menu opened, so
	/// Resume re-enables them only if they were on before pausing.
	/// </summary>
	private bool _enable;
	private static GameObject Player => UserCombat.Player;
	/// <summary>
	/// When false, Escape no longer opens or closes the menu; it only steps from an open sub-panel
	/// back to Settings, and Resume leaves Menu visible.
	/// </summary>
	public static bool EscapeActive = true;
	private enum Key
	{
		None,
		PrimaryFire,
		SecondaryFire,
		Melee,
		Interaction
	}

	private void Start()
	{
		_audioSource = GetComponent<AudioSource>();
		// Passing true includes inactive children, so buttons on panels hidden at startup are
		// found too.
		_settingsButtons = GetComponentsInChildren<SettingsButton>(true);
		
		// Must be set before any table action runs, since those lambdas go through Singleton.
		Singleton = this;
		var buttons = GetComponentsInChildren<Button>(true);

		foreach (var button in buttons)
		{
			Debug.Log($"{button.gameObject.name} is a button");
			button.onClick.AddListener(() =>
			{
				_audioSource.clip = ClickSound;
				_audioSource.Play();
			});
		}

		// For each recognised setting and option, a click runs the table action, then marks the
		// chosen button black and its siblings gray so the row shows the current choice.
		foreach (var setting in _settingsButtons)
		{
			if (!RegisteredButtonPresses.ContainsKey(setting.Setting.ToString())) continue;
			var press = RegisteredButtonPresses[setting.Setting.ToString()];
			foreach (var button in setting.Options)
			{
				if (!press.ContainsKey(button.ValueName)) continue;
				var option = press[button.ValueName];
				button.Button.onClick.AddListener(() =>
				{
					Debug.Log($"{setting.Setting} Invoked with {button.ValueName}");
					option();
					// ColorBlock is a struct returned by value, so the whole block is rebuilt and
					// reassigned to change normalColor.
					button.Button.colors = new ColorBlock()
					{
						colorMultiplier = button.Button.colors.colorMultiplier,
						disabledColor = button.Button.colors.disabledColor,
						fadeDuration = button.Button.colors.fadeDuration,
						highlightedColor = button.Button.colors.highlightedColor,
						normalColor = Color.black,
						pressedColor = button.Button.colors.pressedColor,
					};
					// Siblings are all buttons under the clicked button's parent, so each
					// setting's options need a parent of their own or other settings' buttons get
					// grayed as well.
					foreach (var others in button.Button.transform.parent.GetComponentsInChildren<Button>())
					{
						if (others == button.Button) continue;
						others.colors = new ColorBlock()
						{
							colorMultiplier = others.colors.colorMultiplier,
							disabledColor = others.colors.disabledColor,
							fadeDuration = others.colors.fadeDuration,
							highlightedColor = others.colors.highlightedColor,
							normalColor = Color.gray,
							pressedColor = others.colors.pressedColor
						};
					}
				});
			}
		}

		// Saved values are strings parsed with the invariant culture, so they must use a dot
		// separator such as "0.75"; a malformed value throws and stops the rest of Start. Sliders
		// are set before their listeners are added, so loading does not write values straight
		// back.
		MasterValueSlider.value = float.Parse(GameSettings.GetSetting("MasterSound"), CultureInfo.InvariantCulture);
		// Master volume is applied immediately; the other sound sliders only store their values.
		AudioListener.volume = MasterValueSlider.value;
		MusicValueSlider.value = float.Parse(GameSettings.GetSetting("MusicSound"), CultureInfo.InvariantCulture);
		AmbientValueSlider.value = float.Parse(GameSettings.GetSetting("AmbientSound"), CultureInfo.InvariantCulture);
		DialogValueSlider.value = float.Parse(GameSettings.GetSetting("DialogSound"), CultureInfo.InvariantCulture);
		SoundEffectValueSlider.value = float.Parse(GameSettings.GetSetting("EffectSound"), CultureInfo.InvariantCulture);

		BrightnessSlider.value = float.Parse(GameSettings.GetSetting("Brightness"), CultureInfo.InvariantCulture);
		
		FovSlider.value = float.Parse(GameSettings.GetSetting("FOV"), CultureInfo.InvariantCulture);


		// The saved resolution is width and height joined by 'x'. For example, "1920x1080" splits
		// into "1920" and "1080", which are compared below as "1920 x 1080".
		var resSplit = GameSettings.GetSetting("Resolution").Split('x');
		var resolutions = Screen.resolutions;
		// If several entries share that size, such as different refresh rates, each later match
		// overwrites the value, so the last one is selected. The loop after AddOptions repeats
		// this match.
		for (var i = 0; i < resolutions.Length; i++)
		{
			if (ResToString(resolutions[i]) != resSplit[0] + " x " + resSplit[1]) continue;
			ResolutionDropdown.value = i;
		}

		// Indexes the resolutions array captured above, so dropdown position i must stay paired
		// with Screen.resolutions[i]. The chosen size is saved and applied with the saved
		// fullscreen flag.
		ResolutionDropdown.onValueChanged.AddListener(a =>
		{
			GameSettings.SetSetting("Resolution", $"{resolutions[ResolutionDropdown.value].width}x{resolutions[ResolutionDropdown.value].height}");
			Screen.SetResolution(resolutions[ResolutionDropdown.value].width, resolutions[ResolutionDropdown.value].height,
				bool.Parse(GameSettings.GetSetting("Fullscreen")));
		});
		// Applies the saved size at startup whether or not it matched a listed resolution.
		Screen.SetResolution(int.Parse(resSplit[0]), int.Parse(resSplit[1]), bool.Parse(GameSettings.GetSetting("Fullscreen")));

		MasterValueSlider.onValueChanged.AddListener(value =>
		{
			GameSettings.SetSetting("MasterSound", value);
			AudioListener.volume = value;

		});

		MusicValueSlider.onValueChanged.AddListener(value =>
		{
			GameSettings.SetSetting("MusicSound", value);
		});
		
		AmbientValueSlider.onValueChanged.AddListener(value =>
		{
			GameSettings.SetSetting("AmbientSound", value);
		});
		
		DialogValueSlider.onValueChanged.AddListener(value =>
		{
			GameSettings.SetSetting("DialogSound", value);
		});
		
		SoundEffectValueSlider.onValueChanged.AddListener(value =>
		{
			GameSettings.SetSetting("EffectSound", value);
		});

		BrightnessSlider.onValueChanged.AddListener(value =>
		{
			GameSettings.SetSetting("Brightness", value);
			GameGraphics.Brightness = value;
		});

		var options = new List<string>();
		// Being a local function, this is usable in the earlier loop too; both matching passes
		// rely on its "W x H" format.
		string ResToString(Resolution res) => $"{res.width} x {res.height}";
		// Empty placeholders are added first and their text filled in next, keeping option i
		// paired with resolutions[i].
		for (var i = 0; i < resolutions.Length; i++)
		{
			options.Add(string.Empty);
		}
		ResolutionDropdown.AddOptions(options);
		
		for (var i = 0; i < resolutions.Length; i++)
		{
			ResolutionDropdown.options[i].text = ResToString(resolutions[i]);
			if (ResolutionDropdown.options[i].text == resSplit[0] + " x " + resSplit[1]) ResolutionDropdown.value = i;
		}

		FovSlider.onValueChanged.AddListener(value =>
		{
			GameSettings.SetSetting("FOV", value);
			// Mathf.Lerp clamps the slider value to 0..1 and maps it onto 40 to 60 degrees; for
			// example, 0.5 gives 50. This needs UserCombat.Player to exist when the slider moves.
			UserCombat.Player.GetComponentInChildren<Camera>().fieldOfView = Mathf.Lerp(40, 60, value);
			
		});
	}
	

	// Update is called once per frame
	private void Update()
	{
		// The cursor is free while the menu is open and locked to the game otherwise.
		if (!NoLockMouse)
		{
			Cursor.visible = Enabled;
			Cursor.lockState = Enabled ? CursorLockMode.None : CursorLockMode.Locked;
		}

		if (GameSaver.PauseMenu)
		{
			GameSaver.PauseMenu.gameObject.SetActive(Enabled);
		}

		// Runs every frame even while the menu is closed, so a pending rebind takes the next key
		// pressed anywhere.
		HandleKeyBinds();

		// Returns unless Escape was pressed while one of the four sub-panels is open; in that case
		// it goes back to the Settings panel.
		if (EscapeActive == false)
		{
			if (!GraphicsSettings.activeSelf && !SoundsSettings.activeSelf && !ControlSettings.activeSelf &&
			    !GameplaySettings.activeSelf || !Input.GetKeyDown(KeyCode.Escape)) return;

			Enabled = true;
			SettingsMenu();
		}
		else
		{
			// While the free camera is active, Escape toggles the graphics panel directly instead
			// of the full pause flow, and time is not frozen.
			if (FreeCam.Enabled && Input.GetKeyDown(KeyCode.Escape))
			{
				if (GraphicsSettings.activeSelf)
				{
					Debug.Log("Resuming Cam");
					Enabled = false;
					Menu.SetActive(false);
					MainMenu.SetActive(true);
					GraphicsSettings.SetActive(false);
				}
				else
				{
					Debug.Log("Starting Graphics Settings");
					Enabled = true;
					Menu.SetActive(true);
					MainMenu.SetActive(false);
					GraphicsSettings.SetActive(true);
				}
			}
			else if (Input.GetKeyDown(KeyCode.Escape) && !Binoculars.InUse)
			{
				if (!Enabled)
				{
					Enabled = true;
					// Freezes time-scaled gameplay while paused; Resume sets it back to 1.
					Time.timeScale = 0;
					Menu.SetActive(true);
					MainMenu.SetActive(true);
					Settings.SetActive(false);
					GraphicsSettings.SetActive(false);
					// Panels are shown before these checks, so the menu still opens with no player
					// or controller; _enable then keeps its previous value.
					if (!Player) return;
					if (!UserCombat.Singleton.Controller) return;
					// Captured before disabling, so Resume knows whether to restore control.
					_enable = UserCombat.Singleton.enabled || UserCombat.Singleton.Controller.enabled || UserCombat.Singleton.CharacterController.enabled;
					UserCombat.Singleton.enabled = false;
					UserCombat.Singleton.Controller.enabled = false;
					UserCombat.Singleton.CharacterController.enabled = false;
				}
				else
				{
					// Closing steps back one level per press: Settings goes to the main menu, a
					// sub-panel goes to Settings, and only the main menu resumes play.
					if (Settings.activeSelf)
					{
						Enabled = true;
						OpenMainMenu();
					}
					else if (GraphicsSettings.activeSelf || SoundsSettings.activeSelf || ControlSettings.activeSelf || GameplaySettings.activeSelf)
					{
						Enabled = true;
						SettingsMenu();
					}
					else
					{
						Resume();
						Enabled = false;
					}

				}
			}
		}
	}

	/// <summary>
	/// Refreshes the labels from KeyBind each frame so they follow rebinds and resets.
	/// </summary>
	public void UpdateKeyBindText()
	{
		InteractionKeyBind.text = KeyBind.Interaction.ToString();
		PrimaryKeyBind.text = KeyBind.PrimaryFire.ToString();
		SecondaryKeyBind.text = KeyBind.SecondaryFire.ToString();
		MeleeKeyBind.text = KeyBind.Melee.ToString();
	}

	private SettingsButton[] _settingsButtons;

	public void HandleKeyBinds()
	{
		PressAnyKeyToBind.text = _key != Key.None ? $"Press the new key to bind to {_key}" : "";
		UpdateKeyBindText();
		if (PressedKey == KeyCode.None) return;
		// Escape cancels a pending rebind instead of being bound; Update reads the same press
		// afterwards, so it can also step back through the menu.
		if (PressedKey is KeyCode.Escape) _key = Key.None;
		// Each case stores the key in KeyBind for immediate use and in GameSettings under its own
		// name, then clears the pending action.
		switch (_key)
		{
			case Key.None: return;
			case Key.Interaction:
				KeyBind.Interaction = PressedKey;
				GameSettings.SetSetting("InteractionKeyBind", PressedKey);
				_key = Key.None;
				break;
			case Key.PrimaryFire:
				KeyBind.PrimaryFire = PressedKey;
				GameSettings.SetSetting("PrimaryAttackKeyBind", PressedKey);

				_key = Key.None;
				break;
			case Key.SecondaryFire:
				KeyBind.SecondaryFire = PressedKey;
				GameSettings.SetSetting("SecondaryAttackKeyBind", PressedKey);

				_key = Key.None;
				break;
			case Key.Melee:
				KeyBind.Melee = PressedKey;
				GameSettings.SetSetting("MeleeAttackKeyBind", PressedKey);

				_key = Key.None;
				break;
			// Reached only by a Key member that has no case here.
			default:
				throw new Exception("¯\\_(ツ)_/¯");
		}
	}

	/// <summary>
	/// Scans every KeyCode value and returns the first one pressed down this frame, in enum order,
	/// or None. HandleKeyBinds reads it several times, and within one frame each read gives the
	/// same answer.
	/// </summary>
	private static KeyCode PressedKey
	{
		get
		{
			foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
			{
				if (!Input.GetKeyDown(key)) continue;
				return key;
			}

			return KeyCode.None;
		}
	}

	/// <summary>
	/// These four only mark the pending action; HandleKeyBinds takes the key itself.
	/// </summary>
	public void PrimaryFireKey()
	{
		_key = Key.PrimaryFire;
	}

	public void SecondaryFireKey()
	{
		_key = Key.SecondaryFire;
	}

	public void MeleeKey()
	{
		_key = Key.Melee;
	}

	public void InteractKey()
	{
		_key = Key.Interaction;
	}

	/// <summary>
	/// Also cancels any pending rebind before KeyBind restores its defaults.
	/// </summary>
	public void ResetDefault()
	{
		_key = Key.None;
		KeyBind.ResetDefault();
	}
	
	public void UiElementsOn()
	{
		UserCombat.Singleton.HUD.SetActive(true);
	}

	public void UiElementsOff()
	{
		UserCombat.Singleton.HUD.SetActive(false);
	}
	
	/// <summary>
	/// Closes every panel and restores time. It re-enables the player's components only if a player
	/// exists, the free camera is off, and _enable shows they were on when the menu opened.
	/// </summary>
	public void Resume()
	{
		Debug.Log("Resume");
		Enabled = false;
		if (EscapeActive)
		{
			Menu.SetActive(false);
		}
		Settings.SetActive(false);
		GraphicsSettings.SetActive(false);
		SoundsSettings.SetActive(false);
		ControlSettings.SetActive(false);
		GameplaySettings.SetActive(false);
		Time.timeScale = 1;
		if (!Player) return;
		if (FreeCam.Enabled) return;
		if (!UserCombat.Singleton) return;
		if (!_enable) return;
		UserCombat.Singleton.enabled = true;
		UserCombat.Singleton.Controller.enabled = true;
		UserCombat.Singleton.CharacterController.enabled = true;

	}

	/// <summary>
	/// Unpauses first so time runs after the active scene reloads; LoadOnLoadScene is set before
	/// the switch begins.
	/// </summary>
	public void LoadCheckPoint()
	{
		Resume();
		GameSaves.LoadOnLoadScene = true;
		LoadingScreen.ToggleSceneSwitch(SceneManager.GetActiveScene().name);
	}

	public void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Shows only the main panel among the menu's panels; Menu and Enabled are left unchanged.
	/// </summary>
	public void OpenMainMenu()
	{
		Settings.SetActive(false);
		GraphicsSettings.SetActive(false);
		ControlSettings.SetActive(false);
		SoundsSettings.SetActive(false);
		GameplaySettings.SetActive(false);
		MainMenu.SetActive(true);
	}

	public void SettingsMenu()
	{
		Debug.Log("Settings.");
		MainMenu.SetActive(false);
		ControlSettings.SetActive(false);
		SoundsSettings.SetActive(false);
		GraphicsSettings.SetActive(false);
		GameplaySettings.SetActive(false);
		Settings.SetActive(true);
	}
	
	public void GraphicsSettingsMenu()
	{
		Debug.Log("Graphics Settings Menu...");
		MainMenu.SetActive(false);
		Settings.SetActive(false);
		ControlSettings.SetActive(false);
		GameplaySettings.SetActive(false);
		GraphicsSettings.SetActive(true);
	}
	
	public void SoundSettingsMenu()
	{
		Debug.Log("Sounds Settings Menu...");
		MainMenu.SetActive(false);
		Settings.SetActive(false);
		ControlSettings.SetActive(false);
		GameplaySettings.SetActive(false);
		SoundsSettings.SetActive(true);
	}
	
	public void ControlSettingsMenu()
	{
		Debug.Log("Control Settings Menu...");
		MainMenu.SetActive(false);
		Settings.SetActive(false);
		SoundsSettings.SetActive(false);
		GameplaySettings.SetActive(false);
		ControlSettings.SetActive(true);
	}

	public void GameplaySettingsMenu()
	{
		Debug.Log("Gameplay Settings Menu...");
		MainMenu.SetActive(false);
		Settings.SetActive(false);
		SoundsSettings.SetActive(false);
		ControlSettings.SetActive(false);	
		GameplaySettings.SetActive(true);
	}

	/// <summary>
	/// The presets set the same values the table's Low, Med and High buttons do. They leave VSync
	/// and LightingQuality unchanged and do not recolour the option buttons.
	/// </summary>
	public void Low()
	{
		AntiAliasingLow();
		AmbientOcclusion(false);
		Grain(false);
		MotionBlur(false);
		ShadowTypeLow();
		ContactShadows(false);
		ScreenSpaceReflections(false);
		VolumetricFog(false);

		TextureQuality(2);
		LodBias(0.4f);
	}

	public void Medium()
	{
		AntiAliasingMed();
		AmbientOcclusion(true);
		Grain(true);
		MotionBlur(true);
		ShadowTypeMed();
		ContactShadows(true);
		ScreenSpaceReflections(true);
		VolumetricFog(true);
		
		TextureQuality(1);
		LodBias(0.7f);
	}
	
	public void High()
	{
		AntiAliasingHigh();
		AmbientOcclusion(true);
		Grain(true);
		MotionBlur(true);
		ShadowTypeHigh();
		ContactShadows(true);
		ScreenSpaceReflections(true);
		VolumetricFog(true);
		
		TextureQuality(0);
		LodBias(1.2f);
	}

	/// <summary>
	/// Fullscreen and Borderless both save true, so the saved setting only tells windowed from full
	/// screen; Start reapplies it through the fullscreen flag of Screen.SetResolution.
	/// </summary>
	public void Fullscreen()
	{
		Debug.Log("Fullscreen");
		Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
		Screen.fullScreen = true;
		GameSettings.SetSetting("Fullscreen", true);

	}
	public void Windowed()
	{
		Debug.Log("Windowed");
		Screen.fullScreenMode = FullScreenMode.Windowed;
		Screen.fullScreen = false;
		GameSettings.SetSetting("Fullscreen", false);
	}
	public void Borderless()
	{
		Debug.Log("Borderless");
		Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
		Screen.fullScreen = true;
		GameSettings.SetSetting("Fullscreen", true);

	}
	/// <summary>
	/// These setters pass the choice straight to GameGraphics; none of them calls GameSettings
	/// here.
	/// </summary>
	public void AntiAliasingLow()
	{
		GameGraphics.AntiAliasing = PostProcessLayer.Antialiasing.None;
	}

	public void AntiAliasingMed()
	{
		GameGraphics.AntiAliasing = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
	}
	
	public void AntiAliasingHigh()
	{
		GameGraphics.AntiAliasing = PostProcessLayer.Antialiasing.TemporalAntialiasing;
	}

	public void AmbientOcclusion(bool setting)
	{
		GameGraphics.AmbientOcclusion = setting;
		
	}

	public void Grain(bool setting)
	{
		GameGraphics.Grain = setting;
		
	}

	public void MotionBlur(bool setting)
	{
		GameGraphics.MotionBlur = setting;
	}

	/// <summary>
	/// Passed through unchanged; the table and presets use 0 for High, 1 for Med and 2 for Low.
	/// </summary>
	public void TextureQuality(int setting)
	{
		GameGraphics.TextureQuality = setting;
	}

	public void VSync(bool setting)
	{
		GameGraphics.VSync = setting;
	}

	/// <summary>
	/// Low turns shadows off entirely, Med allows hard shadows only, High allows all.
	/// </summary>
	public void ShadowTypeLow()
	{
		GameGraphics.ShadowQuality = ShadowQuality.Disable;
	}

	public void ShadowTypeMed()
	{
		GameGraphics.ShadowQuality = ShadowQuality.HardOnly;
	}

	public void ShadowTypeHigh()
	{
		GameGraphics.ShadowQuality = ShadowQuality.All;
	}
	
	public void LightingQuality(bool setting)
	{
		GameGraphics.LightingQuality = setting;
	}
	public void ContactShadows(bool setting)
	{
		GameGraphics.ContactShadows = setting;
	}
	public void ScreenSpaceReflections(bool setting)
	{
		GameGraphics.ScreenSpaceReflections = setting;
	}
	public void VolumetricFog(bool setting)
	{
		GameGraphics.VolumetricFog = setting;
	}
	
	/// <summary>
	/// The table and presets use 0.4, 0.7 and 1.2 for Low, Med and High.
	/// </summary>
	public void LodBias(float setting)
	{
		Debug.Log("Lod bias: " + setting);
		GameGraphics.LodBias = setting;
		
	}
}
