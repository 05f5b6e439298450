using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BansheeGz.BGSpline.Components;
using BansheeGz.BGSpline.Curve;
using DigitalRuby.LightningBolt;
using RootMotion.FinalIK;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using static SceneKit;
using Object = UnityEngine.Object;

/// <summary>
/// "Campaign": the player with its weapons, the HUD, the tagged objects the scripts look up, GameSaver with its templates,
/// the menus, a Stromling, a health pickup and a shotgun pickup in front of the player, and the level's other parts.
/// The public builders place the game objects (the boss scenes and tests use them too); they take floor points and lift
/// what stands higher. The ground is the plane y = 0; the player's centre starts at (0, 1, 0), facing +z.
/// </summary>
public static class CampaignScene
{
    /// <summary>Layers: the player's own (its weapons' rays skip it), enemies', and triggers' (no ray hits them).</summary>
    public const int PlayerLayer = 8, EnemyLayer = 9, IgnoreRaycast = 2;
    /// <summary>What the player's shots hit, what enemies see (the player and the world), and the ground.</summary>
    public static readonly LayerMask ShotMask = 1 | 1 << EnemyLayer, SightMask = 1 | 1 << PlayerLayer, GroundMask = 1;

    /// <summary>This scene's templates (GameSaver's), by name.</summary>
    public static readonly Dictionary<string, GameObject> Templates = new Dictionary<string, GameObject>();
    private static GameObject _hitFx, _flash, _bolt, _shell;
    private static PostProcessVolume _binocularsDof;
    private static WaveManager _waves;

    public static void Build()
    {
        PlayScene();
        GuideText.Prompt("Explore the path behind you.");
        Place("Stromling", new Vector3(0, 0, 10));
        Place("HealthPickup", new Vector3(-1.5f, 0.5f, 3));
        WeaponPickup(Weapon.WeaponEnum.Shotgun, new Vector3(1, 0, 3));
        Level();
    }

    /// <summary>
    /// What every play scene holds: the ground, the objects the scripts look up by tag, GameSaver with its templates, the
    /// pause menu, loading screen and scene menu, the HUD, the player at (0, 1, 0) and the presence service.
    /// </summary>
    public static void PlayScene()
    {
        FreeCamera(); // first, so F11 in its Update is read before UserCombat's in the same frame
        var ground = Obj("Ground", null, null, new Vector3(0, -0.5f, 0));
        ground.isStatic = true;
        ground.AddComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
        // The baked walkable area ends at x = 60: the ground east of it is where no Spiderling can follow.
        NavMesh.Area = new Bounds(Vector3.zero, new Vector3(120, 0, 200));
        MenuParts.GraphicsTargets();
        Obj("SceneManager", null, "SceneManager");
        _waves = Obj("GameController", null, "GameController").AddComponent<WaveManager>();
        _waves.SpawnPoints = new[] { _waves.transform };

        var saver = Obj("GameSaver").AddComponent<GameSaver>();
        Set(saver, "_binoculars", _binocularsDof = PpVolume("BinocularsDof", saver.transform));
        Set(saver, "_pauseMenu", PpVolume("PauseBlur", saver.transform));
        Set(saver, "_scope", PpVolume("ScopeDof", saver.transform));
        saver._templates = BuildTemplates();

        var canvas = Obj("Canvas").transform;
        // Before the HUD: its Escape check must see Binoculars.InUse before the help label's Escape callback clears it.
        var pause = MenuParts.PauseMenu(Obj("PauseMenu", canvas));
        MenuParts.LoadingScreen(canvas); // outside the HUD, which the scene switch hides before its coroutine starts
        SceneMenu(canvas, pause);
        var hud = Hud(canvas);
        Player(new Vector3(0, 1, 0), hud);
        var discord = Obj("Discord");
        discord.AddComponent<DiscordController>();
        discord.AddComponent<DiscordRichPresets>();
    }

