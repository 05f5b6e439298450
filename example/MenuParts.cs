/*
 * Builds the menu UI as GameObjects and wires each created object into a field of the component
 * that uses it, mostly PauseMenu, LoadingScreen and SettingsButton. PauseMenu creates one hidden
 * "Menu" holding every page; only the pause page starts active, so opening the menu shows it
 * first. Buttons get a caption equal to their name and, when given, a listener calling a PauseMenu
 * method. GraphicsTargets creates tagged objects with post-processing, HDRP volume and light
 * components for the graphics options to change. All parts go through Obj, so each object's name,
 * parent and tag are set in one call.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Experimental.Rendering.HDPipeline;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using static SceneKit;
using Setting = GameSettings.SettingEnum;

/// <summary>
/// UI parts both scenes use: the pause/settings menu, the loading screen and the help-text label. Every clickable
/// object has a name of its own, so `click NAME` finds it.
/// </summary>
public static class MenuParts
{
    /// <summary>
    /// Both value lists are shared by several Options entries; each value becomes a button named
    /// "{setting} {value}", for example "VSync On" or "TextureQuality Med".
    /// </summary>
    private static readonly string[] LowMedHigh = { "Low", "Med", "High" }, OnOff = { "On", "Off" };

    /// <summary>The graphics options the settings buttons offer (PauseMenu's button table).</summary>
    private static readonly (Setting Setting, string[] Values)[] Options =
    {
        (Setting.AntialiasingMode, LowMedHigh), (Setting.TextureQuality, LowMedHigh), (Setting.ShadowQuality, LowMedHigh),
        (Setting.LodBias, LowMedHigh), (Setting.AmbientOcclusion, OnOff), (Setting.VSync, OnOff),
        (Setting.ContactShadows, OnOff), (Setting.MotionBlur, OnOff), (Setting.ScreenSpaceReflections, OnOff),
        (Setting.VolumetricFog, OnOff), (Setting.Grain, OnOff), (Setting.LightingQuality, OnOff)
    };

    /// <summary>
    /// Adds PauseMenu to host with its pages: "Menu" (hidden) holding the pause page and the settings pages. The
    /// settings page's back button runs settingsBack, or returns to the pause page.
    /// </summary>
    public static PauseMenu PauseMenu(GameObject host, UnityAction settingsBack = null)
    {
        host.AddComponent<AudioSource>();
        var pause = host.AddComponent<PauseMenu>();
        var menu = pause.Menu = Obj("Menu", host.transform);
        // Menu starts hidden, and with it every page below it, whatever each page's own active
        // flag says.
        menu.SetActive(false);
        var main = pause.MainMenu = Page("PausePage", menu, true);
        Button("Resume", main, pause.Resume);
        Button("OpenSettings", main, pause.SettingsMenu);
        Button("LoadCheckPoint", main, pause.LoadCheckPoint);
        Button("Quit", main, pause.Quit);

        var settings = pause.Settings = Page("SettingsPage", menu);
        Button("GraphicsMenu", settings, pause.GraphicsSettingsMenu);
        Button("SoundMenu", settings, pause.SoundSettingsMenu);
        Button("ControlMenu", settings, pause.ControlSettingsMenu);
        Button("GameplayMenu", settings, pause.GameplaySettingsMenu);
        // The explicit UnityAction is needed because a method group has no type of its own and
        // cannot be an operand of ??; with settingsBack null, SettingsBack returns to the pause
        // page.
        Button("SettingsBack", settings, settingsBack ?? new UnityAction(pause.OpenMainMenu));

        var graphics = pause.GraphicsSettings = Page("GraphicsPage", menu);
        Button("Low", graphics, pause.Low);
        Button("Medium", graphics, pause.Medium);
        Button("High", graphics, pause.High);
        Button("Fullscreen", graphics, pause.Fullscreen);
        Button("Windowed", graphics, pause.Windowed);
        Button("Borderless", graphics, pause.Borderless);
        // The dropdown is created with no options; nothing here fills it.
        pause.ResolutionDropdown = Obj("Resolution", graphics.transform).AddComponent<Dropdown>();
        pause.BrightnessSlider = Slider("Brightness", graphics);
        // Each option gets a child of the graphics page named after its enum value, holding a
        // SettingsButton; its buttons are created under that child, so AmbientOcclusion gives
        // "AmbientOcclusion/AmbientOcclusion On" and "AmbientOcclusion/AmbientOcclusion Off".
        foreach (var (setting, values) in Options)
        {
            var group = Obj(setting.ToString(), graphics.transform).AddComponent<SettingsButton>();
            group.Setting = setting;
            // The option buttons are passed a null action, so they get no onClick listener here;
            // ToArray builds them all now, while the loop runs, not when Options is first read.
            group.Options = values.Select(value => new SettingsButton.SettingOption
                { ValueName = value, Button = Button($"{setting} {value}", group.gameObject, null) }).ToArray();
        }
        Button("GraphicsBack", graphics, pause.SettingsMenu);

        var sound = pause.SoundsSettings = Page("SoundPage", menu);
        pause.MasterValueSlider = Slider("MasterVolume", sound);
        pause.MusicValueSlider = Slider("MusicVolume", sound);
        pause.AmbientValueSlider = Slider("AmbientVolume", sound);
        pause.DialogValueSlider = Slider("DialogVolume", sound);
        pause.SoundEffectValueSlider = Slider("EffectVolume", sound);
        Button("SoundBack", sound, pause.SettingsMenu);

        var control = pause.ControlSettings = Page("ControlPage", menu);
        // The key-bind labels have spaces in their names and no click handler; they are text
        // fields for PauseMenu to fill.
        pause.InteractionKeyBind = Label("Interaction key", control);
        pause.PrimaryKeyBind = Label("Primary fire key", control);
        pause.SecondaryKeyBind = Label("Secondary fire key", control);
        pause.MeleeKeyBind = Label("Melee key", control);
        pause.ReloadKeyBind = Label("Reload key", control);
        pause.PressAnyKeyToBind = Label("Key bind prompt", control);
        Button("BindInteraction", control, pause.InteractKey);
        Button("BindPrimaryFire", control, pause.PrimaryFireKey);
        Button("BindSecondaryFire", control, pause.SecondaryFireKey);
        Button("BindMelee", control, pause.MeleeKey);
        Button("ResetDefault", control, pause.ResetDefault);
        Button("ControlBack", control, pause.SettingsMenu);

        var gameplay = pause.GameplaySettings = Page("GameplayPage", menu);
        pause.FovSlider = Slider("FOV", gameplay);
        Button("UiOn", gameplay, pause.UiElementsOn);
        Button("UiOff", gameplay, pause.UiElementsOff);
        Button("GameplayBack", gameplay, pause.SettingsMenu);
        return pause;
    }

    /// <summary>What the graphics options switch: post-processing ("MainPP"), the HDRP volume (tag Settings) and the sun.</summary>
    public static void GraphicsTargets()
    {
        // Each effect is added to the fresh volume's profile so that its settings exist and can be
        // looked up.
        var post = Obj("MainPP", null, "MainPP").AddComponent<PostProcessVolume>().profile;
        post.AddSettings<ColorGrading>();
        post.AddSettings<AmbientOcclusion>();
        post.AddSettings<Grain>();
        post.AddSettings<MotionBlur>();
        // The volume is tagged Settings and holds the HDRP overrides the on/off options map to,
        // such as contact shadows and fog.
        var volume = Obj("Volume", null, "Settings").AddComponent<Volume>().profile;
        volume.Add<ContactShadows>();
        volume.Add<ScreenSpaceReflection>();
        volume.Add<VolumetricFog>();
        volume.Add<VisualEnvironment>();
        // The sun sits at height 10 with tag PrimaryLight; HDRP needs HDAdditionalLightData beside
        // its Light.
        var sun = Obj("Sun", null, "PrimaryLight", new Vector3(0, 10, 0));
        sun.AddComponent<Light>();
        sun.AddComponent<HDAdditionalLightData>();
    }

    /// <summary>"LoadingScreen" with its hidden display ("Loading", holding the progress bar).</summary>
    public static LoadingScreen LoadingScreen(Transform parent)
    {
        var loading = Obj("LoadingScreen", parent).AddComponent<LoadingScreen>();
        // Page creates the display inactive, so the loading text and bar stay hidden until
        // LoadingScreen shows them.
        loading.LoadingScreenDisplay = Page("Loading", loading.gameObject);
        loading.LoadingScreenDisplay.AddComponent<Text>().text = "Loading...";
        loading.ProgressBar = Obj("ProgressBar", loading.LoadingScreenDisplay.transform).AddComponent<Image>();
        return loading;
    }

    /// <summary>The help-text label (tag PressE) that shows the nearest prompt.</summary>
    public static HelpTextObject HelpLabel(Transform parent)
    {
        var label = Obj("Help text", parent, "PressE");
        label.AddComponent<TextMeshProUGUI>();
        return label.AddComponent<HelpTextObject>();
    }

    /// <summary>A button that runs action when clicked (its inspector OnClick entry), captioned with its name.</summary>
    public static Button Button(string name, GameObject parent, UnityAction action)
    {
        var button = Obj(name, parent.transform).AddComponent<Button>();
        // The caption is the name itself, so what the screen shows is what a "click NAME" line has
        // to type.
        button.gameObject.AddComponent<Text>().text = name;
        // A null action leaves onClick empty, which the settings option buttons rely on.
        if (action != null) button.onClick.AddListener(action);
        return button;
    }

    /// <summary>
    /// Pages default to inactive; only the caller that passes active as true gets a page shown at
    /// once.
    /// </summary>
    private static GameObject Page(string name, GameObject parent, bool active = false)
    {
        var page = Obj(name, parent.transform);
        page.SetActive(active);
        return page;
    }

    private static Slider Slider(string name, GameObject parent) => Obj(name, parent.transform).AddComponent<Slider>();

    private static TextMeshProUGUI Label(string name, GameObject parent) => Obj(name, parent.transform).AddComponent<TextMeshProUGUI>();
}
