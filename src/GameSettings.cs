/*
 * Keeps game settings as name=value lines in a text file under the user's application data folder,
 * with an in-memory copy in CachedSettings. EnsureFile runs before the first scene loads and keeps
 * an existing file only if every name in AllSettings can be read from it; otherwise it writes the
 * defaults. ReloadSettings then fills the cache at the default time, after the scene loads.
 * GetSetting reads the file on every call instead of the cache, while SetSetting rewrites the
 * whole file and then refreshes the cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public static class GameSettings {
    private static readonly string Path = $@"{System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)}\.fragmentsofcrux\settings.txt";
    private static readonly string FolderPath = $@"{System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)}\.fragmentsofcrux";
    /// <summary>
    /// Filled only by ReloadSettings, once after the first scene load and again after each
    /// SetSetting.
    /// </summary>
    public static readonly Dictionary<string, string> CachedSettings = new Dictionary<string, string>();

    public const string DeveloperMode = nameof(DeveloperMode);
    public const string AntialiasingMode = nameof(AntialiasingMode);
    public const string AmbientOcclusion = nameof(AmbientOcclusion);
    public const string Grain = nameof(Grain);
    public const string MotionBlur = nameof(MotionBlur);
    public const string TextureQuality = nameof(TextureQuality);
    public const string VSync = nameof(VSync);
    public const string ShadowQuality = nameof(ShadowQuality);
    public const string ContactShadows = nameof(ContactShadows);
    public const string ScreenSpaceReflections = nameof(ScreenSpaceReflections);
    public const string VolumetricFog = nameof(VolumetricFog);
    public const string PrimaryAttackKeyBind = nameof(PrimaryAttackKeyBind);
    public const string SecondaryAttackKeyBind = nameof(SecondaryAttackKeyBind);
    public const string MeleeAttackKeyBind = nameof(MeleeAttackKeyBind);
    public const string InteractionKeyBind = nameof(InteractionKeyBind);
    public const string MasterSound = nameof(MasterSound);
    public const string DialogSound = nameof(DialogSound);
    public const string MusicSound = nameof(MusicSound);
    public const string EffectSound = nameof(EffectSound);
    public const string AmbientSound = nameof(AmbientSound);
    public const string Fullscreen = nameof(Fullscreen);
    public const string Resolution = nameof(Resolution);
    public const string LodBias = nameof(LodBias);
    public const string LightingQuality = nameof(LightingQuality);
    public const string Brightness = nameof(Brightness);
    /// <summary>
    /// The stored key is "FOV", so it differs from the name of SettingEnum.FoV.
    /// </summary>
    public const string FoV = "FOV";
    
    /// <summary>
    /// Drives both the validity check in EnsureFile and the cache; a name missing from the file
    /// makes EnsureFile rewrite the defaults.
    /// </summary>
    private static readonly string[] AllSettings = {
        DeveloperMode, AntialiasingMode, AmbientOcclusion, Grain, MotionBlur, TextureQuality, VSync, ShadowQuality, ContactShadows, ScreenSpaceReflections, VolumetricFog,
        PrimaryAttackKeyBind, SecondaryAttackKeyBind, MeleeAttackKeyBind, InteractionKeyBind, 
        MasterSound, DialogSound, MusicSound, AmbientSound, Fullscreen, Resolution, LodBias, LightingQuality, Brightness, EffectSound, FoV
    };

    /// <summary>
    /// Lists the same 26 settings in the same order as AllSettings.
    /// </summary>
    public enum SettingEnum {
        DeveloperMode,
        AntialiasingMode,
        AmbientOcclusion,
        Grain,
        MotionBlur,
        TextureQuality,
        VSync,
        ShadowQuality,
        ContactShadows,
        ScreenSpaceReflections,
        VolumetricFog,
        PrimaryAttackKeyBind,
        SecondaryAttackKeyBind,
        MeleeAttackKeyBind,
        InteractionKeyBind,
        MasterSound,
        DialogSound,
        MusicSound,
        AmbientSound,
        Fullscreen,
        Resolution,
        LodBias,
        LightingQuality,
        Brightness,
        EffectSound,
        FoV
    }

    public static bool LaunchedInDevMode;

    [RuntimeInitializeOnLoadMethod]
    public static void ReloadSettings() {
        // Cleared first so that Add never meets a key that is already present; each of the 26
        // names costs a full read of the file.
        CachedSettings.Clear();
        
        foreach (var setting in AllSettings) {
            CachedSettings.Add(setting, GetSetting(setting));
        }
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void EnsureFile() {
        if(!Directory.Exists(FolderPath))
            Directory.CreateDirectory(FolderPath);
        
        // A blank line, a line without '=', duplicate names or a missing name all throw in
        // GetSetting; the catch deletes the file and the defaults below replace it.
        if(File.Exists(Path)) {
            var passed = true;
            foreach (var setting in AllSettings) {
                try {
                    GetSetting(setting);
                } catch {
                    passed = false;
                    File.Delete(Path);
                    break;
                }
            }

            // LaunchedInDevMode is set only on this path; when defaults are written it keeps its
            // previous value.
            if (passed) {
                LaunchedInDevMode = bool.Parse(GetSetting(DeveloperMode));
                return;
            }
        }
        
        File.Create(Path).Dispose();

        // Bools and enums are written by their names, such as True or TemporalAntialiasing, and
        // floats are written in the invariant culture, so 1.2 is written as "1.2". For example, a
        // 1920 by 1080 screen gives Resolution=1920x1080.
        File.WriteAllLines(Path, new[] {
            $"{DeveloperMode}={true}",
            $"{AntialiasingMode}={PostProcessLayer.Antialiasing.TemporalAntialiasing}",
            $"{Grain}={true}",
            $"{MotionBlur}={true}",
            $"{TextureQuality}={0}",
            $"{VSync}={true}",
            $"{ShadowQuality}={UnityEngine.ShadowQuality.All}",
            $"{ContactShadows}={true}",
            $"{ScreenSpaceReflections}={true}",
            $"{VolumetricFog}={true}",
            $"{AmbientOcclusion}={true}",
            $"{Fullscreen}={true}",
            $"{Resolution}={Screen.currentResolution.width}x{Screen.currentResolution.height}",
            $"{MasterSound}={1f.ToString(CultureInfo.InvariantCulture)}",
            $"{DialogSound}={1f.ToString(CultureInfo.InvariantCulture)}",
            $"{MusicSound}={1f.ToString(CultureInfo.InvariantCulture)}",
            $"{AmbientSound}={1f.ToString(CultureInfo.InvariantCulture)}",
            $"{EffectSound}={1f.ToString(CultureInfo.InvariantCulture)}",
            $"{PrimaryAttackKeyBind}={KeyCode.Mouse0}",
            $"{SecondaryAttackKeyBind}={KeyCode.Mouse1}",
            $"{MeleeAttackKeyBind}={KeyCode.F}",
            $"{InteractionKeyBind}={KeyCode.E}",
            $"{LodBias}={1.2f.ToString(CultureInfo.InvariantCulture)}",
            $"{LightingQuality}={false}",
            $"{Brightness}={1f.ToString(CultureInfo.InvariantCulture)}",
            $"{FoV}={1f.ToString(CultureInfo.InvariantCulture)}"
        });
    }

    // ReSharper disable once UnusedMember.Global
    public static string GetSetting(string settingName)
        => File.ReadAllLines(Path).Select(setting => setting.Split('=')).ToDictionary(parts => parts[0], parts => parts[1])[settingName];

    public static void SetSetting(string settingName, object value) {
        // Parsed the same way as GetSetting; a name that is not already there is added, not
        // rejected.
        var settings = File.ReadAllLines(Path).Select(setting => setting.Split('=')).ToDictionary(parts => parts[0], parts => parts[1]);

        // Written in the invariant culture, as the defaults are, so floats never get a comma.
        settings[settingName] = Convert.ToString(value, CultureInfo.InvariantCulture);
        
        var lines = new List<string>();
        foreach (var setting in settings)
            lines.Add($"{setting.Key}={setting.Value}");

        // Every line is rewritten, then the cache is refreshed from the new file.
        File.WriteAllLines(Path, lines.ToArray());
        ReloadSettings();
    }
}