    /// <summary>
    /// The campaign's parts (the README maps them). Behind the start, a path runs along -z with a part on each side
    /// (x = -6 and 6) every 6 units from z = -8; the first teleporter leads east to the arena (x 35 to 55), where the waves
    /// spawn, and one there leads back.
    /// </summary>
    private static void Level()
    {
        DialogTrigger(new Vector3(0, 0, -6), "Welcome, builder. The path behind you holds all you need.");
        UpgradeStation(new Vector3(-6, 0, -8));
        WeaponPickup(Weapon.WeaponEnum.MechGun, new Vector3(6, 0, -8));
        Plaque(new Vector3(-6, 0, -14),
            ("The arena", "The teleporter across the path leads east to the arena, where enemies come in waves."),
            ("Upgrades", "The station at the start of the path raises your health, your ammo or your speed."));
        Teleporter(new Vector3(6, 0, -14), new Vector3(35, 0, 0));
        Binoculars(new Vector3(-6, 0, -20));
        Binoculars(new Vector3(6, 0, -20), new Vector3(6, 1.6f, -20), new Vector3(6, 3, -19), new Vector3(6, 3, -17));
        JumpPad(new Vector3(-6, 0, -26));
        JumpPad(new Vector3(6, 0, -26), new Vector3(6, 1, -26), new Vector3(11, 5, -26), new Vector3(16, 1, -26));
        MovingPlatform(new Vector3(-6, 0, -32), new Vector3(-14, 0, -32));
        PushButton(new Vector3(6, 0, -32));
        Cable(new Vector3(-6, 0, -38));
        BuildArea(new Vector3(6, 0, -38));
        ObjectPickup(new Vector3(-6, 0, -44));
        ImaginationOrb(new Vector3(6, 0, -44));

        Teleporter(new Vector3(31, 0, 0), new Vector3(3, 0, -14)); // behind the arrival point
        Beacon(new Vector3(50, 0, 0));
        ExplosiveBarrel(new Vector3(45, 0, 5));
        ExplosiveBarrel(new Vector3(45, 0, -5));
        var shield = Obj("ShieldWall", null, "Shield", new Vector3(40, 1, -3));
        shield.layer = IgnoreRaycast; // it stops projectiles, not rays
        shield.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2, 4);
        GenericCreature(new Vector3(55, 0, 0), GameObject.FindGameObjectWithTag("Player").transform);
        Waves(new[] { new Vector3(55, 0, 8), new Vector3(55, 0, -8) },
            Wave(2, (EnemyType.Stromling, 3)), Wave(2, (EnemyType.Mech, 1), (EnemyType.Spider, 1)));
        CameraSwitch(GameObject.Find("HUD").transform, LevelCamera("ArenaCamera", new Vector3(30, 8, 0), 90),
            LevelCamera("PathCamera", new Vector3(0, 8, -50), 0));
    }

    /// <summary>
    /// A live copy of one of GameSaver's templates, its root at position: "Stromling", "Mech", "Spider" (roots at their
    /// feet), "HealthPickup", "ArmorPickup", "LaserAmmoPickup", "ShotgunAmmoPickup", "SniperAmmoPickup", "Grenade", "Lightning".
    /// </summary>
    public static GameObject Place(string templateName, Vector3 position)
        => Object.Instantiate(Templates[templateName], position, Quaternion.identity);

    // ---------------------------------------------------------------- the player
    /// <summary>The player: controller, combat, health, the camera with the four weapons (rifle, shotgun and sniper held).</summary>
    public static UserCombat Player(Vector3 position, GameObject hud)
    {
        var player = Obj("Player", null, "Player", position);
        player.layer = PlayerLayer;
        var controller = player.AddComponent<CharacterController>();
        controller.height = 2;
        controller.radius = 0.4f;
        var capsule = player.AddComponent<CapsuleCollider>();
        capsule.height = 1;
        capsule.radius = 0.4f;
        capsule.enabled = false; // UserCombat only sizes it; the controller is the body (else every trigger meets the player twice)
        player.AddComponent<FirstPersonController>();
        var combat = player.AddComponent<UserCombat>();
        Audio(combat);
        var health = player.GetComponent<EntityHealth>();
        health.MaxArmor = 50;
        health.Armor = 25;
        player.AddComponent<CharacterAnimation>();
        player.AddComponent<SwordAndShield>();
        player.AddComponent<UserNetworking>();
        Set(combat, "_minifigureAnimator", Obj("Minifigure", player.transform).AddComponent<Animator>());

        var camera = Obj("Main Camera", player.transform, "MainCamera", new Vector3(0, 0.6f, 0));
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        camera.AddComponent<CameraShake>();
        camera.AddComponent<PostProcessLayer>();
        var focus = camera.AddComponent<DofAutoFocus>();
        Set(focus, "_profile", PpVolume("AutoFocusDof", camera.transform, true));
        Set(focus, "_lerpSpeedMultiplier", 0.5f);
        Set(focus, "_maxDistance", 20f);
        Set(focus, "_mask", ShotMask);
        var view = camera.transform;
        combat.RotationFace = Obj("RotationFace", view).transform;
        Set(combat, "_grenadeSpawn", Obj("GrenadeSpawn", view, null, new Vector3(0.2f, -0.1f, 0.8f)).transform);
        Set(combat, "_crossHairStep", 4f);

        combat.Rifle = Gun<Weapon>(view, Weapon.WeaponEnum.Laser, true, 20, 0.25f, 60, 60, AmmoTypes.Laser);
        var shotgun = combat.Shotgun = Gun<Shotgun>(view, Weapon.WeaponEnum.Shotgun, false, 8, 0.8f, 20, 12, AmmoTypes.Shotgun);
        shotgun.CoreSpread = 3;
        shotgun.OverrideCrossHairSpread = 4;
        shotgun.FlyingRound = _shell;
        shotgun.FlyingRoundSpawn = Obj("ShellPort", shotgun.transform, null, new Vector3(0.1f, 0.1f, 0)).transform;
        var sniper = combat.Sniper = Gun<Sniper>(view, Weapon.WeaponEnum.Sniper, false, 40, 1, 100, 10, AmmoTypes.Sniper);
        sniper.SecondaryFire = true;
        sniper.SecondaryDamageProfile = new DamageProfile { Damage = 80, MaxRange = 100, EffectOnHit = _hitFx };
        sniper.SecondarySpeed = 0.1f;
        sniper.SecondaryLockDown = 1;
        combat.MechRifle = Gun<MechGun>(view, Weapon.WeaponEnum.MechGun, false, 15, 0.5f, 30, 20, AmmoTypes.None);
        combat.Arsenal = new List<Weapon> { combat.Rifle, shotgun, sniper };
        combat.HUD = hud;
        return combat;
    }

    /// <summary>A weapon in its arms under the camera (Animator, left and right CCDIK arm chains), muzzle, IK focus and profile.</summary>
    private static T Gun<T>(Transform view, Weapon.WeaponEnum type, bool held, float damage, float speed, float range, int rounds,
        AmmoTypes ammo) where T : Weapon
    {
        // The arms hold the weapon, so only the held weapon runs (its Update asks the arm IK for its grip).
        var arms = Obj(type + "Arms", view, null, new Vector3(0.25f, -0.25f, 0.5f));
        var obj = Obj(type + "Gun", arms.transform);
        obj.AddComponent<AudioSource>();
        var gun = obj.AddComponent<T>();
        gun.WeaponType = type;
        gun.PrimaryDamageProfile = new DamageProfile { Damage = damage, MaxRange = range, EffectOnHit = _hitFx };
        gun.Speed = speed;
        gun.PickUp = 0.05f;
        gun.MaxSpread = 2;
        gun.MaxSpreadAfter = 4;
        gun.SpreadWhileCrouch = 1;
        gun.Projectile = gun.SecondaryProjectile = _bolt;
        gun.ProjectileSpeed = 40;
        gun.Flair = gun.SecondaryFlair = _flash;
        gun.FlairLifetime = 0.3f;
        gun.FlairSpawn = Obj("Muzzle", obj.transform, null, new Vector3(0, 0, 0.5f)).transform;
        gun.HasWeaponPunch = true;
        gun.WeaponPunchDamage = 25;
        gun.WeaponPunchCooldown = 1;
        gun.WeaponPunchLockDown = 0.5f;
        gun.Rounds = gun.MaxRounds = gun.AmmoLeft = rounds;
        gun.UseAmmo = true;
        gun.AmmoType = ammo;
        gun.Icon = new Sprite();
        gun.OutOfAmmo = new AudioClip();
        gun.PullTrigger = new AudioClip();
        gun.secondaryAudioClip = new AudioClip();
        gun.LayerMask = ShotMask;
        gun.IKFocus = Obj("IKFocus", obj.transform, null, new Vector3(-0.15f, 0, 0.3f)).transform;
        gun.Hand = Obj("Grip", obj.transform).transform;
        gun.Arms = arms;
        arms.AddComponent<Animator>();
        gun.IK = Arm(arms.transform, "Left", -0.2f);
        gun.IKRight = Arm(arms.transform, "Right", 0.2f);
        arms.SetActive(held);
        return gun;
    }

    /// <summary>A bent leg from hip (its foot 0.8 below), solved by a CCDIK.</summary>
    private static CCDIK Leg(Transform parent, Vector3 hip)
    {
        var top = Obj("Hip", parent, null, hip).transform;
        var knee = Obj("Knee", top, null, new Vector3(0, -0.4f, 0.3f)).transform;
        var foot = Obj("Foot", knee, null, new Vector3(0, -0.4f, -0.3f)).transform;
        var ik = top.gameObject.AddComponent<CCDIK>();
        ik.solver.SetChain(new[] { top, knee, foot }, top);
        return ik;
    }

    private static CCDIK Arm(Transform arms, string side, float x)
    {
        var shoulder = Obj(side + "Shoulder", arms, null, new Vector3(x, -0.2f, -0.5f)).transform;
        var elbow = Obj(side + "Elbow", shoulder, null, new Vector3(0, 0, 0.3f)).transform;
        var hand = Obj(side + "Hand", elbow, null, new Vector3(0, 0, 0.3f)).transform;
        var ik = shoulder.gameObject.AddComponent<CCDIK>();
        ik.solver.SetChain(new[] { shoulder, elbow, hand }, shoulder);
        return ik;
    }

    // ---------------------------------------------------------------- the HUD
    private static GameObject Hud(Transform canvas)
    {
        var hud = Obj("HUD", canvas);
        var h = hud.transform;
        Rect("CrossHair", h, 64, 64, "CrossHair");
        MenuParts.HelpLabel(h);
        Rect("HealthBar", h, 200, 20).gameObject.AddComponent<HealthDisplay>();
        Obj("DamageOverlay", h).AddComponent<HealthIndicator>().PpVolume = PpVolume("DamageVolume", h, true);
        Rect("SpecialBar", h, 200, 10).gameObject.AddComponent<SpecialAttackDisplay>();
        var secondary = Rect("SecondaryBar", h, 200, 10).gameObject;
        secondary.AddComponent<Image>();
        secondary.AddComponent<SecondaryAttackDisplay>();
        var icon = Rect("WeaponIcon", h, 64, 64).gameObject;
        icon.AddComponent<Image>();
        icon.AddComponent<WeaponIconDisplay>();
        Scope(h);

        var dialog = Obj("Dialog", h).AddComponent<DialogText>();
        dialog.DialogDisplay = Obj("DialogPanel", dialog.transform);
        dialog.Speaker = Rect("Speaker", dialog.DialogDisplay.transform, 64, 64).gameObject.AddComponent<Image>();
        dialog.Text = Label("DialogText", dialog.DialogDisplay.transform);
        Label("Challenges", h).gameObject.AddComponent<ChallengeDisplay>();
        Label("GuideText", h, "GuideText").gameObject.AddComponent<GuidePrompt>();
        var huge = Obj("HugeHelp", h).AddComponent<HugeHelpTextObject>();
        huge.HelpTextDisplay = Obj("HugeHelpPanel", huge.transform);
        huge.Title = Label("HugeHelpTitle", huge.HelpTextDisplay.transform);
        huge.Text = Label("HugeHelpText", huge.HelpTextDisplay.transform);

        var plaque = Obj("PlaqueDisplay", h).AddComponent<PlaqueDisplay>();
        var head = Rect("PlaquePanel", plaque.transform, 400, 300);
        Set(plaque, "_head", head);
        Set(plaque, "_header", Label("PlaqueHeader", head));
        Set(plaque, "_text", Label("PlaqueText", head));
        var feature = Engine.NewTemplate("PlaqueFeature");
        feature.AddComponent<RectTransform>();
        feature.AddComponent<Image>();
        Set(plaque, "FeatureImage", feature);
        Set(plaque, "FeatureAmount", 3u);
        Set(plaque, "_offset", new Vector2(20, 0));

        var background = Obj("ObjectiveBackground", h); // a sibling: ObjectiveStatus hides it while there is no target
        var objective = Rect("ObjectiveBar", h, 300, 20).gameObject;
        objective.AddComponent<Image>();
        Set(objective.AddComponent<ObjectiveStatus>(), "_background", background);
        // The first Upgrade's Start hides it.
        Label("UpgradeChoices", Obj("UpgradeDisplay", h, "UpgradeDisplay").transform).text = "1 Health   2 Ammo   3 Speed";
        Obj("Fps", h).AddComponent<ExplosionsFPS>();
        return hud;
    }

    private static void Scope(Transform h)
    {
        var scope = Obj("SniperScope", h).AddComponent<SniperScopeDisplay>();
        var head = scope.DisplayHead = Obj("ScopeHead", scope.transform);
        var t = head.transform;
        scope.Bars = Enumerable.Range(1, 5).Select(i => Rect("ScopeBar" + i, t, 40, 8)).ToArray();
        scope.Circles = new[] { Rect("ScopeCircle", t, 200, 200).gameObject.AddComponent<Image>() };
        scope.FeatureCircles = Enumerable.Range(1, 3).Select(i => Obj("FeatureCircle" + i, t).transform).ToArray();
        scope.DistanceDisplay = Label("ScopeDistance", t);
        scope.DistanceBarDisplay = Rect("ScopeDistanceBar", t, 100, 8).gameObject.AddComponent<Image>();
        scope.EnemyInfoDisplay = Label("ScopeEnemyInfo", t);
        scope.FeatureTextDisplay = Label("ScopeFeature", t);
        scope.StartColor = new Color(1, 1, 1, 1);
        scope.EndColor = new Color(1, 0, 0, 1);
        scope.SinBars = Enumerable.Range(1, 2).Select(i => Rect("SinBar" + i, t, 100, 8).gameObject.AddComponent<Image>()).ToArray();
        scope.Dot = Rect("ScopeDot", scope.transform, 4, 4);
        var cross = scope.TargetOverLay = Engine.NewTemplate("TargetCross");
        cross.AddComponent<RectTransform>();
        cross.AddComponent<Image>();
        cross.AddComponent<EnemyTargetDisplay>();
        scope.TargetParent = Rect("TargetCrosses", scope.transform, 0, 0);
        // EnemyImage is a private struct: one picture per enemy type.
        var type = typeof(SniperScopeDisplay).GetNestedType("EnemyImage", BindingFlags.NonPublic);
        var displays = Array.CreateInstance(type, 3);
        foreach (EnemyType enemy in Enum.GetValues(typeof(EnemyType)))
        {
            var display = Activator.CreateInstance(type);
            type.GetField("EnemyType").SetValue(display, enemy);
            type.GetField("Object").SetValue(display, Obj(enemy + "Picture", t));
            displays.SetValue(display, (int)enemy);
        }
        Set(scope, "EnemyDisplays", displays);
        Set(scope, "_DoFMasK", ShotMask);
        Set(scope, "_enemyMask", ShotMask);
    }

    // ---------------------------------------------------------------- templates
    private static GameSaver.SaveObject[] BuildTemplates()
    {
        Templates.Clear();
        _hitFx = Effect("HitEffect", false);
        _flash = Effect("MuzzleFlash", true);
        _bolt = Engine.NewTemplate("Bolt");
        _bolt.AddComponent<Rigidbody>().useGravity = false;
        _shell = Engine.NewTemplate("Shell");
        _shell.AddComponent<MeshCollider>();

        var grenade = Template("Grenade");
        grenade.AddComponent<Rigidbody>();
        Trigger(grenade, 0.15f);
        var g = grenade.AddComponent<Grenade>();
        g.TargetTag = "Enemy";
        g.ExplosiveRadius = 5;
        g.Damage = 80;
        var explosion = Obj("Explosion", grenade.transform);
        explosion.AddComponent<ParticleSystem>();
        ExplosionEffects(explosion);

        var health = Template("HealthPickup");
        Trigger(health, 0.5f);
        health.AddComponent<HealthPickup>().HealthToAdd = 25;
        foreach (var name in new[] { "ArmorPickup", "LaserAmmoPickup", "ShotgunAmmoPickup", "SniperAmmoPickup" })
        {
            var pickup = Template(name);
            pickup.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f); // first: the one its Rigidbody lands with
            Trigger(pickup, 0.5f);
            pickup.AddComponent<Rigidbody>();
            // An ammo drop tops up its weapon as a weapon pickup does; the armour pickup has no class in the game.
            if (name != "ArmorPickup") pickup.AddComponent<WeaponPickup>().Weapon = Enum.Parse<Weapon.WeaponEnum>(name.Replace("AmmoPickup", ""));
        }
        Template("Lightning").AddComponent<LightningBoltScript>();
        Stromling();
        Mech();
        Spider();
        return Templates.Select((pair, id) => new GameSaver.SaveObject
            { GameObject = pair.Value, TemplateName = pair.Key, TemplateId = (byte)id }).ToArray();
    }

    /// <summary>A saveable template: its SaveIdentity's id is its place in GameSaver's list.</summary>
    private static GameObject Template(string name)
    {
        var template = Engine.NewTemplate(name);
        var identity = template.AddComponent<SaveIdentity>();
        identity.TemplateId = (byte)Templates.Count;
        identity.SelectedTemplate = name;
        Templates[name] = template;
        return template;
    }

    private static void Stromling()
    {
        var s = Enemy("Stromling", 100, new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f), 2.2f);
        var ai = s.AddComponent<StromlingAI>();
        Audio(ai);
        ai.EnemyType = EnemyType.Stromling;
        ai.Head = s.transform.Find("Head");
        ai.AggroRange = 15;
        ai.MeleeRange = 1.5f;
        ai.MeleeDamage = 10;
        ai.MeleeCooldown = 1.5f;
        ai.Mask = SightMask;
        ai.FacePlayer = Obj("FacePlayer", s.transform, null, Vector3.up).transform;
        var model = Obj("Model", s.transform);
        model.AddComponent<Animator>().SetBool("Entry", true);
        var animations = model.AddComponent<StromlingAnimations>();
        animations.DeathForce = 150;
        Smashable(animations, model.transform, 3);
    }

    private static void Mech()
    {
        var m = Enemy("Mech", 200, new Vector3(0, 1.25f, 0), new Vector3(1.2f, 2.5f, 1.2f), 2.65f);
        m.GetComponent<NavMeshAgent>().speed = 2.5f;
        var animator = m.AddComponent<Animator>();
        animator.SetBool("Entry", true);
        // The clips' events: the shot leaves mid-way through the 1.3 s range attack, the punch lands mid-way through its 1 s.
        animator.AddEvent("RangeAttack", 0.5f, "FireRange");
        animator.AddEvent("KnockAttack", 0.5f, "FireKnockBackAttack");
        var ai = m.AddComponent<MechAI>();
        Audio(ai);
        ai.EnemyType = EnemyType.Mech;
        ai.Head = m.transform.Find("Head");
        ai.SafeDistance = 5;
        ai.AggroRange = 20;
        ai.KnockBackRange = 2.5f;
        ai.Mask = SightMask;
        ai.FaceTarget = Obj("FaceTarget", m.transform, null, new Vector3(0, 1.5f, 0)).transform;
        ai.SpawnLocation = Obj("Muzzle", m.transform, null, new Vector3(0.5f, 1.8f, 0.9f)).transform; // outside its body
        ai.Projectile = Projectile("MechBolt", 0, null);
        ai.Flair = _flash;
        // 10 falling to 5 over 3 units of flight, 1 beyond (it fires from 5 or closer); a bolt that hits another mech passes it
        // the damage through MechAI.Damage, too little to make it flinch (15 or more does).
        ai.RangedDamageProfile = new DamageProfile
        {
            Damage = 10, DestroyOnHit = true, DamageDropOff = true, FalloffRate = 0.5f, MechImpact = true, MaxRange = 3,
            EffectOnHit = _hitFx
        };
        Obj("Mesh", m.transform).AddComponent<SkinnedMeshRenderer>();
        var legs = m.AddComponent<MechIK>();
        legs.Root = Obj("Pelvis", m.transform, null, Vector3.up).transform;
        legs.GroundMask = GroundMask;
        legs.LeftLeg = Leg(legs.Root, new Vector3(-0.5f, 0, 0));
        legs.RightLeg = Leg(legs.Root, new Vector3(0.5f, 0, 0));
        legs.LeftLegTarget = Obj("LeftFootTarget", m.transform).transform;
        legs.RightLegTarget = Obj("RightFootTarget", m.transform).transform;
        Smashable(m.AddComponent<MechAnimations>(), m.transform, 4);
    }

    private static void Spider()
    {
        var s = Enemy("Spider", 80, new Vector3(0, 0.4f, 0), new Vector3(1.2f, 0.8f, 1.2f), 0.7f);
        Trigger(s, 1); // its charge hits come through trigger messages
        s.AddComponent<Animator>().SetBool("Entry", true);
        var ai = s.AddComponent<SpiderlingAI>();
        Audio(ai);
        ai.EnemyType = EnemyType.Spider;
        ai.Head = s.transform.Find("Head");
        ai.AggroRange = 15;
        ai.MeleeRange = 1.5f;
        ai.RangeAttackRange = 8;
        ai.MeleeDamage = 10;
        ai.MeleeCooldown = 1.5f;
        ai.RangeCooldown = 2;
        ai.Mask = SightMask;
        ai.FacePlayer = Obj("FacePlayer", s.transform, null, new Vector3(0, 0.5f, 0)).transform;
        ai.SpawnLocation = Obj("Spinneret", s.transform, null, new Vector3(0, 0.5f, 0.8f)).transform;
        ai.Projectile = Projectile("Web", 0, null);
        // The web sticks: it hurts every step while it passes through its target.
        ai.RangeWeaponDamageProfile = new DamageProfile { Damage = 1, DamageOnStay = true, MaxRange = 20, EffectOnHit = _hitFx };
        Smashable(s.AddComponent<SpiderlingAnimations>(), s.transform, 4, false);
        var legs = s.AddComponent<SpiderlingIK>();
        legs.Root = Obj("Body", s.transform, null, new Vector3(0, 0.7f, 0)).transform;
        legs.RootHeight = 0.7f;
        legs.GroundMask = GroundMask;
        legs.Spread = 0.3f;
        legs.Weight = 1;
        legs.Legs = ((SpiderlingIK.LegDirection[])Enum.GetValues(typeof(SpiderlingIK.LegDirection))).Select(direction =>
            new SpiderlingIK.Leg
            {
                Direction = direction, LegIK = Leg(legs.Root, Vector3.zero),
                Target = Obj(direction + "FootTarget", s.transform).transform
            }).ToArray();
    }

    /// <summary>An enemy root (tag Enemy, enemy layer): NavMeshAgent, body box, EntityHealth, and a child box tagged Head.</summary>
    private static GameObject Enemy(string name, float health, Vector3 center, Vector3 size, float headHeight)
    {
        var enemy = Template(name);
        enemy.tag = "Enemy";
        enemy.layer = EnemyLayer;
        enemy.AddComponent<NavMeshAgent>().stoppingDistance = 1; // stops in front of its target, not inside it
        var body = enemy.AddComponent<BoxCollider>();
        body.center = center;
        body.size = size;
        Health(enemy, health);
        var head = Obj("Head", enemy.transform, "Head", new Vector3(0, headHeight, 0));
        head.layer = EnemyLayer;
        head.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        return enemy;
    }

    /// <summary>The pieces it breaks into (hidden; the first tagged Head) and its glory-kill (finisher) stand-in.</summary>
    private static void Smashable(Smashable smashable, Transform parent, int pieces, bool gloryKill = true)
    {
        var parts = smashable.Parts = Obj("Parts", parent);
        for (var i = 0; i < pieces; i++)
        {
            var piece = Obj(i == 0 ? "HeadPiece" : "Piece" + i, parts.transform, i == 0 ? "Head" : null, new Vector3(0, 0.3f + 0.4f * i, 0));
            piece.layer = IgnoreRaycast;
            piece.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
            piece.AddComponent<Rigidbody>();
        }
        parts.SetActive(false);
        if (!gloryKill) return;
        Set(smashable, "_gloryKillObject", GloryKill(parent));
        Set(smashable, "_gloryKills", new[] { new AnimationClip(), new AnimationClip(), new AnimationClip() });
    }

    private static GameObject GloryKill(Transform parent)
    {
        var kill = Obj("GloryKill", parent);
        kill.AddComponent<Animation>();
        kill.SetActive(false);
        return kill;
    }

    /// <summary>A flying projectile template: a trigger ball, no gravity; with a shooter, a DamageOnHit that spares it.</summary>
    private static GameObject Projectile(string name, float damage, GameObject shooter)
    {
        var projectile = Engine.NewTemplate(name);
        projectile.layer = IgnoreRaycast;
        projectile.AddComponent<Rigidbody>().useGravity = false;
        Trigger(projectile, 0.2f);
        if (!shooter) return projectile;
        var hit = projectile.AddComponent<DamageOnHit>();
        Set(hit, "_offender", shooter);
        Set(hit, "_damage", damage);
        Set(hit, "_destroyOnHit", true);
        Set(hit, "_effectOnHit", _hitFx);
        return projectile;
    }

    /// <summary>
    /// An explosion's effects: a light on its fading curve, a flash switched off after a second, its render queue raised,
    /// particle scaling.
    /// </summary>
    private static void ExplosionEffects(GameObject explosion)
    {
        explosion.AddComponent<Light>();
        explosion.AddComponent<ExplosionsLightCurves>().LightCurve = AnimationCurve.EaseInOut(0, 1, 1, 0); // fades in a second
        explosion.AddComponent<Renderer>().material = new Material();
        explosion.AddComponent<ExplosionsDeactivateRendererByTime>();
        explosion.AddComponent<ExplosionsShaderQueue>();
        explosion.AddComponent<ExplosionsParticleSystemScaler>();
    }

    /// <summary>An effect template with a particle system on the root (flairs) or on a child (hit effects).</summary>
    private static GameObject Effect(string name, bool onRoot)
    {
        var effect = Engine.NewTemplate(name);
        (onRoot ? effect : Obj("Particles", effect.transform)).AddComponent<ParticleSystem>();
        return effect;
    }

    // ---------------------------------------------------------------- builders for the jobs
    /// <summary>A pickup that tops up a held weapon of that type or adds it (0.5 above the floor point).</summary>
    public static WeaponPickup WeaponPickup(Weapon.WeaponEnum weapon, Vector3 position)
    {
        var pickup = Obj(weapon + "Pickup", null, null, position + Vector3.up * 0.5f).AddComponent<WeaponPickup>();
        pickup.Weapon = weapon;
        return pickup;
    }

    /// <summary>A barrel (30 health) that explodes for 60 within 4 units and flies apart.</summary>
    public static ExplosiveBarrel ExplosiveBarrel(Vector3 position)
    {
        var obj = Obj("ExplosiveBarrel", null, null, position);
        var body = Obj("Body", obj.transform, null, new Vector3(0, 0.5f, 0));
        body.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1, 0.6f);
        Health(obj, 30);
        var barrel = obj.AddComponent<ExplosiveBarrel>();
        Audio(barrel);
        barrel.ExplosiveRadius = 4;
        barrel.Damage = 60;
        barrel.DetachObjects = true;
        barrel.Force = 1;
        barrel.FaceObject = Obj("Face", obj.transform, null, new Vector3(0, 0.5f, 0)).transform;
        var blast = Obj("Blast", obj.transform, null, new Vector3(0, 0.5f, 0)); // shown when it breaks
        ExplosionEffects(blast);
        blast.SetActive(false);
        barrel.Objects = Enumerable.Range(0, 3).Select(i => Piece("Shard" + i, obj.transform, new Vector3(0, 0.3f * i, 0)))
            .Append(blast.transform).ToArray();
        barrel.ToDestroy = new[] { body.transform };
        return barrel;
    }

    /// <summary>An upgrade station: interact, then 1/2/3 picks health, ammo or speed.</summary>
    public static Upgrade UpgradeStation(Vector3 position) => Obj("UpgradeStation", null, null, position).AddComponent<Upgrade>();

    /// <summary>
    /// A jump pad trigger that launches the player with falling jumps; given ride points, it carries the player along a
    /// curve through them instead.
    /// </summary>
    public static JumpPad JumpPad(Vector3 position, params Vector3[] ride)
    {
        var obj = Obj("JumpPad", null, null, position);
        Trigger(obj, 0.75f);
        var pad = obj.AddComponent<JumpPad>();
        pad.LayerMask = GroundMask;
        pad.Force = 6;
        pad.Rate = 0.1f;
        pad.PeakHeight = 5;
        if (ride.Length == 0) return pad;
        pad.Rate = 0.01f;
        pad.Curve = Curve(GameObject.FindGameObjectWithTag("Player").transform, ride);
        pad.Curve.gameObject.SetActive(false); // shown while riding: its cursor moves the player
        return pad;
    }

    /// <summary>A BG curve through the points whose cursor moves mover.</summary>
    private static BGCurve Curve(Transform mover, Vector3[] points)
    {
        var curve = Obj("Curve").AddComponent<BGCurve>();
        foreach (var point in points) curve.AddPoint(point);
        curve.gameObject.AddComponent<BGCcMath>();
        curve.gameObject.AddComponent<BGCcCursorObjectTranslate>().ObjectToManipulate = mover;
        return curve;
    }

    /// <summary>A 2x2 platform (its top at the points) going from one to the other in 4 s and back in 4, carrying the player on it.</summary>
    public static MovingPlatform MovingPlatform(Vector3 from, Vector3 to)
    {
        var root = Obj("MovingPlatform");
        var platform = Obj("Platform", root.transform, null, from);
        var deck = platform.AddComponent<BoxCollider>(); // its top at the given points
        deck.center = new Vector3(0, -0.1f, 0);
        deck.size = new Vector3(2, 0.2f, 2);
        var rider = platform.AddComponent<BoxCollider>();
        rider.isTrigger = true;
        rider.center = new Vector3(0, 1, 0);
        rider.size = new Vector3(2, 1.8f, 2);
        var moving = platform.AddComponent<MovingPlatform>();
        moving.Platform = platform.transform;
        moving.StartPosition = Obj("Start", root.transform, null, from).transform;
        moving.EndPosition = Obj("End", root.transform, null, to).transform;
        moving.TimeToMove = 4;
        moving.Reverse = true;
        moving.FaceObject = Obj("Face", platform.transform).transform;
        return moving;
    }

    /// <summary>A teleporter pad sending the player to destination (the floor point there).</summary>
    public static Teleporter Teleporter(Vector3 position, Vector3 destination)
    {
        var obj = Obj("Teleporter", null, null, position);
        Trigger(obj, 0.75f);
        var teleporter = obj.AddComponent<Teleporter>();
        teleporter.Connection = Obj("TeleporterExit", null, null, destination + Vector3.up).transform;
        return teleporter;
    }

    /// <summary>A readable plaque with its pages (name, content).</summary>
    public static Plaque Plaque(Vector3 position, params (string Name, string Content)[] pages)
    {
        var plaque = Obj("Plaque", null, null, position + Vector3.up * 0.5f).AddComponent<Plaque>();
        plaque.Pages = pages.Select(page => new Plaque.PlaquePage { PageName = page.Name, Content = page.Content }).ToArray();
        return plaque;
    }

    /// <summary>
    /// Zoom binoculars: their own camera, placed at the eyepiece when used, and the saver's depth-of-field volume; given
    /// glide points, the camera glides along a curve through them instead.
    /// </summary>
    public static Binoculars Binoculars(Vector3 position, params Vector3[] glide)
    {
        var binoculars = Obj("Binoculars", null, null, position).AddComponent<Binoculars>();
        binoculars.Camera = Obj("BinocularsCamera", binoculars.transform, null, new Vector3(0, 1.6f, 0)).AddComponent<Camera>();
        binoculars.Camera.enabled = false;
        binoculars.CameraPos = Obj("Eyepiece", binoculars.transform, null, new Vector3(0, 1.6f, 0.3f)).transform;
        binoculars.BinocularsDof = _binocularsDof;
        if (glide.Length == 0) return binoculars;
        binoculars.UseCurve = true;
        binoculars.Curve = Curve(binoculars.Camera.transform, glide);
        return binoculars;
    }

    /// <summary>A trigger that shows a line in the dialog panel the first time the player enters it.</summary>
    public static DialogTrigger DialogTrigger(Vector3 position, string dialog, float time = 3)
    {
        var obj = Obj("DialogTrigger", null, null, position);
        Trigger(obj, 1);
        var trigger = obj.AddComponent<DialogTrigger>();
        Set(trigger, "_sprite", new Sprite());
        Set(trigger, "_dialog", dialog);
        Set(trigger, "_time", time);
        return trigger;
    }

    /// <summary>A build area (radius 3) with its bricks in front of it and one connection behind it.</summary>
    public static BuildArea BuildArea(Vector3 position, int bricks = 2)
    {
        var area = Obj("BuildArea", null, null, position).AddComponent<BuildArea>();
        area.Radius = 3;
        area.Bricks = Enumerable.Range(0, bricks).Select(i =>
        {
            var brick = Obj("Brick" + i, null, null, position + new Vector3(i - (bricks - 1) / 2f, 0.1f, 1));
            brick.layer = IgnoreRaycast; // carried as a brick, not grabbed as a crate
            brick.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.2f, 0.2f);
            brick.AddComponent<Rigidbody>();
            var build = brick.AddComponent<BuildBrick>();
            build.Area = area;
            build.PickupRadius = 1.5f; // on the floor, a metre below the player's centre
            return build;
        }).ToArray();
        var connection = Obj("BrickConnection", area.transform, null, new Vector3(0, 0.1f, -1));
        Trigger(connection, 0.5f); // reaches a brick carried while looking down at it
        connection.AddComponent<BrickConnection>();
        return area;
    }

    /// <summary>
    /// Grab and throw on the player's camera (reach 3, held 1.5 ahead, thrown with force 500) and a 0.5 crate to grab on
    /// the floor point.
    /// </summary>
    public static ObjectPickup ObjectPickup(Vector3 crate)
    {
        var box = Obj("Crate", null, null, crate + Vector3.up * 0.25f);
        box.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        box.AddComponent<Rigidbody>();
        var pickup = GameObject.FindGameObjectWithTag("MainCamera").AddComponent<ObjectPickup>();
        Set(pickup, "_maxPickupDistance", 3f);
        Set(pickup, "_mask", GroundMask);
        Set(pickup, "_throwSpeed", 500f);
        Set(pickup, "_holdDistance", 1.5f);
        return pickup;
    }

    /// <summary>
    /// A cable: interact to pull it from its start, then carry its end to the socket 4 units west. (Its 100 parts are laid
    /// i * 0.001 apart, a chain of about 5 units; the socket is 2 or more from wherever the prompt shows, out of IKCable's
    /// 1-unit snap distance, so it connects only once carried there.)
    /// </summary>
    public static IKCable Cable(Vector3 position)
    {
        var cable = Obj("Cable", null, null, position + Vector3.up).AddComponent<IKCable>();
        Set(cable, "_start", Obj("CableStart", cable.transform).transform);
        Set(cable, "_end", Obj("CableEnd", null, null, position + new Vector3(-4, 1, 0)).transform);
        var part = Engine.NewTemplate("CablePart");
        part.AddComponent<MeshCollider>();
        Set(cable, "_part", part);
        Set(cable, "_length", 100);
        Set(cable, "_parts", new List<Transform>());
        return cable;
    }

    /// <summary>A wall button at hand height pressed through the arm IK (IKInteraction).</summary>
    public static IKInteraction PushButton(Vector3 position)
    {
        var interaction = Obj("ButtonPanel", null, null, position + Vector3.up).AddComponent<IKInteraction>();
        var t = interaction.transform;
        Set(interaction, "_button", Obj("Button", t).transform);
        Set(interaction, "_endPos", Obj("ButtonPressed", t, null, new Vector3(0, 0, 0.05f)).transform);
        Set(interaction, "_playerPosition", Obj("ButtonStand", t, null, new Vector3(0, 0, -0.8f)).transform);
        Set(interaction, "_completionTime", 0.5f);
        return interaction;
    }

    /// <summary>
    /// An imagination orb: its clip ends (Done) 1 s after it starts moving and 1 s after each Continue, which carries it 4
    /// units along -z.
    /// </summary>
    public static ImaginationOrb ImaginationOrb(Vector3 position)
    {
        var obj = Obj("ImaginationOrb", null, null, position + Vector3.up);
        var orb = obj.AddComponent<ImaginationOrb>();
        orb.WaitDistance = 3;
        var animator = obj.AddComponent<Animator>();
        animator.AddEvent("Moving", 1, "Done");
        animator.AddEvent("Continue", 1, "Done");
        animator.AddMotion("Continue", 1, new Vector3(0, 0, -4));
        animator.SetBool("Moving", true);
        return orb;
    }

    /// <summary>An objective marker; enabled, it is the active objective.</summary>
    public static Beacon Beacon(Vector3 position) => Obj("Beacon", null, null, position).AddComponent<Beacon>();

    /// <summary>A creature (50 health) that chases target, or wanders without one, and smashes into parts when killed.</summary>
    public static GenericAI GenericCreature(Vector3 position, Transform target)
    {
        var creature = Obj("Creature", null, "Enemy", position);
        creature.layer = EnemyLayer;
        creature.AddComponent<NavMeshAgent>().stoppingDistance = 1.5f;
        var body = creature.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 0.5f, 0);
        Health(creature, 50);
        creature.AddComponent<Animator>();
        var ai = creature.AddComponent<GenericAI>();
        ai.Target = target;
        ai.Face = Obj("Face", creature.transform, null, Vector3.up).transform;
        Smashable(creature.AddComponent<GenericAnimations>(), creature.transform, 3, false);
        return ai;
    }

    /// <summary>
    /// The scene menu: a MenuSceneLoader whose menu UI holds a button per scene ("Load Campaign", "Load Mech Boss", "Load
    /// Spider Boss", "Load Main Menu"), "Website" and "Reset Level". The cursor is free to click them only while paused or
    /// in the free camera, so each load first leaves both, as LoadCheckPoint resumes first, or the next scene would open
    /// frozen.
    /// </summary>
    private static void SceneMenu(Transform canvas, PauseMenu pause)
    {
        var menu = Engine.NewTemplate("SceneMenu");
        var loader = menu.AddComponent<SceneAndURLLoader>();
        void Leave()
        {
            if (FreeCam.Enabled) FreeCam.Enabled = false;
            pause.Resume();
        }
        foreach (var scene in new[] { "Campaign", "Mech Boss", "Spider Boss", "Main Menu" })
            MenuParts.Button("Load " + scene, menu, () => { Leave(); loader.SceneLoad(scene); });
        MenuParts.Button("Website", menu, () => loader.LoadURL("https://example.com/game"));
        // Its button's click runs before LevelReset's, as every click handler on the object is called.
        MenuParts.Button("Reset Level", menu, Leave).gameObject.AddComponent<LevelReset>();
        Obj("SceneMenuLoader", canvas).AddComponent<MenuSceneLoader>().menuUI = menu;
    }

    /// <summary>The HUD's "SwitchCamera" button: each click shows the next camera and names it on its label.</summary>
    private static void CameraSwitch(Transform hud, params GameObject[] cameras)
    {
        var button = Obj("SwitchCamera", hud);
        var cameraSwitch = button.AddComponent<CameraSwitch>();
        cameraSwitch.objects = cameras;
        cameraSwitch.text = Obj("CameraName", button.transform).AddComponent<Text>();
        button.AddComponent<Button>().onClick.AddListener(cameraSwitch.NextCamera);
        for (var i = 1; i < cameras.Length; i++) cameras[i].SetActive(false);
    }

    /// <summary>A camera overlooking the level from position, turned yaw degrees about the vertical and looking down.</summary>
    private static GameObject LevelCamera(string name, Vector3 position, float yaw)
    {
        var camera = Obj(name, null, null, position);
        camera.transform.rotation = Quaternion.Euler(30, yaw, 0);
        camera.AddComponent<Camera>();
        return camera;
    }

    /// <summary>The free camera (F11), its depth-of-field stack and the recording path line.</summary>
    public static FreeCam FreeCamera()
    {
        var host = Obj("FreeCam");
        var free = host.AddComponent<FreeCam>();
        free.FlySpeed = 0.1f;
        free.SlowDownRatio = 0.5f;
        free.AccelerationRatio = 3;
        free.FrameRate = 30;
        free.LengthInFrames = 60;
        free.TimeScale = 1 / 30f;
        free.Quality = 20;
        var camera = Obj("FreeCamera", host.transform);
        Set(free, "_camera", camera.AddComponent<Camera>());
        camera.SetActive(false);
        free.PpStack = PpVolume("FreeCamDof", host.transform);
        Obj("CameraPath", host.transform).AddComponent<LineRenderer>();
        return free;
    }

    /// <summary>A Mech made the boss (500 health, objective bar, lightning strikes, minions, finisher to toScene).</summary>
    public static MechBoss MechBoss(Vector3 position, string toScene = "Main Menu")
    {
        var mech = Place("Mech", position);
        mech.GetComponent<SaveIdentity>().Forget = true;
        var health = mech.GetComponent<EntityHealth>();
        health.MaxHealth = health._health = 500;
        var boss = mech.AddComponent<MechBoss>();
        Set(boss, "_toScene", toScene);
        Set(boss, "_gloryKillObject", GloryKill(mech.transform));
        Set(boss, "_lightnings", new Transform[0]);
        Set(boss, "_targetPoints", Enumerable.Range(0, 4).Select(i =>
        {
            var point = Obj("StrikePoint" + i, null, null, position);
            var agent = point.AddComponent<NavMeshAgent>();
            agent.speed = 1; // the strike marks creep toward the player for 3 s; a minion landing within 1 unit hurts
            point.SetActive(false);
            return agent;
        }).ToArray());
        return boss;
    }

    /// <summary>The spider boss (600 health; at 400 two Stromling ads, and once they are dead two rocks to break).</summary>
    public static SpiderAI SpiderBoss(Vector3 position)
    {
        var obj = Obj("SpiderBoss", null, "Enemy", position);
        obj.layer = EnemyLayer;
        obj.AddComponent<NavMeshAgent>();
        var body = obj.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 1, 0);
        body.size = new Vector3(3, 2, 3);
        Health(obj, 600);
        var boss = obj.AddComponent<SpiderAI>();
        boss.FacePlayer = Obj("FacePlayer", obj.transform, null, Vector3.up).transform;
        boss.FireFrom = Obj("FireFrom", obj.transform, null, new Vector3(0, 1.5f, 2)).transform;
        boss.MeleeDistance = 3;
        boss.Blast = Projectile("Blast", 2, obj);
        var blast = boss.Blast.GetComponent<DamageOnHit>();
        Set(blast, "_destroyOnHit", false); // it burns through, hurting every step while it passes
        Set(blast, "_damageOnStay", true);
        Set(blast, "_stromlingImpact", true); // an add in the way is stunned
        boss.HealthOnTransitions1 = 400;
        boss.SpawnAdsLocations = new List<Vector3> { position + new Vector3(4, 0, 0), position + new Vector3(-4, 0, 0) };
        boss.SpawnRocksLocations = new List<Vector3> { position + new Vector3(5, 0, 3), position + new Vector3(-5, 0, 3) };
        var rock = Engine.NewTemplate("Rock");
        Obj("RockBody", rock.transform, null, new Vector3(0, 0.5f, 0)).AddComponent<BoxCollider>();
        Health(rock, 50);
        var destructible = rock.AddComponent<Destructible>();
        Audio(destructible);
        destructible.DetachObjects = true;
        destructible.FaceObject = Obj("Face", rock.transform, null, new Vector3(0, 0.5f, 0)).transform;
        destructible.Objects = new Transform[0];
        destructible.ToDestroy = new[] { rock.transform };
        boss.Rock = rock;
        return boss;
    }

    /// <summary>Gives the GameController's WaveManager its spawn points and waves (run in order).</summary>
    public static WaveManager Waves(Vector3[] spawnPoints, params Wave[] waves)
    {
        _waves.SpawnPoints = spawnPoints.Select((point, i) => Obj("SpawnPoint" + i, _waves.transform, null, point).transform).ToArray();
        _waves.Waves.AddRange(waves);
        return _waves;
    }

    /// <summary>A wave: at most maxEnemies alive at once, of these types and amounts.</summary>
    public static Wave Wave(uint maxEnemies, params (EnemyType Type, int Amount)[] enemies) => new Wave
    {
        MaxEnemies = maxEnemies,
        Enemies = enemies.Select(enemy => new WaveEnemy { EnemyType = enemy.Type, Amount = enemy.Amount }).ToList()
    };

    // ---------------------------------------------------------------- small parts
    private static EntityHealth Health(GameObject obj, float health)
    {
        var entity = obj.GetComponent<EntityHealth>();
        if (!entity) entity = obj.AddComponent<EntityHealth>();
        entity.MaxHealth = entity._health = health;
        return entity;
    }

    /// <summary>Its AudioSource plays every priority; no sound collections.</summary>
    private static void Audio(EntityBase entity)
    {
        entity.AudioSource = entity.PrioritySource = entity.HeadSource = entity.GetComponent<AudioSource>();
        entity.Info = new EntityBase.EntityInfo { AudioCollections = new EntityBase.EntityInfo.AudioCollectionInfo[0] };
    }

    /// <summary>A trigger sphere on the ignore-raycast layer (pickups, pads, projectiles).</summary>
    private static void Trigger(GameObject obj, float radius)
    {
        if (obj.layer == 0) obj.layer = IgnoreRaycast;
        var trigger = obj.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = radius;
    }

    private static Transform Piece(string name, Transform parent, Vector3 position)
    {
        var piece = Obj(name, parent, null, position);
        piece.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
        piece.AddComponent<Rigidbody>();
        piece.SetActive(false);
        return piece.transform;
    }

    private static PostProcessVolume PpVolume(string name, Transform parent, bool active = false)
    {
        var volume = Obj(name, parent).AddComponent<PostProcessVolume>();
        volume.profile.AddSettings<DepthOfField>();
        volume.gameObject.SetActive(active);
        return volume;
    }

    private static RectTransform Rect(string name, Transform parent, float width, float height, string tag = null)
    {
        var rect = Obj(name, parent, tag).AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    private static TextMeshProUGUI Label(string name, Transform parent, string tag = null)
        => Obj(name, parent, tag).AddComponent<TextMeshProUGUI>();
}
