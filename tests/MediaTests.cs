/*
 * Plays the game through scripted input and checks the free camera, screenshots and video capture,
 * depth-of-field focus, HUD, explosion effects, scene loaders, networking and presence presets.
 * Each test calls Play.Start, drives frames with Play.Keys lines, and then checks engine state,
 * Play.Output, or files written under Play.Home. Errors wraps a Play.Keys run and returns what was
 * written to Console.Error during it. Files reads a private static folder path from Screenshot by
 * reflection and filters the files found under Play.Home by that path. Because Play.Home is
 * shared, ClearShots uses Files to empty both capture folders before any count of written files is
 * checked. Probe reads an encoded video back with ffprobe.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;
using Object = UnityEngine.Object;

public class MediaTests
{
    /// <summary>Plays typed lines and returns what the frames logged as errors (exceptions in messages).</summary>
    private static string Errors(params string[] lines)
    {
        // Console.Error points at a StringWriter only for the run, and the finally block restores
        // the previous writer even if Play.Keys throws, so later tests never write into this one.
        var errors = new StringWriter();
        var old = Console.Error;
        Console.SetError(errors);
        try
        {
            Play.Keys(lines);
        }
        finally
        {
            Console.SetError(old);
        }
        return errors.ToString();
    }

    /// <summary>The files whose full path begins with Screenshot's folder path (a private static of that name).</summary>
    private static string[] Files(string folderField, string extension)
    {
        // Lists every file below Play.Home recursively, then narrows the list by the folder
        // prefix, because the folder is only known after reading the private field.
        var files = Directory.GetFiles(Play.Home, "*", SearchOption.AllDirectories); // Play first: it points HOME there
        // The folder is a private static field, so the field is read with a null instance. A
        // misspelled field name makes GetField return null and this line throw.
        var folder = (string)typeof(Screenshot).GetField(folderField, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // An empty extension matches every file, since EndsWith("") is true; ClearShots relies on
        // that.
        return files.Where(file => file.StartsWith(folder) && file.EndsWith(extension)).ToArray();
    }

    /// <summary>Empties the screenshot and frame folders (Play.Home is shared by every test).</summary>
    private static void ClearShots()
    {
        // Both capture folders are emptied so that later Single, Length and Empty checks count
        // only files written by the current test.
        foreach (var file in Files("ScreenshotPath", "").Concat(Files("FramePath", ""))) File.Delete(file);
    }

    /// <summary>
    /// Asks ffprobe for the codec name, width and frame count of the first video stream as one bare
    /// CSV line, for example "h264,320,60".
    /// </summary>
    private static string Probe(string video)
    {
        var probe = Process.Start(new ProcessStartInfo("ffprobe", "-v error -select_streams v:0 " +
            $"-show_entries stream=codec_name,width,nb_frames -of csv=p=0 \"{video}\"") { RedirectStandardOutput = true });
        // Standard output is read to the end before WaitForExit, so the child cannot stall on a
        // full output pipe while the test waits for it.
        var result = probe.StandardOutput.ReadToEnd().Trim();
        probe.WaitForExit();
        return result;
    }

    /// <summary>An inactive object, so Awake waits (as for a scene object) until its fields are set and it is activated.</summary>
    private static GameObject Inactive(string name, Vector3 position = default)
    {
        var obj = Obj(name, null, null, position);
        obj.SetActive(false);
        return obj;
    }

    [Fact]
    public void FreeCamera_FliesFocusesStepsFramesAndMarksThePath()
    {
        Play.Start();
        // Two frames are played before F11 so the scene is running when the free camera is
        // entered.
        Assert.Empty(Errors("wait 2", "F11"));
        Assert.True(FreeCam.Enabled);
        Assert.Equal(0, Time.timeScale);
        Assert.False(UserCombat.Singleton.HUD.activeSelf);
        var view = FreeCam.Camera.transform;
        // The free camera starts at the eye height of 1.6.
        Assert.Equal(1.6f, view.position.y, 3);

        // Home and End mark the two ends of the path. Two plain W steps of 0.1 each and one W with
        // LeftShift at 0.3 give 0.5 in z, and E lifts the camera by 0.1, from 1.6 to 1.7.
        Play.Keys("Home", "W", "W LeftShift", "W", "E", "End");
        Assert.True(Vector3.Distance(view.position, new Vector3(0, 1.7f, 0.5f)) < 1e-4f);
        // The path line holds the Home point at z 0 and the End point at z 0.5.
        var line = Play.Find<LineRenderer>();
        Assert.Equal(0, line.GetPosition(0).z, 3);
        Assert.Equal(0.5f, line.GetPosition(1).z, 3);
        // A mouse X input of 5 for one frame turns the view to a yaw of 10 degrees.
        Play.Keys("Mouse X=5", "wait 1");
        Assert.Equal(10, view.eulerAngles.y, 3);

        var dof = Play.Find<FreeCam>().PpStack.profile.GetSetting<DepthOfField>();
        Play.Keys("Mouse ScrollWheel=0.1", "Mouse ScrollWheel=0.1", "wait 1", "Mouse ScrollWheel=-0.1");
        Assert.Equal(10.25f, dof.focusDistance.value);

        var time = Time.time;
        // With time stopped, Tab advances exactly one Time.Step, and the five waited frames add
        // nothing.
        Play.Keys("Tab", "wait 5");
        Assert.Equal(Time.Step, Time.time - time, 5);
        Assert.Equal(0, Time.timeScale);

        // Leaving: FreeCam (built first) turns UserCombat back on, whose own F11 must not re-enter this frame.
        Play.Keys("F11");
        Assert.False(FreeCam.Enabled);
        Assert.True(UserCombat.Singleton.enabled && UserCombat.Singleton.HUD.activeSelf && UserCombat.Singleton.Camera.enabled);
        Assert.Equal(1, Time.timeScale);
        // Thirty frames of W must move the player past z 1, which shows that play input works
        // again after leaving.
        Play.Keys(Enumerable.Repeat("W", 30).ToArray());
        Assert.True(UserCombat.Player.transform.position.z > 1);
    }

    [Fact]
    public void FreeCamera_HeldTabRunsPlay_FocusStopsAtItsLimits_EscapeShowsGraphicsAndHoldsTheCamera()
    {
        Play.Start();
        Play.Keys("wait 2", "F11");
        var time = Time.time;
        Play.Keys(Enumerable.Repeat("Tab", 200).ToArray());
        Assert.Equal(21 * Time.Step, Time.time - time, 4); // one step, then every frame from the 180th on
        // While Tab is held, play runs at normal speed.
        Assert.Equal(1, Time.timeScale);

        var dof = Play.Find<FreeCam>().PpStack.profile.GetSetting<DepthOfField>();
        // Fifty large downward scrolls stop at the 0.75 lower bound, and two hundred upward ones
        // stop at 39.5.
        Play.Keys(Enumerable.Repeat("Mouse ScrollWheel=-1", 50).ToArray());
        Assert.Equal(0.75f, dof.focusDistance.value);
        Play.Keys(Enumerable.Repeat("Mouse ScrollWheel=1", 200).ToArray());
        Assert.Equal(39.5f, dof.focusDistance.value);

        var view = FreeCam.Camera.transform;
        var z = view.position.z;
        // Escape opens the graphics page, and W presses made while it is open do not move the
        // camera.
        Play.Keys("Escape", "W", "W");
        Assert.True(GameObject.Find("GraphicsPage"));
        Assert.Equal(z, view.position.z);
        // A second Escape closes the page, and one W then moves the camera by a single step of
        // 0.1.
        Play.Keys("Escape", "W");
        Assert.Null(GameObject.Find("GraphicsPage"));
        Assert.Equal(z + 0.1f, view.position.z, 4);
    }

    [Fact]
    public void Screenshot_F2InPlayBinocularsAndFreeCameraWritesPngs()
    {
        // The folders are emptied first so that the counts below are exactly 1, 2 and 3.
        ClearShots();
        Play.Start();
        // Binoculars are placed just ahead of the player so they can be used before the second
        // shot.
        CampaignScene.Binoculars(new Vector3(0, 0, 1));
        Play.Keys("wait 2", "F2");
        Assert.Single(Files("ScreenshotPath", ".png"));
        // A second screenshot is taken after E, before Escape leaves that view.
        Play.Keys("E", "wait 1", "F2", "Escape", "wait 1");
        Assert.Equal(2, Files("ScreenshotPath", ".png").Length);
        // The third shot is taken from the free camera, entered and left with F11, without any
        // error.
        Assert.Empty(Errors("F11", "F2", "wait 1", "F11"));
        var shots = Files("ScreenshotPath", ".png");
        Assert.Equal(3, shots.Length);
        foreach (var shot in shots)
        {
            var png = File.ReadAllBytes(shot);
            // Each file must open with the fixed PNG signature, and its first chunk must be IHDR
            // at offset 12.
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
            Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(png, 12, 4));
            // The IHDR width and height are two big-endian 32-bit values at offset 16, so the size
            // does not depend on the window.
            Assert.Equal(new byte[] { 0, 0, 15, 0, 0, 0, 8, 112 }, png.Skip(16).Take(8)); // 3840 x 2160
            // IEND is the type of the last chunk and sits 8 bytes from the end, followed only by
            // its 4-byte CRC.
            Assert.Equal("IEND", System.Text.Encoding.ASCII.GetString(png, png.Length - 8, 4));
        }
    }

    [Fact]
    public void VideoRecording_CtrlF2InFreeCameraFollowsThePathAndEncodesH264()
    {
        ClearShots();
        Play.Start();
        var free = Play.Find<FreeCam>();
        // Frames of 320 by 180 are what Probe reads back as width 320.
        free.Width = 320;
        free.Height = 180;
        // The marked path is three W steps, 0.3 long, and recording starts after the path is
        // closed with End.
        Play.Keys("wait 2", "F11", "Home", "W", "W", "W", "End", "LeftControl F2", "wait 30");
        Assert.Contains("Starting video", Play.Output);
        Assert.Equal(0.3f * 29 / 60, FreeCam.Camera.transform.position.z, 3); // frame 30 of 60 is taken 29/60 along the path
        // Each recorded frame is written as a PNG, so 30 frames are on disk after 30 frames of
        // recording.
        Assert.Equal(30, Files("FramePath", ".png").Length);
        // Another 30 frames complete the 60-frame video, and encoding then runs without errors.
        Assert.Empty(Errors("wait 30"));
        var video = Assert.Single(Files("ScreenshotPath", ".mp4"));
        Assert.Contains("Video saved to " + video, Play.Output);
        Assert.Equal("h264,320,60", Probe(video));
        // After a successful encode the frame PNGs are deleted.
        Assert.Empty(Files("FramePath", ".png"));
    }

    [Fact]
    public void VideoRecording_F2DeleteStops_FailedEncodingKeepsTheFrames()
    {
        ClearShots();
        Play.Start();
        var free = Play.Find<FreeCam>();
        free.Width = 320;
        free.Height = 180;
        free.LengthInFrames = 0; // no set length: only F2 with Delete ends it
        free.Quality = -5; // a CRF ffmpeg refuses
        Assert.Empty(Errors("wait 2", "F11", "LeftControl F2", "wait 5", "F2 Delete", "wait 5"));
        // The number in parentheses is the exit code of ffmpeg. On that failure the frame PNGs
        // stay and no mp4 is written.
        Assert.Contains("ffmpeg failed (1)", Play.Output);
        Assert.Equal(6, Files("FramePath", ".png").Length);
        Assert.Empty(Files("ScreenshotPath", ".mp4"));
    }

    [Fact]
    public void DepthOfFieldAutoFocus_StepsToTheHitAndCapsAtRange()
    {
        Play.Start();
        // The enemy is removed so the focus ray can hit only the wall.
        Object.Destroy(GameObject.Find("Stromling(Clone)"));
        // The wall is centred at z 8 at eye height. A BoxCollider has a default size of 1, so its
        // near face is at z 7.5.
        var wall = Obj("Wall", null, null, new Vector3(0, 1.6f, 8));
        wall.AddComponent<BoxCollider>();
        Play.Keys("wait 1");
        // Get reads the component's private _profile field.
        var dof = ((PostProcessVolume)Get(Play.Find<DofAutoFocus>(), "_profile")).profile.GetSetting<DepthOfField>();

        // Focus moves toward the hit in steps and reaches 2.5 after four frames.
        Play.Keys("wait 4");
        Assert.Equal(2.5f, dof.focusDistance.value, 3);
        Play.Keys("wait 20");
        Assert.Equal(7.5f, dof.focusDistance.value, 3); // the wall's face, not overshot
        // With the wall destroyed, the ray hits nothing and focus climbs to its cap.
        Object.Destroy(wall); // nothing ahead
        Play.Keys("wait 40");
        Assert.Equal(20, dof.focusDistance.value, 3); // the ray's reach
    }

    [Fact]
    public void Hud_WeaponIconObjectiveBarAndCameraSwitch()
    {
        Play.Start();
        var icon = GameObject.Find("WeaponIcon").GetComponent<Image>();
        var background = GameObject.Find("ObjectiveBackground");
        Play.Keys("wait 2");
        var combat = UserCombat.Singleton;
        Assert.Same(combat.Rifle.Icon, icon.sprite);
        // Alpha2 starts the switch to the shotgun, and the icon changes once the switch has
        // finished within 65 frames.
        Play.Keys("Alpha2", "wait 65");
        Assert.Same(combat.Shotgun.Icon, icon.sprite);

        var bar = GameObject.Find("ObjectiveBar").GetComponent<Image>();
        Assert.False(background.activeSelf);
        // Before any boss exists, the objective background is hidden. A placed boss then shows a
        // full bar.
        var boss = CampaignScene.MechBoss(new Vector3(0, 0, 80));
        Play.Keys("wait 1");
        Assert.Equal(1, bar.fillAmount);
        boss.GetComponent<EntityHealth>().Damage(125);
        Play.Keys("wait 1");
        Assert.Equal(0.75f, bar.fillAmount, 3);
        Assert.True(background.activeSelf);
        // When the boss is destroyed, the bar drops to 0 and its background is hidden again.
        Object.Destroy(boss.gameObject);
        Play.Keys("wait 2");
        Assert.Equal(0, bar.fillAmount);
        Assert.False(background.activeSelf);

        var switcher = Play.Find<CameraSwitch>();
        var (first, second) = (switcher.objects[0], switcher.objects[1]);
        var named = Play.Output.IndexOf("[CameraName] ArenaCamera");
        Assert.True(named >= 0 && named == Play.Output.LastIndexOf("[CameraName] ArenaCamera")); // read once, as it comes on screen
        Assert.False(second.activeSelf);
        // Each click toggles which of the two objects is active and relabels the button with the
        // camera that is now showing.
        Play.Keys("click SwitchCamera");
        Assert.True(second.activeSelf && !first.activeSelf);
        Assert.Equal("PathCamera", switcher.text.text);
        Play.Keys("click SwitchCamera");
        Assert.True(first.activeSelf && !second.activeSelf);
    }

    [Fact]
    public void ExplosionEffects_LightCurveRendererQueueScaleAndFps()
    {
        Play.Start();
        var fps = Play.Find<ExplosionsFPS>();
        // The grenade effect is placed so its scaler can be checked after particlesScale changes.
        var explosion = CampaignScene.Place("Grenade", new Vector3(0, 5, 40))
            .GetComponentInChildren<ExplosionsParticleSystemScaler>();
        Assert.Empty(Errors("wait 1"));
        Assert.Equal(1, (float)Get(fps, "fps"));
        var barrel = ExplosiveBarrel.ExplosiveBarrels[0];
        var blast = barrel.transform.Find("Blast");
        var (light, renderer) = (blast.GetComponent<Light>(), blast.GetComponent<Renderer>());
        // 30 damage breaks the barrel; its Blast child then shows with render queue 2001.
        barrel.GetComponent<EntityHealth>().Damage(30);
        Play.Keys("wait 2"); // it breaks, then the blast starts
        Assert.True(blast.gameObject.activeSelf && renderer.enabled);
        Assert.Equal(2001, renderer.material.renderQueue);
        // Setting particlesScale to 2 must carry through to the effect's local scale.
        explosion.particlesScale = 2;
        Play.Keys("wait 29");
        Assert.Equal(0.5f, light.intensity, 2); // half way down the curve
        Assert.Equal(2, explosion.transform.localScale.x, 3);
        Play.Keys("wait 30");
        Assert.False(renderer.enabled); // off one second after it showed
        Assert.InRange((float)Get(fps, "fps"), 60, 61); // frames counted over a second of float steps
        Assert.Contains("[GUI] FPS: 6", Play.Output);
        Assert.Equal(0, light.intensity, 3); // faded out
        Play.Keys("wait 60");
        // A destroyed Unity object converts to false, so this checks that the blast was destroyed
        // with the barrel.
        Assert.False(blast); // gone with the barrel's pieces
        // A render queue of -1 means the material uses its shader's own queue.
        Assert.Equal(-1, renderer.material.renderQueue);
    }

    [Fact]
    public void Loaders_SceneMenuLevelResetUrlAndScenes()
    {
        Play.Start();
        Assert.NotNull(GameObject.Find("SceneMenu(Clone)"));
        // Thirty frames of W move the player so that the reset has an effect to undo.
        Assert.Empty(Errors(Enumerable.Repeat("W", 30).ToArray()));
        Assert.True(UserCombat.Player.transform.position.z > 1);
        Play.Keys("Escape", "click Reset Level", "wait 2");
        Assert.Equal(0, UserCombat.Player.transform.position.z, 3);
        Assert.False(PauseMenu.Enabled); // clicked while paused, the level opens running
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(2, ExplosiveBarrel.ExplosiveBarrels.Count); // the unloaded barrels left the list the Mech aims from
        Assert.Equal("Campaign", SceneManager.GetActiveScene().name);

        Play.Keys("click Website");
        Assert.Contains("OpenURL https://example.com/game", Play.Output);
        // Each scene is paired with a finder for a component that only that scene holds, and the
        // finder must return an object after the load.
        foreach (var (scene, holds) in new (string, Func<Object>)[]
            { ("Mech Boss", Play.Find<MechBoss>), ("Spider Boss", Play.Find<SpiderAI>), ("Campaign", Play.Find<WaveManager>) })
        {
            Play.Keys($"click Load {scene}", "wait 2");
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            Assert.NotNull(holds());
        }
        Play.Keys("F11", "wait 1", "click Load Main Menu", "wait 2");
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        Assert.False(FreeCam.Enabled); // left from the free camera, the title still answers Space
        // Space on the title screen must still bring up the save slots.
        Play.Keys("Space", "wait 2");
        Assert.NotNull(GameObject.Find("Slot1"));
    }

    [Fact]
    public void Networking_StaysOffAndTheHostFiresAsOffline()
    {
        // Fires one rifle round and waits 30 frames. It checks that exactly one round was spent
        // and that the enemy was hurt, then returns the enemy's remaining health.
        float Shot()
        {
            Assert.Empty(Errors("wait 2", "Mouse0", "wait 30"));
            var rifle = UserCombat.Singleton.Rifle;
            Assert.Equal(rifle.MaxRounds - 1, rifle.Ammo);
            var stromling = Play.Find<StromlingAI>().GetComponent<EntityHealth>();
            Assert.True(stromling._health < stromling.MaxHealth);
            return stromling._health;
        }

        Play.Start();
        var offline = Shot();
        Assert.False(MultiplayerManager.Networking);
        Play.Start();
        MultiplayerManager.Networking = true; // in this test only: the game never switches it on
        try
        {
            // With networking on, the host's shot must do exactly the damage of the offline one.
            Assert.Equal(offline, Shot());
            Assert.Same(Play.Find<UserNetworking>(), UserCombat.Networking);
        }
        finally
        {
            // Resetting the static flag in finally means a failed assertion cannot leave
            // networking on for the tests that follow.
            MultiplayerManager.Networking = false;
        }
    }

    [Fact]
    public void DiscordPresence_PresetsFindTheirController()
    {
        Play.Start();
        var presets = Play.Find<DiscordRichPresets>();
        Assert.Empty(Errors("wait 10"));
        // After ten frames without errors, the presets component stays enabled and finds its
        // controller on the same object.
        Assert.True(presets.enabled && presets.GetComponent<DiscordController>());
    }
}
