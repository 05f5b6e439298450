/*
 * Checks the campaign's world pieces (help prompts, guide and dialog text, binoculars, jump pads,
 * a moving platform, teleporters, the button, the cable, brick building, grabbing, plaques, the
 * orb, the beacon and challenges) by building them through CampaignScene and playing frames of
 * typed input through Play. Each test restarts the game with Play.Start, so statics and the random
 * seed start over; StartAt also stands the player on a chosen floor point. Hidden fields are read
 * through SceneKit.Get or reflection, and the beacon test swaps UnityEngine.Random's generator for
 * dice that force a rare roll, reseeding afterwards.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Reads a TextMeshPro label by object name; a missing object gives a null reference exception,
    /// failing the test.
    /// </summary>
    private static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    private static Vector3 PlayerAt => UserCombat.Player.transform.position;

    /// <summary>Holds the keys (a typed line) for that many frames.</summary>
    private static void Hold(string keys, int frames)
    {
        // One Play.Keys call per frame, so each frame holds the keys of that line.
        for (var i = 0; i < frames; i++) Play.Keys(keys);
    }

    /// <summary>The campaign a frame on, the player standing on a floor point (as if walked there).</summary>
    private static void StartAt(Vector3 floor)
    {
        Play.Start();
        Play.Keys("wait 1");
        // The player's centre stands 1 above the floor, so floor + up places it as if standing
        // there; it is set after the first frame, once the player exists.
        UserCombat.Player.transform.position = floor + Vector3.up;
    }

    /// <summary>Dice that always roll the Stromlings' one-in-five-million infighting chance.</summary>
    private sealed class InfightingDice : System.Random
    {
        /// <summary>
        /// Only the roll whose upper bound is 5,000,000 is forced to 1; every other range goes to
        /// the base generator.
        /// </summary>
        public override int Next(int min, int max) => max == 5000000 ? 1 : base.Next(min, max);
    }

    [Fact]
    public void HelpPrompts_NearestShownAndInteractionKeyRunsIt()
    {
        Play.Start();
        // The pickup is 0.5 away and the plaque 0.9, so the nearer pickup's prompt is shown first.
        CampaignScene.Plaque(new Vector3(0.9f, 0, 0), ("Page", "Text"));
        var pickup = CampaignScene.WeaponPickup(Weapon.WeaponEnum.Sniper, new Vector3(-0.5f, 0, 0));
        Play.Keys("wait 2");
        Assert.Equal("Press E to pick up.", Text("Help text"));
        // E runs the shown prompt: the pickup is taken and destroyed, and the plaque's prompt
        // takes over.
        Play.Keys("E", "wait 2");
        Assert.False(pickup);
        Assert.Equal("Press E to read the plaque.", Text("Help text"));
    }

    [Fact]
    public void Campaign_EachPromptedPartStandsOnASpotOfItsOwn()
    {
        StartAt(new Vector3(0, 0, -8));
        // Each spot is a campaign part's position with the end of the prompt it should show.
        foreach (var (x, z, prompt) in new[] { (-6, -8, "choose an upgrade."), (6, -8, "pick up."), (-6, -14, "read the plaque."),
            (-6, -20, "look into the Binoculars"), (6, -20, "look into the Binoculars"), (6, -32, "press the button."),
            (-6, -38, "pull the cable."), (6, -38, "enter build area.") })
        {
            UserCombat.Player.transform.position = new Vector3(x, 1, z);
            Play.Keys("wait 2");
            // Assert.Single fails if two parts register prompts at one spot, so no part's prompt
            // range may reach another part's spot.
            Assert.Equal("Press E to " + prompt, Assert.Single(HelpText.Registered).Text);
        }
    }

    [Fact]
    public void HugeHelpPanel_FreezesTheGameUntilClosed()
    {
        Play.Start();
        Play.Keys("wait 1");
        var author = UserCombat.Singleton;
        // The callback runs when E is pressed on the panel and removes this author's panel.
        HugeHelpText.Add(new Prompt { Author = author, Title = "Welcome", Text = "Read me", Callback = () => HugeHelpText.Remove(author) });
        var start = PlayerAt;
        // Three W frames while the panel is up: time is frozen and the player disabled, so the
        // position does not change.
        Play.Keys("W", "W", "W");
        Assert.True(GameObject.Find("HugeHelpPanel"));
        Assert.Equal("Welcome", Text("HugeHelpTitle"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(UserCombat.Singleton.enabled);
        Assert.Equal(start, PlayerAt);
        // E closes the panel, and the two W frames after it move the player forward.
        Play.Keys("E", "W", "W");
        Assert.Null(GameObject.Find("HugeHelpPanel"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(UserCombat.Singleton.enabled);
        Assert.True(PlayerAt.z > start.z);
    }

    [Fact]
    public void GuideLine_PrintedLetterByLetter()
    {
        Play.Start();
        // One frame shows the first letter; six more add the second.
        Play.Keys("wait 1");
        Assert.Equal("E", Text("GuideText"));
        Play.Keys("wait 6");
        Assert.Equal("Ex", Text("GuideText"));
        // Three more seconds print the whole line.
        Play.Keys("wait 180");
        Assert.Equal("Explore the path behind you.", Text("GuideText"));
        GuideText.Prompt("Go on.");
        Play.Keys("wait 6");
        GuideText.Prompt("Done.", false); // mid-print: it replaces the line, and the earlier print stops
        Play.Keys("wait 30");
        Assert.Equal("Done.", Text("GuideText"));

        Play.Start("Main Menu"); // no guide line in this scene: a prompt shows nothing and throws nothing
        GuideText.Prompt("Explore.");
    }

    [Fact]
    public void DialogTrigger_ShowsItsDialogOnce()
    {
        Play.Start();
        // A dialog trigger two units ahead of the player.
        CampaignScene.DialogTrigger(new Vector3(0, 0, 2), "Welcome, builder.", 0.5f);
        // Sixty frames of standing still show nothing; forty frames of walking reach the trigger
        // and show the dialog, which is gone forty frames later.
        Play.Keys("wait 60");
        Assert.Null(GameObject.Find("DialogPanel"));
        Hold("W", 40);
        Assert.True(GameObject.Find("DialogPanel"));
        Assert.Equal("Welcome, builder.", Text("DialogText"));
        Play.Keys("wait 40");
        Assert.Null(GameObject.Find("DialogPanel"));
        // Walking out and back through the trigger does not show the dialog a second time.
        Hold("S", 80);
        Hold("W", 80);
        Assert.Null(GameObject.Find("DialogPanel"));
    }

    [Fact]
    public void Binoculars_ZoomWithFocusScrollAndLimitedLook()
    {
        Play.Start();
        var binoculars = CampaignScene.Binoculars(new Vector3(0, 0, 1));
        var dof = binoculars.BinocularsDof.profile.GetSetting<UnityEngine.Rendering.PostProcessing.DepthOfField>();
        Play.Keys("wait 2");
        Assert.Equal("Press E to look into the Binoculars", Text("Help text"));
        // Looking in swaps the player's camera for the binoculars' and freezes time.
        Play.Keys("E", "wait 1");
        Assert.True(binoculars.Camera.enabled);
        Assert.False(UserCombat.Singleton.Camera.enabled);
        Assert.Equal(0, Time.timeScale);
        // Fifteen scroll steps bring focus to 20, and the repeated turns stop the yaw at 30
        // degrees.
        for (var i = 0; i < 15; i++) Play.Keys("Mouse ScrollWheel=1", "Mouse X=20");
        Assert.Equal(20, dof.focusDistance.value);
        Assert.Equal(30, binoculars.Camera.transform.eulerAngles.y, 2);
        // Escape leaves the binoculars without opening the pause menu, and time runs again.
        Play.Keys("Escape", "wait 1");
        Assert.False(PauseMenu.Enabled);
        Assert.True(UserCombat.Singleton.Camera.enabled);
        Assert.False(binoculars.Camera.enabled);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Binoculars_CurveGlideEndsTheView()
    {
        Play.Start();
        // The extra points give the camera a path: 20 frames in it is partway from z = 1 toward
        // 1.5, and by 60 frames the glide has ended the view on its own.
        var binoculars = CampaignScene.Binoculars(new Vector3(0, 0, 1), new Vector3(0, 2, 1), new Vector3(0, 2, 1.5f));
        Play.Keys("wait 2", "E", "wait 20");
        Assert.True(Binoculars.InUse);
        Assert.Equal(1.2f, binoculars.Camera.transform.position.z, 1);
        Play.Keys("wait 40");
        Assert.False(Binoculars.InUse);
        Assert.True(UserCombat.Singleton.Camera.enabled);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void JumpPad_RepeatedPushLaunchesThePlayer()
    {
        Play.Start();
        // A pad 1.5 ahead; walking onto it pushes again and again, and the highest point over 60
        // frames must pass 3.5.
        CampaignScene.JumpPad(new Vector3(0, 0, 1.5f));
        var top = 0f;
        for (var i = 0; i < 60; i++)
        {
            Play.Keys("W");
            top = Mathf.Max(top, PlayerAt.y);
        }
        Assert.True(top > 3.5f, $"peak {top}");
    }

    [Fact]
    public void JumpPad_RideAlongCurve()
    {
        Play.Start();
        // Curve points from the pad up through (0, 5, 6) and down to (0, 1, 10): the player leaves
        // the ground within 30 frames and ends at z = 10, standing at height 1.
        CampaignScene.JumpPad(new Vector3(0, 0, 1.5f), new Vector3(0, 1, 1.5f), new Vector3(0, 5, 6), new Vector3(0, 1, 10));
        Hold("W", 30);
        Assert.True(PlayerAt.y > 1.2f);
        Play.Keys("wait 300");
        Assert.Equal(10, PlayerAt.z, 0);
        Assert.Equal(1, PlayerAt.y, 1);
    }

    [Fact]
    public void MovingPlatform_CarriesThePlayer()
    {
        Play.Start();
        // Runs between x = 0 and 4; two seconds take it halfway, with the player carried along.
        var platform = CampaignScene.MovingPlatform(new Vector3(0, 0, 0), new Vector3(4, 0, 0));
        Play.Keys("wait 120");
        Assert.Equal(2, platform.Platform.position.x, 1);
        Assert.Equal(2, PlayerAt.x, 1);
        platform.Reverse = false; // one way: it rests at its end, and so does the player on it
        Play.Keys("wait 180");
        Assert.Equal(4, platform.Platform.position.x, 1);
        Assert.Equal(4, PlayerAt.x, 1);
    }

    [Fact]
    public void Teleporter_SendsThePlayerAndWaitsBeforeTheNext()
    {
        Play.Start();
        // The second teleporter stands on the first one's destination and would send the player
        // back toward the start.
        CampaignScene.Teleporter(new Vector3(0, 0, 1.5f), new Vector3(10, 0, 10));
        CampaignScene.Teleporter(new Vector3(10, 0, 10), new Vector3(0, 0, -5));
        Hold("W", 20);
        Assert.Contains("Swoooth", Play.Output);
        Assert.Equal(10, PlayerAt.x, 1);
        // Thirty frames on, the player is still at x = 10: a teleporter waits before sending
        // again.
        Play.Keys("wait 30");
        Assert.Equal(10, PlayerAt.x, 1);
    }

    [Fact]
    public void ButtonPress_ArmReachesWhileTheButtonMoves()
    {
        Play.Start();
        // A panel 0.9 ahead; its child Button is the part that moves.
        var panel = CampaignScene.PushButton(new Vector3(0, 0, 0.9f)).transform;
        var button = panel.Find("Button");
        Play.Keys("wait 2");
        Assert.Equal("Press E to press the button.", Text("Help text"));
        Play.Keys("E", "wait 15");
        // Fifteen frames after E the arm's IK target is the panel, its third bone points from the
        // shoulder straight at it, the button has moved past its resting z of 0.9, and the player
        // is disabled.
        var arm = UserCombat.Singleton.CharacterAnimation.IK;
        var shoulder = arm.transform.position;
        Assert.Same(panel, arm.solver.target);
        Assert.True(Vector3.Dot((arm.solver.bones[2].transform.position - shoulder).normalized, (panel.position - shoulder).normalized) > 0.999f);
        Assert.True(button.position.z > 0.91f);
        Assert.False(UserCombat.Singleton.enabled);
        // Twenty frames later control is back, the arm has let go and the button is at rest again.
        Play.Keys("wait 20");
        Assert.True(UserCombat.Singleton.enabled);
        Assert.NotSame(panel, arm.solver.target);
        Assert.Equal(0.9f, button.position.z, 3);
    }

    [Fact]
    public void Cable_PulledFromItsStartToItsSocket()
    {
        StartAt(new Vector3(-7.9f, 0, -38)); // beside the campaign's cable, at the prompt's edge nearest the socket
        Play.Keys("wait 2");
        Assert.StartsWith("Press E to", Text("Help text"));
        Play.Keys("E", "wait 10");
        // The cable's last part carries a CCDIK solver; its target shows whether the cable is
        // plugged into the socket.
        var end = GameObject.Find("Part: 99").GetComponent<RootMotion.FinalIK.CCDIK>();
        var socket = GameObject.Find("CableEnd").transform;
        Assert.NotSame(socket, end.solver.target); // not connected before it is carried: its end follows the hand
        Assert.False(HelpText.Enabled);
        // Ninety frames of strafing left carry the end to the socket, where it connects and help
        // prompts come back.
        Hold("A", 90);
        Assert.Same(socket, end.solver.target);
        Assert.True(HelpText.Enabled);
        Play.Keys("wait 10");
        Assert.True(Vector3.Distance(end.transform.position, socket.position) < 0.05f); // the chain reaches the socket
    }

    [Fact]
    public void BrickBuilding_CarryABrickOntoAConnection()
    {
        Play.Start();
        // A build area two units ahead; E enters building mode.
        var area = CampaignScene.BuildArea(new Vector3(0, 0, 2));
        var brick = area.Bricks[0];
        Play.Keys("wait 2");
        Assert.Equal("Press E to enter build area.", Text("Help text"));
        Play.Keys("E");
        Assert.True(area.Building);
        Hold("W", 60);
        Play.Keys("Mouse X=-13 Mouse Y=-28"); // looking at the brick: it is carried, not grabbed as a crate
        Play.Keys("E");
        Assert.True(brick.IsPickedUp);
        // The crate grabber has no target, so the brick is held only as a carried brick, with the
        // weapon hidden meanwhile.
        Assert.Null(SceneKit.Get(Play.Find<ObjectPickup>(), "_target"));
        Assert.True(UserCombat.Singleton.HideWeapon);
        // Turning back, stepping back 40 frames and looking down aim at the connection; E places
        // the brick under BrickConnection at (0, 0.1, 1) and shows the weapon again.
        Play.Keys("Mouse X=13");
        Hold("S", 40);
        Play.Keys("Mouse Y=-12");
        Play.Keys("E", "wait 30");
        Assert.Equal("BrickConnection", brick.transform.parent?.name);
        Assert.Equal(new Vector3(0, 0.1f, 1), brick.transform.position);
        Assert.False(UserCombat.Singleton.HideWeapon);
    }

    [Fact]
    public void GrabAndThrow()
    {
        StartAt(new Vector3(-6, 0, -46)); // 2 before the campaign's crate
        var crate = GameObject.Find("Crate").transform;
        // Eight frames of looking down aim at the crate; E grabs it, and looking back up holds it
        // at height 1.6, 1.5 in front of the player at z = -46.
        Hold("Mouse Y=-2", 8);
        Play.Keys("E");
        Hold("Mouse Y=2", 8);
        Assert.Equal(1.6f, crate.position.y, 2);
        Assert.Equal(-44.5f, crate.position.z, 2);
        // E again throws it: a second later it has landed past z = -40, resting at 0.25.
        Play.Keys("E", "wait 60");
        Assert.True(crate.position.z > -40);
        Assert.Equal(0.25f, crate.position.y, 2);
    }

    [Fact]
    public void Plaque_PagesOnThePanelAndEscapeOnlyPauses()
    {
        Play.Start();
        // Two pages: E opens the first, each further E turns a page, and E on the last closes the
        // panel.
        CampaignScene.Plaque(new Vector3(0, 0, 1), ("Origins", "Built long ago."), ("Makers", "By the first builders."));
        Play.Keys("wait 2");
        Assert.Equal("Press E to read the plaque.", Text("Help text"));
        Play.Keys("E", "wait 1");
        Assert.Equal("Origins", Text("PlaqueHeader"));
        Assert.Equal("Built long ago.", Text("PlaqueText"));
        // Escape pauses but leaves the plaque open, so after Resume E turns to the second page.
        Play.Keys("Escape", "wait 1");
        Assert.True(PauseMenu.Enabled);
        Play.Keys("click Resume", "wait 1", "E", "wait 1");
        Assert.Equal("Makers", Text("PlaqueHeader"));
        Play.Keys("E", "wait 1");
        Assert.Null(GameObject.Find("PlaquePanel"));
        Assert.Equal("Press E to read the plaque.", Text("Help text"));
        // Reopened and then closed by walking away; reopening starts again at the first page.
        Play.Keys("E", "wait 1");
        Hold("S", 60);
        Assert.Null(GameObject.Find("PlaquePanel")); // walking away closes it
        Hold("W", 60);
        Play.Keys("E", "wait 1");
        Assert.Equal("Origins", Text("PlaqueHeader")); // from its first page
    }

    [Fact]
    public void ImaginationOrb_WaitsForThePlayerThenMovesOn()
    {
        Play.Start();
        // An orb four units ahead; after three seconds it has stopped to wait for the player.
        var orb = CampaignScene.ImaginationOrb(new Vector3(0, 0, 4));
        Play.Keys("wait 180");
        Assert.True((bool)SceneKit.Get(orb, "_done"));
        // Walking toward it clears _done, and half a second later it is moving back toward the
        // start.
        Hold("W", 40);
        Assert.False((bool)SceneKit.Get(orb, "_done"));
        Play.Keys("wait 30");
        Assert.InRange(orb.transform.position.z, 0, 3.9f); // moving on along -z
    }

    [Fact]
    public void ObjectiveBeacon_StopsStromlingInfighting()
    {
        Play.Start();
        Play.Find<WaveManager>().Waves.Clear(); // the only other Stromling is the one in front
        var stromling = CampaignScene.Place("Stromling", new Vector3(2, 0, 10)).GetComponent<StromlingAI>();
        var beacon = Play.Find<Beacon>();
        // Enraged is read through reflection, and the dice replace UnityEngine.Random's private
        // generator so the infighting roll always comes up.
        var enraged = typeof(Enemy).GetProperty("Enraged");
        var dice = typeof(UnityEngine.Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static);
        dice.SetValue(null, new InfightingDice());
        try
        {
            // With the beacon on, the forced rolls leave the Stromling calm; disabled, one frame
            // is enough to enrage it.
            Play.Keys("wait 5");
            Assert.False((bool)enraged.GetValue(stromling));
            beacon.enabled = false;
            Play.Keys("wait 1");
            Assert.True((bool)enraged.GetValue(stromling));
        }
        finally
        {
            // Reseeds as Play.Start does, even when an assertion fails.
            UnityEngine.Random.InitState(12345);
        }
    }

    [Fact]
    public void Challenges_KillsCountAndTheShotgunPickupAddsShotgunMaster()
    {
        Play.Start();
        var stromling = GameObject.Find("Stromling(Clone)");
        // Seventy-five frames of W end beside the shotgun pickup; Smasher starts at 20.
        Hold("W", 75);
        Assert.Equal("Smasher\nSmash 20 more enemies.", Text("Challenges"));
        // Three shotgun shots a second apart kill the campaign's Stromling, before the pickup is
        // taken.
        Play.Keys("Alpha2", "wait 70", "Mouse0", "wait 60", "Mouse0", "wait 60", "Mouse0", "wait 60");
        Assert.False(stromling);
        // E takes the pickup, which starts Shotgun Master.
        Play.Keys("E", "wait 1");
        Assert.Contains("Shotgun Master\nSmash 20 more enemies with the shotgun.", Text("Challenges")); // kills before the pickup don't count
        // A new Stromling killed with the shotgun counts for both: Master 19, Smasher 18.
        CampaignScene.Place("Stromling", new Vector3(0, 0, 7));
        Play.Keys("Mouse0", "wait 60", "Mouse0", "wait 60", "Mouse0", "wait 60");
        Assert.Contains("Shotgun Master\nSmash 19 more enemies with the shotgun.", Text("Challenges"));
        Assert.Contains("Smasher\nSmash 18 more enemies.", Text("Challenges"));
    }

    [Fact]
    public void Challenges_CompleteAtExactlyTwentyKillsShowsThePanelOnce()
    {
        Play.Start();
        Play.Keys("wait 1");
        var smasher = Challenges.All.OfType<SmasherChallenge>().Single();
        var master = Challenges.All.OfType<ShotgunMaster>().Single();
        // The trigger starts Shotgun Master as the pickup would, and both counts are then set to
        // 18.
        Challenges.InvokeTrigger("ShotgunPickup");
        smasher.Kills = master.Kills = 18;
        // A kill with the rifle in hand brings Smasher to 19 but leaves Shotgun Master at 18, and
        // no panel shows.
        Challenges.InvokeTrigger("EnemyKill");
        Play.Keys("wait 1");
        Assert.Equal(18u, master.Kills);
        Assert.Null(GameObject.Find("HugeHelpPanel"));
        Play.Keys("Alpha2", "wait 70");
        // With the shotgun, the next kill brings Smasher to exactly 20: its panel shows, time
        // freezes, and Master reaches 19.
        Challenges.InvokeTrigger("EnemyKill");
        Play.Keys("wait 1");
        Assert.Equal("Smashed", Text("HugeHelpTitle"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Smasher\nComplete", Text("Challenges"));
        Play.Keys("E", "wait 1");
        // After closing it, the next kill brings Master to 20 and shows its panel, while Smasher
        // stays at 20.
        Challenges.InvokeTrigger("EnemyKill");
        Play.Keys("wait 1");
        Assert.Equal("Shotgun Master", Text("HugeHelpTitle"));
        Assert.Equal(20u, smasher.Kills);
        // Resetting through the pause menu loads the level again.
        Play.Keys("Escape", "wait 1", "click Reset Level", "wait 5");
        Assert.Equal("Shotgun Master", Text("HugeHelpTitle")); // shown at the load, so shown again after it
    }
}
