/*
 * Drives the player's movement, weapons, damage, pickups and upgrade station through whole frames
 * of typed input; each test starts the campaign afresh and reads results back from the player
 * singleton, scene objects and printed output. The private helpers wrap the frame feed: Begin
 * starts the campaign and plays two frames, Hold repeats one line for a count of frames, Until
 * plays frames until a condition holds, and Place, Count and Width look objects up by template or
 * name. Frame counts assume sixty frames a second, as Until's cap of 300 frames for five seconds
 * shows, so a 61-frame wait outlasts a weapon switch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// A property, so each use reads whatever the current run's singleton is rather than one cached
    /// from an earlier test.
    /// </summary>
    private static UserCombat Player => UserCombat.Singleton;

    /// <summary>The campaign a frame on: the player at (0, 1, 0) facing +z with the rifle, a Stromling coming from z = 10.</summary>
    private static void Begin()
    {
        Play.Start();
        // These two frames come before every later frame count in a test, so the scene's objects
        // have run before any assertion.
        Play.Keys("wait 2");
    }

    /// <summary>
    /// One line per frame: Hold("S", 60) plays sixty frames that each press S, a second of walking.
    /// </summary>
    private static void Hold(string keys, int frames) => Play.Keys(Enumerable.Repeat(keys, frames).ToArray());

    /// <summary>
    /// Places the template on the floor (y = 0) at the given x and z and hands back its health,
    /// which the assertions read.
    /// </summary>
    private static EntityHealth Place(string template, float x, float z)
        => CampaignScene.Place(template, new Vector3(x, 0, z)).GetComponent<EntityHealth>();

    private static EntityHealth SceneStromling => GameObject.Find("Stromling(Clone)").GetComponent<EntityHealth>();

    /// <summary>Plays frames holding the keys until done (at most five seconds).</summary>
    private static void Until(System.Func<bool> done, string keys = "wait 1")
    {
        // done is checked before each frame, and the loop gives up after 300 frames without
        // failing, so the assertions after a call are what catch a condition that never came.
        for (var i = 0; i < 300 && !done(); i++) Play.Keys(keys);
    }

    /// <summary>
    /// Matches the exact object name, so clones are counted as "Bolt(Clone)" and the like; eight
    /// bolts mean eight pellets.
    /// </summary>
    private static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    /// <summary>
    /// Bars and the crosshair are measured by their RectTransform width; the full health and
    /// special bars are 200 wide in these tests.
    /// </summary>
    private static float Width(string name) => GameObject.Find(name).GetComponent<RectTransform>().sizeDelta.x;

    [Fact]
    public void Move_WalkRunCrouchJumpAndLook()
    {
        Begin();
        var body = UserCombat.Player.transform;
        var camera = Player.Camera.transform;
        // Walking covers 2 units a second: sixty frames of S take the body from z = 0 to -2.
        Hold("S", 60);
        Assert.Equal(-2, body.position.z, 1);
        // Running covers 4 more in the same second, to -6.
        Hold("S LeftShift", 60);
        Assert.Equal(-6, body.position.z, 1);
        // Crouched, it covers only 1, to -7.
        Hold("S LeftControl", 60);
        Assert.Equal(-7, body.position.z, 1);
        Assert.True(Player.Controller.IsCrouching);
        // Ten frames after Space the body is above its standing height of 1, and sixty more bring
        // it back down to it.
        Play.Keys("Space", "wait 10");
        Assert.True(body.position.y > 1.3f);
        Play.Keys("wait 60");
        Assert.Equal(1, body.position.y, 1);
        // One frame of mouse input: X=45 turns the body to 90 degrees and Y=10 pitches the camera
        // to 340, 20 degrees up, so each unit of look is two degrees.
        Play.Keys("Mouse X=45", "Mouse Y=10");
        Assert.Equal(90, body.eulerAngles.y, 1);
        Assert.Equal(340, camera.localEulerAngles.x, 1);
    }

    [Fact]
    public void PrimaryFire_HitsWithSpreadAmmoAndEffects()
    {
        Begin();
        var stromling = SceneStromling;
        // Twenty frames of fire give two shots: ammo goes from 60 to 58, and two hits of 20 take
        // the Stromling from 100 to 60.
        Hold("Mouse0", 20);
        Assert.Equal(60, stromling.Health);
        Assert.Equal(58, Player.Rifle.Ammo);
        Assert.Equal(1, Player.Rifle.CurrentSpread);
        Assert.True(Player.Rifle.Animator.GetBool("Firing"));
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));
        Assert.NotNull(GameObject.Find("Bolt(Clone)"));
        // One more shot widens the crosshair to 68 before the spread eases in the frames after it.
        Play.Keys("Mouse0");
        Assert.Equal(68, Width("CrossHair"));
        Play.Keys("wait 1");
        Assert.Equal(0.5f, Player.Rifle.CurrentSpread); // eased back by the step a shot adds, 2 / 4
        Play.Keys("wait 2");
        // Two frames later the spread is gone and the firing animation flag is cleared.
        Assert.Equal(0, Player.Rifle.CurrentSpread);
        Assert.False(Player.Rifle.Animator.GetBool("Firing"));
    }

    [Fact]
    public void DamageRules_RangeDropOffAndHeadShots()
    {
        Begin();
        var profile = Player.Rifle.PrimaryDamageProfile;
        // Drop-off on, with falloff 0.5: damage at the full range of 60 units would be halved,
        // from 20 to 10.
        profile.DamageDropOff = true;
        profile.FalloffRate = 0.5f;
        var far = Place("Mech", 0, -60.5f); // behind the player: its front just within the range
        // X=90 turns the player 180 degrees, two degrees a unit, to face the Mech behind.
        Play.Keys("Mouse X=90", "Mouse0", "wait 20");
        Assert.InRange(far.Health, 189.9f, 190f); // 20 lerped nearly to 10, 59.7 of the 60 units away
        var near = Place("Mech", 0, -6);
        Play.Keys("Mouse Y=5 Mouse0", "wait 3"); // 10 degrees up: over its body, into its head
        Assert.Equal(161.9f, near.Health, 1); // doubled: 20 lerped toward 10 by 5.8 of 60 units, 19.04, twice
        Play.Keys("Mouse Y=-5", "wait 20", "Mouse0", "wait 3"); // its body, nearer: 20 lerped toward 10 by 4.3 of 60
        Assert.Equal(142.6f, near.Health, 1);
    }

    [Fact]
    public void DamageRules_PelletsFallOffWithRange()
    {
        Begin();
        // The campaign's own Stromling goes, so the placed one is the only target in front.
        Object.Destroy(SceneStromling.gameObject);
        var shotgun = Player.Shotgun.PrimaryDamageProfile;
        var mechGun = Player.MechRifle.PrimaryDamageProfile;
        shotgun.DamageDropOff = mechGun.DamageDropOff = true;
        // With falloff 1 the damage lerps all the way to 0 at each weapon's range.
        shotgun.FalloffRate = mechGun.FalloffRate = 1; // nothing left at the range
        // Alpha2 selects the shotgun, and 61 frames let the switch finish before the target is
        // placed.
        Play.Keys("Alpha2", "wait 61");
        var target = Place("Stromling", 0, 2);
        Play.Keys("Mouse0", "wait 3");
        Assert.InRange(target.Health, 40, 41); // 8 pellets of 8, each lerped toward 0 by about 1.5 of the 20 units
        Object.Destroy(target.gameObject);
        // The mech gun is taken with E from a pickup one unit ahead; its pellets hit for 15, so
        // eight at full damage would take 120.
        CampaignScene.WeaponPickup(Weapon.WeaponEnum.MechGun, new Vector3(0, 0, 1));
        Play.Keys("wait 2", "E", "wait 61");
        target = Place("Stromling", 0, 2);
        Play.Keys("Mouse0", "wait 3");
        Assert.InRange(target.Health, -15, -13); // 8 pellets of 15, each lerped toward 0 by about 1.5 of the 30 units
    }

    [Fact]
    public void SecondaryFire_ChargesWhileHeldAndFiresOnRelease()
    {
        Begin();
        var sniper = Player.Sniper;
        var stromling = SceneStromling;
        Play.Keys("Alpha3", "wait 61");
        // Twenty-five frames of holding the secondary button charge four steps and fill the first
        // two scope bars to 40 each, while no round is spent yet.
        Hold("Mouse1", 25);
        Assert.Equal(4, sniper.SecondaryChangeUp);
        Assert.Equal(6, sniper.Ammo);
        Assert.Equal(new float[] { 40, 40, 0, 0, 0 }, Enumerable.Range(1, 5).Select(i => Width("ScopeBar" + i)));
        Assert.Equal(200, Width("SecondaryBar")); // the sniper's charge shows on the scope, not this bar
        Assert.Equal(100, stromling.Health);
        // Releasing fires: 80 × 4 / 10 + 5 = 37 damage takes the Stromling from 100 to 63, the
        // charge goes back to 0, and one round is spent, leaving 5.
        Play.Keys("wait 1");
        Assert.Equal(100 - (80 * 4 / 10f + 5), stromling.Health);
        Assert.Equal(0, sniper.SecondaryChangeUp);
        Assert.Equal(5, sniper.Ammo);
    }

    [Fact]
    public void SniperScope_OverlayReadOutAndTargetCrosses()
    {
        Begin();
        Play.Keys("Alpha3", "wait 61");
        Assert.False(GameObject.Find("ScopeHead"));
        // Within 14 frames of holding the secondary button the scope overlay is up and the
        // crosshair is gone.
        Hold("Mouse1", 14);
        Assert.True(GameObject.Find("ScopeHead"));
        Assert.True(GameSaver.Scope.gameObject.activeSelf);
        Assert.False(GameObject.FindGameObjectWithTag("CrossHair"));
        // The distance readout is the Stromling's z less 0.4, written with the float's default
        // formatting and " M".
        var stromling = SceneStromling.transform.position.z - 0.4f;
        Assert.Equal($"{stromling} M", GameObject.Find("ScopeDistance").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.StartsWith("Stromling \n Origin", GameObject.Find("ScopeEnemyInfo").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(GameObject.Find("StromlingPicture"));
        // The first target cross is active and gathering focus time while the Stromling is in the
        // scope's view.
        var cross = GameObject.Find("TargetCrosses").transform.GetChild(0).GetComponent<EnemyTargetDisplay>();
        Assert.True(cross.gameObject.activeSelf);
        Assert.True(cross.FocusTime > 0);
        // Two frames after the button stops being held, the scope and its cross are gone and the
        // crosshair is back.
        Play.Keys("wait 2");
        Assert.False(GameObject.Find("ScopeHead"));
        Assert.False(cross.gameObject.activeSelf);
        Assert.True(GameObject.FindGameObjectWithTag("CrossHair"));
    }

    [Fact]
    public void Shotgun_EightPelletsForOneRoundSpreadByMovement()
    {
        Begin();
        Play.Keys("Alpha2", "wait 61");
        var stromling = Place("Stromling", 0, 2); // close enough for every pellet to hit
        Play.Keys("Mouse0", "wait 3");
        // One trigger pull gives eight bolts and eight hits of 8, taking 100 to 36, ejects one
        // shell and leaves 11 rounds.
        Assert.Equal(8, Count("Bolt(Clone)"));
        Assert.Equal(100 - 8 * 8, stromling.Health);
        Assert.Equal(1, Count("Shell(Clone)"));
        Assert.Equal(11, Player.Shotgun.Ammo);
        // The crosshair width reads as 64 plus 4 per spread unit: 80 after the shot, 88 after
        // three frames of strafing and 96 once running.
        Assert.Equal(64 + 4 * 4, Width("CrossHair"));
        Hold("D", 3);
        Assert.Equal(64 + 6 * 4, Width("CrossHair"));
        Hold("D LeftShift", 3);
        Assert.Equal(64 + 8 * 4, Width("CrossHair"));
    }

    [Fact]
    public void MechGun_EightPelletsThenBackAndDropped()
    {
        Begin();
        // A pickup placed one unit ahead prints its prompt within two frames.
        CampaignScene.WeaponPickup(Weapon.WeaponEnum.MechGun, new Vector3(0, 0, 1));
        Play.Keys("wait 2");
        Assert.Contains("Press E to pick up.", Play.Output);
        // E pressed in the same run of frames as the Alpha2 switch does not take the mech gun.
        Play.Keys("Alpha2", "E", "wait 61");
        Assert.DoesNotContain(Player.MechRifle, Player.Arsenal); // not offered during a switch
        // With no switch under way, E takes the mech gun, and it is in hand once its switch frames
        // are over.
        Play.Keys("E", "wait 61");
        Assert.Same(Player.MechRifle, Player.SelectedWeapon);
        var stromling = Place("Stromling", 0, 2);
        Play.Keys("Mouse0", "wait 3");
        Assert.Equal(8, Count("Bolt(Clone)"));
        // Eight pellets of 15 take 120 from 100, leaving -20.
        Assert.Equal(100 - 8 * 15, stromling.Health);
        // Sixty frames after its shot the mech gun has left the arsenal and the sniper is in hand.
        Play.Keys("wait 60");
        Assert.Same(Player.Sniper, Player.SelectedWeapon);
        Assert.DoesNotContain(Player.MechRifle, Player.Arsenal);
        Play.Keys("Alpha1", "wait 61");
        Player.Arsenal.Remove(Player.Shotgun); // so a shotgun picked up with the mech gun in hand comes after it
        CampaignScene.WeaponPickup(Weapon.WeaponEnum.MechGun, new Vector3(0, 0, 1));
        Play.Keys("wait 2", "E", "wait 61");
        CampaignScene.WeaponPickup(Weapon.WeaponEnum.Shotgun, new Vector3(0, 0, 1));
        Play.Keys("wait 2", "E", "wait 61");
        Assert.Same(Player.Shotgun, Player.SelectedWeapon);
    }

    [Fact]
    public void WeaponPunch_HitsInReachAndStunsAStromling()
    {
        Begin();
        // This Stromling stands 1.2 units ahead, within the punch's reach; the campaign's, coming
        // from z = 10, is not.
        var stromling = Place("Stromling", 0, 1.2f);
        var far = SceneStromling;
        // One punch takes 25 from 100 and stuns.
        Play.Keys("F", "wait 15");
        Assert.Equal(75, stromling.Health);
        Assert.True(stromling.GetComponentInChildren<StromlingAnimations>().IsStunned);
        Assert.Equal(100, far.Health);
        Play.Keys("F", "wait 30");
        Assert.Equal(75, stromling.Health); // a second apart at the soonest
    }

    [Fact]
    public void SwitchWeapons_ByKeyAndAwayFromAnEmptyOne()
    {
        Begin();
        // A switch takes more than 30 frames and no more than 61: the rifle is still in hand after
        // 30, the shotgun after 61.
        Play.Keys("Alpha2", "wait 30");
        Assert.Same(Player.Rifle, Player.SelectedWeapon);
        Play.Keys("wait 31");
        Assert.Same(Player.Shotgun, Player.SelectedWeapon);
        Assert.True(Player.Shotgun.Arms.activeInHierarchy);
        Assert.False(Player.Rifle.Arms.activeInHierarchy);
        Play.Keys("wait 1");
        // One frame later the weapon's arm IK is aimed at the shotgun's focus point.
        Assert.Same(Player.Shotgun.IKFocus, Player.SelectedWeapon.IK.solver.target);
        Play.Keys("Alpha3", "wait 61");
        Assert.Same(Player.Sniper, Player.SelectedWeapon);
        Play.Keys("Alpha1", "wait 61");
        // One round left: a single shot empties the rifle, and it is switched away from to the
        // shotgun without a key.
        Player.Rifle.AmmoLeft = 1;
        // Only output printed after this point is searched, so the count covers just this switch.
        var seen = Play.Output.Length;
        Play.Keys("Mouse0", "wait 65");
        Assert.Same(Player.Shotgun, Player.SelectedWeapon);
        Play.Keys("wait 65");
        Assert.Single(Play.Output.Substring(seen).Split('\n'), line => line.StartsWith("New:")); // once, not once a frame
        // With every weapon empty, the trigger pull finds nothing to switch to.
        foreach (var weapon in Player.Arsenal) weapon.Ammo = 0;
        Play.Keys("Mouse0", "wait 5", "Alpha3", "wait 61");
        Assert.Same(Player.Sniper, Player.SelectedWeapon); // with nothing to switch to, the empty one is kept and keys still work
        Player.Sniper.Ammo = 1;
        Player.Rifle.Ammo = 5;
        Play.Keys("Mouse0", "wait 65");
        Assert.Same(Player.Rifle, Player.SelectedWeapon); // refilled, it is switched away from again once empty
    }

    [Fact]
    public void Grenade_ThrownWhenTheBarIsFullExplodesWithFalloff()
    {
        Begin();
        var near = Place("Stromling", 1.5f, 5.5f); // the grenade lands about (0.2, 0, 5)
        var far = Place("Stromling", -3.5f, 5.5f);
        var beyond = Place("Stromling", 9, 5.5f);
        Play.Keys("G", "wait 10", "G");
        Assert.Equal(1, Count("Grenade(Clone)"));
        Assert.True(Width("SpecialBar") < 10);
        Play.Keys("wait 30");
        Assert.Equal(0, Count("Grenade(Clone)"));
        Assert.True(near.Health < far.Health && far.Health < 100); // the nearer, the harder hit
        Assert.True(near.Health > 20); // under the full 80 at its distance
        Assert.Equal(100, beyond.Health);
        Play.Keys("wait 270");
        Assert.Equal(200, Width("SpecialBar"));
        Play.Keys("G");
        Assert.Equal(1, Count("Grenade(Clone)"));
    }

    [Fact]
    public void TakingDamage_ArmourThenHealthShakeOverlayBarAndDeath()
    {
        Begin();
        var health = Player.Health;
        // Five armour against a 10-point hit: armour takes 5 and health the other 5.
        health.Armor = 5;
        var camera = Player.Camera.transform;
        var rest = camera.localPosition;
        Place("Stromling", 0, 1.5f); // hits for 10 when it reaches the player
        // Plays frames until the Stromling reaches the player and lands its hit.
        Until(() => health.Health < 100);
        Assert.Equal(0, health.Armor);
        Assert.Equal(95, health.Health);
        // The hit shakes the camera, and fifteen frames later it is back at rest.
        Assert.NotEqual(rest, camera.localPosition);
        Play.Keys("wait 15");
        Assert.Equal(rest, camera.localPosition);
        // 95 of 100 health shows as 190 of the bar's 200.
        Assert.Equal(190, Width("HealthBar"));
        var overlay = GameObject.Find("DamageVolume").GetComponent<PostProcessVolume>();
        Assert.InRange(overlay.weight, 0.1f, 0.2f); // up to four times the missing 5 %, easing back
        Play.Keys("wait 60");
        Assert.Equal(0.05f, overlay.weight, 3);
        // At 5 health the next 10-point hit kills; frames run until the player object is gone.
        health._health = 5;
        Until(() => !UserCombat.Player);
        Assert.Contains("Death!", Play.Output);
        // On death the camera is detached and given a Rigidbody and the Player tag.
        Assert.Null(camera.parent);
        Assert.True(camera.GetComponent<Rigidbody>() && camera.CompareTag("Player"));
        Assert.False(GameObject.Find("LaserArms")); // the weapon in hand goes
    }

    [Fact]
    public void Pickups_HealAndAddOrTopUpWeapons()
    {
        Begin();
        // Half health and no shotgun, so both pickups ahead have something to give.
        Player.Health._health = 50;
        Player.Arsenal.Remove(Player.Shotgun);
        Hold("W", 75); // past the health pickup at (-1.5, 3), to the shotgun pickup at (1, 3)
        // Health is unchanged after the walk, so the health pickup was not touched on the way.
        Assert.Equal(50, Player.Health.Health);
        Assert.Contains("Press E to pick up.", Play.Output);
        Play.Keys("E", "wait 61");
        Assert.Same(Player.Shotgun, Player.SelectedWeapon);
        Assert.False(GameObject.Find("ShotgunPickup"));
        // Three rounds left in the magazine; a second shotgun pickup brings ammo to 12 instead of
        // adding a fourth weapon.
        Player.Shotgun.AmmoLeft = 3;
        CampaignScene.WeaponPickup(Weapon.WeaponEnum.Shotgun, new Vector3(0, 0, 3));
        Play.Keys("wait 2", "E", "wait 2");
        Assert.Equal(12, Player.Shotgun.Ammo);
        Assert.Equal(3, Player.Arsenal.Count);
        // Strafing left onto the health pickup heals 25, from 50 to 75, and uses the pickup up.
        Hold("A", 45);
        Assert.Equal(75, Player.Health.Health);
        Assert.False(GameObject.Find("HealthPickup(Clone)"));
    }

    [Fact]
    public void UpgradeStation_PromptThenChooseHealthAmmoOrSpeed()
    {
        Begin();
        UserCombat.Player.transform.position = new Vector3(-6, 1, -8); // at the campaign's station
        Play.Keys("wait 2");
        // Within two frames the station's prompt is printed, while its choice panel stays hidden.
        Assert.Contains("[Help text] Press E to", Play.Output);
        Assert.False(GameObject.Find("UpgradeChoices"));
        Assert.DoesNotContain("[UpgradeChoices]", Play.Output); // hidden from the first frame, so never read
        Play.Keys("E", "wait 1");
        Assert.Contains("[UpgradeChoices] 1 Health   2 Ammo   3 Speed", Play.Output);
        // While choosing, the player and its controller are off, so keys only pick an upgrade.
        Assert.False(Player.enabled || Player.Controller.enabled);
        // The health upgrade makes both current and maximum health 150, and the station is removed
        // once used.
        Play.Keys("Alpha1", "wait 1");
        Assert.Equal(150, Player.Health.Health);
        Assert.Equal(150, Player.Health.MaxHealth);
        Assert.True(Player.enabled && Player.Controller.enabled);
        Assert.False(GameObject.Find("UpgradeStation"));
        Assert.False(GameObject.Find("UpgradeChoices"));
        // A fresh station at the same spot for the ammo choice: the rifle goes to 90 rounds and
        // the shotgun to 18.
        CampaignScene.UpgradeStation(new Vector3(-6, 0, -8));
        Play.Keys("wait 2", "E", "wait 1", "Alpha2", "wait 1");
        Assert.Equal(90, Player.Rifle.MaxRounds);
        Assert.Equal(90, Player.Rifle.Ammo);
        Assert.Equal(18, Player.Shotgun.Ammo);
        CampaignScene.UpgradeStation(new Vector3(-6, 0, -8));
        // A line that is not a key is reported in the output and chooses nothing; the station
        // stays until Alpha3.
        Play.Keys("wait 2", "E", "wait 1", "+3", "wait 1");
        Assert.Contains("(unknown input: +3)", Play.Output); // a number, signed or not, is not a key; Alpha3 is
        Play.Keys("Alpha3", "wait 1");
        Assert.False(GameObject.Find("UpgradeStation"));
        Assert.True(Player.enabled && Player.Controller.enabled);
        var z = Player.transform.position.z;
        Hold("S", 60);
        Hold("S LeftShift", 60);
        Assert.InRange(z - Player.transform.position.z, 7.4f, 7.6f); // a second's walk and run: 2.5 + 5, not 2 + 4
    }

    [Fact]
    public void UpgradeStation_EscapeLeavesItThroughThePauseMenu()
    {
        Begin();
        CampaignScene.UpgradeStation(new Vector3(0, 0, 1));
        // A station one unit ahead; Escape while choosing closes the choices and opens the pause
        // menu.
        Play.Keys("wait 2", "E", "wait 1", "Escape", "wait 1");
        Assert.False(GameObject.Find("UpgradeChoices"));
        Assert.True(PauseMenu.Enabled);
        // After Resume, Alpha1 no longer chooses health, and S moves the player, since the choice
        // was left.
        Play.Keys("click Resume", "wait 1", "Alpha1", "S", "S");
        Assert.Equal(100, Player.Health.MaxHealth);
        Assert.True(UserCombat.Player.transform.position.z < 0);
        Assert.True(GameObject.Find("UpgradeStation"));
    }

    [Fact]
    public void ShieldBlocking_CutsMeleeToAQuarter()
    {
        Begin();
        var health = Player.Health;
        Place("Stromling", 0, 1.5f);
        // Unblocked, the 10-point hit comes off the 25 armour, leaving 15.
        Until(() => health.Armor < 25);
        Assert.Equal(15, health.Armor);
        // Holding the secondary button blocks: the next hit is 10 / 4 = 2.5, leaving 12.5 armour
        // and health untouched.
        Until(() => health.Armor < 15, "Mouse1");
        Assert.Equal(12.5f, health.Armor);
        Assert.Equal(100, health.Health);
    }

    [Fact]
    public void ArmourBeforeHealth_HealsPastItAndImmunity()
    {
        Begin();
        var health = Player.Health;
        health.Damage(30); // on 25 armour
        // Armour takes the first 25 of the 30, health the remaining 5.
        Assert.Equal((0f, 95f), (health.Armor, health.Health));
        health.Damage(-10); // a heal leaves armour and may pass the maximum; the bar stays full
        // The bar is read a frame later, after it updates, and at 105 health it stays at its full
        // 200.
        Play.Keys("wait 1");
        Assert.Equal((0f, 105f), (health.Armor, health.Health));
        Assert.Equal(200, Width("HealthBar"));
        // With Immune set, even 200 damage leaves health at 105 and the player alive.
        health.Immune = true;
        health.Damage(200);
        Assert.Equal(105, health.Health);
        Assert.True(UserCombat.Player);
    }

    [Fact]
    public void AutoSwitch_SkipsEmptyWeaponsEachTimeButKeepsOneChosenByHand()
    {
        Begin();
        // Rifle and shotgun magazines empty: after one switch's frames the sniper, the only one
        // with rounds, is in hand.
        Player.Rifle.AmmoLeft = Player.Shotgun.AmmoLeft = 0;
        Play.Keys("wait 62");
        Assert.Same(Player.Sniper, Player.SelectedWeapon);
        // A weapon picked by hand while empty is kept through two switch lengths of frames.
        Play.Keys("Alpha1", "wait 62", "wait 62");
        Assert.Same(Player.Rifle, Player.SelectedWeapon);
        // Firing it plays the out-of-ammo clip instead of a shot.
        Play.Keys("Mouse0");
        Assert.Same(Player.Rifle.OutOfAmmo, Player.Rifle.GetComponent<AudioSource>().clip);
        Play.Keys("Alpha3", "wait 62");
        // The sniper was chosen while it still had rounds; emptied afterwards, it is switched away
        // from to the shotgun, now the only one with rounds.
        Player.Sniper.AmmoLeft = 0;
        Player.Shotgun.AmmoLeft = 5;
        Play.Keys("wait 62");
        Assert.Same(Player.Shotgun, Player.SelectedWeapon);
    }

    [Fact]
    public void AutoSwitch_FallsBackToAWeaponWithoutAmmo()
    {
        Begin();
        foreach (var weapon in Player.Arsenal) weapon.AmmoLeft = 0;
        // Every magazine empty, but the sniper does not use ammo, so the automatic switch settles
        // on it.
        Player.Sniper.UseAmmo = false;
        Play.Keys("wait 62");
        Assert.Same(Player.Sniper, Player.SelectedWeapon);
    }
}
