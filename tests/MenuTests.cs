/*
 * Tests the menus, settings file, key binding and save slots by driving the game with typed input
 * and clicks. Fresh first reads Play.Home, then deletes the settings file and the four save files
 * at paths taken from private static fields, so each test starts as a first launch would. Setting
 * and Number read values back through GameSettings.GetSetting, the same call the game uses. Ui,
 * Post and Hdrp find live components by object name. Many tests change a value, check both the
 * engine state and the saved text, and then call Play.Start again to check the value is loaded.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Experimental.Rendering.HDPipeline;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Flags for the private static fields that hold the file paths.
    /// </summary>
    private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static;

    private static string SettingsFile => (string)typeof(GameSettings).GetField("Path", Hidden).GetValue(null);

    /// <summary>
    /// Builds a slot's save path from SavePath. For example, slot 2 gives a path that ends in
    /// "game2".
    /// </summary>
    private static string SaveFile(int slot) => (string)typeof(GameSaves).GetField("SavePath", Hidden).GetValue(null) + "game" + slot;

    /// <summary>Starts a scene as a first launch would find it: no settings file, empty save slots; one frame played.</summary>
    private static void Fresh(string scene = "Campaign")
    {
        _ = Play.Home; // first: it points HOME at a temporary folder before the game's paths are read
        File.Delete(SettingsFile);
        // File.Delete does not throw when the file is absent, so slots that were never saved are
        // skipped without error.
        for (var i = 1; i <= 4; i++) File.Delete(SaveFile(i));
        Play.Start(scene);
        Play.Keys("wait 1");
    }

    /// <summary>Escape, then the named menu buttons clicked in turn.</summary>
    private static void Pause(params string[] clicks) => Play.Keys(new[] { "Escape" }.Concat(clicks.Select(c => "click " + c)).ToArray());

    /// <summary>
    /// Returns the saved text, such as "False", "1" or "1280x720", rather than a parsed value.
    /// </summary>
    private static string Setting(string name) => GameSettings.GetSetting(name);

    /// <summary>A saved number, read as the game reads it.</summary>
    private static float Number(string name) => float.Parse(GameSettings.GetSetting(name));

    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, and GetComponent then throws.
    /// </summary>
    private static T Ui<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    private static PostProcessProfile Post => Ui<PostProcessVolume>("MainPP").profile;

    private static T Hdrp<T>() where T : VolumeComponent
    {
        // TryGet leaves the out value null when the volume's profile lacks that component, so Hdrp
        // returns null in that case.
        Ui<Volume>("Volume").profile.TryGet(out T component);
        return component;
    }

    /// <summary>
    /// For example, Hold("W", 10) gives ten entries, which Play.Keys plays over ten frames.
    /// </summary>
    private static string[] Hold(string keys, int frames) => Enumerable.Repeat(keys, frames).ToArray();

    [Fact]
    public void Start_SpaceShowsTheSaveSlots()
    {
        Fresh("Main Menu");
        Assert.Contains("[Help text] Press Space to continue...", Play.Output);
        // Before Space is pressed, the slot buttons are absent.
        Assert.Null(GameObject.Find("Slot1"));
        Play.Keys("Space", "wait 2");
        Assert.NotNull(GameObject.Find("Slot1"));
    }

    [Fact]
    public void PickSaveSlot_LoadingBarFillsAndCampaignOpens()
    {
        Fresh("Main Menu");
        var bar = Play.Find<LoadingScreen>().ProgressBar;
        Play.Keys("Space", "wait 1", "click Slot2");
        Assert.Contains("[Loading] Loading...", Play.Output);
        // Samples the bar over three successive frames; each sample must be greater than the one
        // before.
        var fills = Enumerable.Range(0, 3).Select(_ =>
        {
            Play.Keys("wait 1");
            return bar.fillAmount;
        }).ToArray();
        Assert.True(fills[0] > 0 && fills[1] > fills[0] && fills[2] > fills[1], string.Join(" ", fills));
        Play.Keys("wait 3");
        Assert.Equal("Campaign", SceneManager.GetActiveScene().name);
        // Choosing Slot2 selects save index 2.
        Assert.Equal(2, GameSaves.SelectedSaveIndex);
        Assert.NotNull(UserCombat.Singleton);
        Assert.True(PauseMenu.EscapeActive);
    }

    [Fact]
    public void Pause_EscapeStopsTimeStepsBackAndResumes()
    {
        Fresh();
        var player = UserCombat.Singleton;
        var start = player.transform.position;
        Pause();
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("PausePage"));
        // Pausing turns off the player's script, controller and character controller together.
        Assert.False(player.enabled || player.Controller.enabled || player.CharacterController.enabled);
        Play.Keys(Hold("W", 10));
        Assert.Equal(start, player.transform.position);

        // Escape from the graphics page steps back one level to the settings page, not out of the
        // menu.
        Play.Keys("wait 1", "click OpenSettings", "click GraphicsMenu", "Escape");
        Assert.Null(GameObject.Find("GraphicsPage"));
        Assert.NotNull(GameObject.Find("SettingsPage"));
        Play.Keys("wait 1", "Escape");
        Assert.NotNull(GameObject.Find("PausePage"));
        Assert.Null(GameObject.Find("SettingsPage"));

        // Resume closes the whole menu, restarts time and turns all three player components back
        // on.
        Play.Keys("click Resume");
        Assert.Null(GameObject.Find("Menu"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(player.enabled && player.Controller.enabled && player.CharacterController.enabled);
        Play.Keys(Hold("W", 10));
        Assert.True(player.transform.position.z > start.z + 0.2f);
    }

    [Fact]
    public void GraphicsSettings_OptionsAndPresetsApplyAndAreSaved()
    {
        Fresh();
        var layer = UserCombat.Player.GetComponentInChildren<PostProcessLayer>();
        // The Med texture choice is saved as "1". By the checks below, High saves "0" and Low
        // saves "2", matching masterTextureLimit, where 0 is full size and each step halves it.
        Pause("OpenSettings", "GraphicsMenu", "MotionBlur Off", "AntialiasingMode Med", "TextureQuality Med", "VSync Off");
        Assert.False(Post.GetSetting<MotionBlur>().enabled.value);
        Assert.Equal("False", Setting("MotionBlur"));
        Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing, layer.antialiasingMode);
        Assert.Equal("FastApproximateAntialiasing", Setting("AntialiasingMode"));
        Assert.Equal("1", Setting("TextureQuality"));
        Assert.Equal(0, QualitySettings.vSyncCount);

        // The Low preset sets antialiasing, shadows, lodBias, grain, contact shadows and fog
        // together and saves them.
        Play.Keys("click Low");
        Assert.Equal(PostProcessLayer.Antialiasing.None, layer.antialiasingMode);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(0.4f, QualitySettings.lodBias);
        Assert.False(Post.GetSetting<Grain>().enabled.value);
        Assert.False(Hdrp<ContactShadows>().enable.value);
        Assert.Equal(FogType.Exponential, Hdrp<VisualEnvironment>().fogType.value);
        Assert.Equal("2", Setting("TextureQuality"));
        Assert.Equal("Disable", Setting("ShadowQuality"));

        Play.Keys("click High");
        Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, layer.antialiasingMode);
        Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
        Assert.True(Post.GetSetting<AmbientOcclusion>().enabled.value);
        Assert.Equal("0", Setting("TextureQuality"));

        // Saved values come back in play after the next launch.
        Play.Keys("click Medium", "click Grain Off");
        // Shadows and lodBias are set to other values before the relaunch, so the checks below can
        // only pass if loading applied the saved Medium values.
        QualitySettings.shadows = ShadowQuality.All; // the stand-in outlives Play.Start; a new process starts here
        QualitySettings.lodBias = 2;
        Play.Start("Main Menu");
        Play.Keys("Space", "wait 1", "click Slot1", "wait 8");
        Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing,
            UserCombat.Player.GetComponentInChildren<PostProcessLayer>().antialiasingMode);
        Assert.False(Post.GetSetting<Grain>().enabled.value);
        // Motion blur, turned off at the start, is on again because the Medium preset was clicked
        // after it.
        Assert.True(Post.GetSetting<MotionBlur>().enabled.value);
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
        Assert.Equal(0.7f, QualitySettings.lodBias);
        Assert.Equal(1, QualitySettings.masterTextureLimit);
    }

    [Fact]
    public void SlidersResolutionAndWindowMode_ApplyAndAreSaved()
    {
        Fresh();
        Pause("OpenSettings", "SoundMenu");
        // "set" moves the named slider. Volume applies to AudioListener and is saved as the slider
        // value.
        Play.Keys("set MasterVolume 0.25", "set DialogVolume 0.5");
        Assert.Equal(0.25f, AudioListener.volume);
        Assert.Equal(0.25f, Number("MasterSound"));
        Assert.Equal(0.5f, Number("DialogSound"));

        Play.Keys("click SoundBack", "click GameplayMenu", "set FOV 0.5");
        // The FOV slider at 0.5 gives a field of view of 50, while the saved value stays 0.5.
        Assert.Equal(50, UserCombat.Player.GetComponentInChildren<Camera>().fieldOfView);
        Assert.Equal(0.5f, Number("FOV"));

        // Resolution index 0 is 1280 by 720, and Windowed is saved as Fullscreen "False".
        Play.Keys("click GameplayBack", "click GraphicsMenu", "click Windowed", "set Brightness 0.75", "set Resolution 0");
        Assert.Equal(0.75f, Post.GetSetting<ColorGrading>().postExposure.value);
        Assert.Equal(0.75f, Number("Brightness"));
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Equal("1280x720", Setting("Resolution"));
        Assert.Equal("False", Setting("Fullscreen"));
        Assert.Equal(Screen.resolutions.Length, Play.Find<PauseMenu>().ResolutionDropdown.options.Count); // one a resolution

        // Borderless is saved as Fullscreen "True".
        Play.Keys("click Borderless");
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        Assert.Equal("True", Setting("Fullscreen"));

        // The next launch shows the saved values and sets the saved resolution.
        Screen.SetResolution(1920, 1080, false);
        AudioListener.volume = 1;
        Play.Start();
        Play.Keys("wait 1");
        // The saved 1280 by 720 is applied at start, with fullscreen on from the Borderless
        // choice.
        Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(0.25f, Play.Find<PauseMenu>().MasterValueSlider.value);
        Assert.Equal(0.25f, AudioListener.volume);
        Assert.Equal(50, UserCombat.Player.GetComponentInChildren<Camera>().fieldOfView);
        Assert.Equal(0, Play.Find<PauseMenu>().ResolutionDropdown.value);
        // The screen is put back to 1920 by 1080 fullscreen after the checks.
        Screen.SetResolution(1920, 1080, true);
    }

    [Fact]
    public void KeyRebinding_BoundSavedResetAndLoadedAtStart()
    {
        Fresh();
        // BindMelee waits for the next key pressed and shows a prompt naming the action.
        Pause("OpenSettings", "ControlMenu", "BindMelee");
        Play.Keys("wait 1");
        Assert.Contains("[Key bind prompt] Press the new key to bind to Melee", Play.Output);
        Play.Keys("V", "wait 1");
        Assert.Equal(KeyCode.V, KeyBind.Melee);
        Assert.Equal("V", Setting("MeleeAttackKeyBind"));
        Assert.Contains("[Melee key] V", Play.Output);

        // The binding is checked before any frame is played, so it is loaded at start.
        Play.Start();
        Assert.Equal(KeyCode.V, KeyBind.Melee);
        Play.Keys("wait 1");
        // ResetDefault restores F and saves it.
        Pause("OpenSettings", "ControlMenu", "ResetDefault");
        Assert.Equal(KeyCode.F, KeyBind.Melee);
        Assert.Equal("F", Setting("MeleeAttackKeyBind"));
    }

    [Fact]
    public void KeyRebind_EscapeCancelsAndStepsBack()
    {
        Fresh();
        Pause("OpenSettings", "ControlMenu", "BindPrimaryFire");
        // Escape while a bind is waiting cancels it, keeps Mouse0, clears the prompt and returns
        // to the settings page.
        Play.Keys("Escape", "wait 1");
        Assert.Equal(KeyCode.Mouse0, KeyBind.PrimaryFire);
        Assert.Equal("Mouse0", Setting("PrimaryAttackKeyBind"));
        Assert.Equal("", Play.Find<PauseMenu>().PressAnyKeyToBind.text);
        Assert.NotNull(GameObject.Find("SettingsPage"));
        // Opening the controls again and pressing V changes nothing, because no bind button was
        // clicked.
        Play.Keys("click ControlMenu", "V", "wait 1");
        Assert.Equal(KeyCode.Mouse0, KeyBind.PrimaryFire);
    }

    [Fact]
    public void SettingsFile_CreatedWithDefaultsReadAndWrittenByName()
    {
        Fresh();
        var lines = File.ReadAllLines(SettingsFile);
        // A first launch writes 26 default lines in name=value form.
        Assert.Equal(26, lines.Length);
        Assert.Contains("MeleeAttackKeyBind=F", lines);
        Assert.Contains("FOV=1", lines);
        Assert.Contains("AntialiasingMode=TemporalAntialiasing", lines);

        GameSettings.SetSetting("Brightness", 0.5f);
        // An unknown name is added as a new entry, and existing entries stay in the file.
        GameSettings.SetSetting("Extra", 3);
        Assert.Equal(0.5f, Number("Brightness"));
        Assert.Equal(0.5f, float.Parse(GameSettings.CachedSettings["Brightness"]));
        Assert.Equal("3", Setting("Extra"));
        Assert.Contains("MeleeAttackKeyBind=F", File.ReadAllLines(SettingsFile));

        var culture = CultureInfo.CurrentCulture;
        // Under this culture a float such as 0.25 would format as "0,25".
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma decimal separator
        try
        {
            GameSettings.SetSetting("Brightness", 0.25f);
            GameSettings.SetSetting("FOV", 0.5f);
            // The value is written with a dot whatever the current culture is, so it parses back
            // on the next launch.
            Assert.Contains("Brightness=0.25", File.ReadAllLines(SettingsFile)); // as the defaults are written
            Play.Start();
            Play.Keys("wait 1");
            Assert.Equal(0.25f, Play.Find<PauseMenu>().BrightnessSlider.value);
            // The saved FOV of 0.5 loads as a field of view of 50.
            Assert.Equal(50, UserCombat.Singleton.Camera.fieldOfView);
            Assert.Equal(1.2f, QualitySettings.lodBias);
        }
        finally
        {
            // The culture is restored in finally so later tests format numbers as before.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void SettingsFile_MissingKeyOrMalformedLine_RewrittenWithDefaults()
    {
        Fresh();
        GameSettings.SetSetting("Brightness", 0.5f);
        Play.Start();
        Assert.Equal(0.5f, Number("Brightness"));

        // Removing only the FOV line makes the next start rewrite the whole file with defaults, so
        // the Brightness saved as 0.5 is back to "1" as well.
        File.WriteAllLines(SettingsFile, File.ReadAllLines(SettingsFile).Where(line => !line.StartsWith("FOV=")));
        Play.Start();
        Assert.Equal("1", Setting("FOV"));
        Assert.Equal("1", Setting("Brightness"));

        GameSettings.SetSetting("Brightness", 0.5f);
        // A line without "=" likewise makes the next start rewrite the file with defaults, which
        // drops the bad line.
        File.AppendAllLines(SettingsFile, new[] { "garbage" });
        Play.Start();
        Assert.Equal("1", Setting("Brightness"));
        Assert.DoesNotContain("garbage", File.ReadAllLines(SettingsFile));
    }

    [Fact]
    public void SaveAndLoad_F8RestoresObjectsPoseArsenalAndHealth()
    {
        Fresh();
        var player = UserCombat.Singleton;
        var stromling = Play.Find<StromlingAI>().GetComponent<EntityHealth>();
        // One shot is fired before saving so that both ammo and enemy health are below full in the
        // save.
        Play.Keys("Mouse0", "wait 30");
        Play.Keys(Hold("W Mouse X=3 Mouse Y=1", 10));
        player.GetComponent<EntityHealth>().Damage(40);
        player.Arsenal.Remove(player.Sniper);
        // F7 saves; pose, view, ammo and enemy health are recorded right after it.
        Play.Keys("F7", "wait 1");
        Assert.Contains("Save complete", Play.Output);
        var (pose, turn, look) = (player.transform.position, player.transform.forward, player.Camera.transform.forward);
        var (ammo, health) = (player.Rifle.Ammo, stromling.Health);
        Assert.True(ammo < 60 && health < 100);

        // Walk, shoot, be hurt and take the sniper back; then load.
        Play.Keys(Hold("S Mouse X=-2 Mouse Y=-1", 20));
        Play.Keys("Mouse0", "wait 30", "Mouse0", "wait 1");
        player.GetComponent<EntityHealth>().Damage(10);
        player.Arsenal.Add(player.Sniper);
        Play.Keys("F8", "wait 10");

        // The player is read again after loading rather than reused from before.
        player = UserCombat.Singleton;
        Assert.True(Vector3.Distance(pose, player.transform.position) < 0.01f);
        Assert.True(Vector3.Distance(turn, player.transform.forward) < 0.01f && Vector3.Distance(look, player.Camera.transform.forward) < 0.01f);
        Assert.Equal(ammo, player.Rifle.Ammo);
        Assert.Equal(new[] { Weapon.WeaponEnum.Laser, Weapon.WeaponEnum.Shotgun }, player.Arsenal.Select(weapon => weapon.WeaponType));
        var body = player.GetComponent<EntityHealth>();
        Assert.Equal((85f, 0f), (body.Health, body.Armor));
        // The saved enemy is the one with x below 30; its health must match the saved value.
        Assert.Equal(health, Object.FindObjectsOfType<StromlingAI>()
            .Single(s => s.transform.position.x < 30).GetComponent<EntityHealth>().Health);
        Assert.Equal(3, Object.FindObjectsOfType<StromlingAI>().Length); // the arena's waves start over, with no saved ones beside them
        Assert.Single(Object.FindObjectsOfType<HealthPickup>());
    }

    [Fact]
    public void LoadCheckPoint_FromPauseMenuRestoresAndResumes()
    {
        Fresh();
        Play.Keys(Hold("W", 20));
        Play.Keys("F7", "wait 1");
        var pose = UserCombat.Singleton.transform.position;
        Play.Keys(Hold("W", 20));
        // Loading from the pause menu restores the saved pose, sets time running and closes the
        // menu.
        Pause("LoadCheckPoint");
        Play.Keys("wait 10");
        Assert.True(Vector3.Distance(pose, UserCombat.Singleton.transform.position) < 0.01f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseMenu.Enabled);
    }

    [Fact]
    public void Load_AWeaponSwitchAndAGrenadeRechargeUnderWayDontStickInTheLoadedScene()
    {
        Fresh();
        // The save is made before G and Alpha2, and F8 loads while the switch is still under way.
        // A fresh Alpha2 then completes a switch to the shotgun within 61 frames.
        Play.Keys("F7", "wait 1", "G", "Alpha2", "wait 10", "F8", "wait 10", "Alpha2", "wait 61");
        Assert.Same(UserCombat.Singleton.Shotgun, UserCombat.Singleton.SelectedWeapon);
        Play.Keys("wait 300");
        // After 300 more frames the grenade recharge reads 1, so the recharge begun before the
        // load did not carry over.
        Assert.Equal(1, UserCombat.SpecialCooldown);
    }

    [Fact]
    public void SaveSlot_EmptySlotLeavesTheSceneAsItIs()
    {
        Fresh();
        Play.Keys("Mouse0", "wait 30");
        Play.Keys(Hold("W", 20));
        Play.Keys("F7", "wait 1");
        Play.Start("Main Menu");
        // Slot 3 holds no save, so F8 below must not bring back what slot 1 saved.
        Play.Keys("wait 1", "Space", "wait 1", "click Slot3", "wait 10");
        Play.Keys(Hold("W", 20));
        Play.Keys("F8", "wait 10");
        // The player is at the start position of (0, 1, 0) and the enemy has full health, not the
        // damage saved in slot 1.
        Assert.True(Vector3.Distance(new Vector3(0, 1, 0), UserCombat.Singleton.transform.position) < 0.01f);
        Assert.Equal(100, Play.Find<StromlingAI>().GetComponent<EntityHealth>().Health);
        Assert.Single(Object.FindObjectsOfType<HealthPickup>());
    }
}
