/*
 * Xunit tests of the enemies, their projectiles, blasts, destructibles and arena waves. Each test
 * starts the campaign with Play.Start and then drives it with key scripts passed to Play.Keys,
 * where "wait N" lets N frames pass and names such as Mouse0, E or W are input. Begin and Boss
 * bring a scene to its first frame and seed UnityEngine.Random with 7 before later frames, so its
 * draws repeat from run to run. Until steps one frame at a time up to a limit, so a test fails on
 * timeout instead of hanging. Dummy, Bolt and Crate build targets and projectiles with SceneKit's
 * Obj. Many assertions compare exact numbers that the game's damage, speed and timing values
 * produce.
 */
using System;
using System.Linq;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;
using Object = UnityEngine.Object;

public class EnemyTests
{
    /// <summary>
    /// The player's EntityHealth is read anew on each use rather than cached, so it reflects
    /// whatever UserCombat.Singleton holds at that moment.
    /// </summary>
    private static EntityHealth Hp => UserCombat.Singleton.Health;
    /// <summary>
    /// Health plus armor, so a hit counts as a loss whichever of the two absorbs it; in the mech
    /// test one bolt shows as exactly 1 less Life.
    /// </summary>
    private static float Life => Hp.Health + Hp.Armor;
    private static Vector3 PlayerAt => UserCombat.Player.transform.position;

    /// <summary>
    /// The campaign after its first frame, its arena waves called off; the Stromling in front of the player removed unless
    /// kept.
    /// </summary>
    private static void Begin(bool keepStromling = false)
    {
        Play.Start();
        // The waves are cleared before any frame runs, so the arena's enemies never spawn in tests
        // that call Begin.
        Play.Find<WaveManager>().Waves.Clear();
        // The seed is set after Start and before the first frame, so every frame's draws from
        // UnityEngine.Random come out the same each run.
        UnityEngine.Random.InitState(7);
        Play.Keys("wait 1");
        // This happens after the first frame, by which time the Stromling is in the scene under
        // the name Instantiate gives a clone.
        if (!keepStromling) Object.Destroy(GameObject.Find("Stromling(Clone)"));
    }

    /// <summary>A boss scene, as its scene-menu button opens it, after its first frame.</summary>
    private static void Boss(string scene)
    {
        Play.Start();
        // The wait gives the button's scene load a frame to complete before the seed is set, so
        // the seed applies to the boss scene's frames.
        Play.Keys($"click Load {scene}", "wait 1");
        UnityEngine.Random.InitState(7);
        Play.Keys("wait 1");
    }

    /// <summary>Plays frames holding keys until the condition holds (true) or the frames run out (false).</summary>
    private static bool Until(Func<bool> done, int frames, string keys = "")
    {
        // The condition is checked before each step and once more after the last. A condition met
        // on the final frame still returns true, and one already true plays no frames at all.
        for (var i = 0; i < frames && !done(); i++) Play.Keys(keys == "" ? "wait 1" : keys);
        return done();
    }

    /// <summary>
    /// Matches exact names such as "HealthPickup(Clone)". The tests compare counts taken before and
    /// after an event, so pickups already lying in the scene cancel out.
    /// </summary>
    private static int Count(string name) => Object.FindObjectsOfType<GameObject>().Count(g => g.name == name);

    /// <summary>
    /// When the player stands at y 1 and an enemy at y 0, as in the flee test, the point one unit
    /// below the player lies at the enemy's height, so only the horizontal gap counts.
    /// </summary>
    private static float Flat(GameObject a) => Vector3.Distance(a.transform.position, PlayerAt - Vector3.up);

    /// <summary>A box with health (and a Rigidbody when pushable), as a target for shots and blasts.</summary>
    private static EntityHealth Dummy(Vector3 position, bool pushable = false)
    {
        // The box sits half a unit up. A Bolt fired from y 0.5 at the dummy's transform therefore
        // flies level, as in the drop-off test.
        var dummy = Obj("Dummy", null, null, position + Vector3.up * 0.5f);
        dummy.AddComponent<BoxCollider>();
        // Gravity is off, so the body moves only when something hits it, and a test can read the
        // push from its velocity.
        if (pushable) dummy.AddComponent<Rigidbody>().useGravity = false;
        // The tests read the dummy's health against 100, so they take EntityHealth's starting
        // health to be 100.
        return dummy.AddComponent<EntityHealth>();
    }

    /// <summary>A mech bolt fired as MechAI.FireRange fires it: from, toward at, its DamageOnHit set from the profile.</summary>
    private static DamageOnHit Bolt(DamageProfile profile, Vector3 from, Vector3 at, float force = 1500)
    {
        var bolt = Object.Instantiate(CampaignScene.Templates["Mech"].GetComponent<MechAI>().Projectile, from,
            Quaternion.LookRotation(at - from));
        // The force is applied once, at spawn. The bolt then flies under the following frames'
        // physics, so a test must let frames pass before it lands.
        bolt.GetComponent<Rigidbody>().AddForce(bolt.transform.forward * force);
        var hit = bolt.AddComponent<DamageOnHit>();
        hit.Init(null, profile);
        return hit;
    }

    /// <summary>A crate (20 health) with a lid to destroy and a plank to detach.</summary>
    private static Destructible Crate(Vector3 position, bool detach)
    {
        var crate = Obj("Crate", null, null, position);
        crate.AddComponent<BoxCollider>();
        // Twenty health, so the single Damage(20) in the destructible test is enough to break it.
        crate.AddComponent<EntityHealth>()._health = 20;
        var destructible = crate.AddComponent<Destructible>();
        destructible.AudioSource = destructible.PrioritySource = destructible.HeadSource = crate.GetComponent<AudioSource>();
        destructible.Info = new EntityBase.EntityInfo { AudioCollections = new EntityBase.EntityInfo.AudioCollectionInfo[0] };
        destructible.DetachObjects = detach;
        destructible.FaceObject = Obj("Face", crate.transform).transform;
        destructible.Force = 1;
        // The plank is the crate's child, one unit up, and starts inactive; with DetachObjects on,
        // the test expects it to end with no parent.
        var plank = Obj("Plank", crate.transform, null, Vector3.up);
        plank.AddComponent<Rigidbody>();
        plank.SetActive(false);
        destructible.Objects = new[] { plank.transform };
        // The lid is listed to be destroyed, and the test expects no object named Lid afterwards.
        destructible.ToDestroy = new[] { Obj("Lid", crate.transform).transform };
        return destructible;
    }

    /// <summary>
    /// Gives the solver's third bone, whose position the leg test compares with each leg's IK
    /// target.
    /// </summary>
    private static Vector3 Foot(CCDIK leg) => leg.solver.bones[2].transform.position;

    [Fact]
    public void Stromling_WandersChasesMeleesIsStunnedAndDiesIntoPartsWithDrops()
    {
        Begin(keepStromling: true);
        var stromling = GameObject.Find("Stromling(Clone)");
        // A second Stromling is placed far from the player, so it has nothing to chase and
        // wanders.
        var far = CampaignScene.Place("Stromling", new Vector3(40, 0, 40));
        var life = Life;
        Assert.True(Until(() => Life < life, 400));
        // When the first hit lands the near Stromling is within 1.5 units: the loss is its melee,
        // not a ranged attack.
        Assert.True(Flat(stromling) < 1.5f);
        Assert.True(Until(() => far.transform.position != new Vector3(40, 0, 40), 900));
        // It has left its spawn point but stays within 3.5 units of it, moving at speed 1, a
        // wander rather than a chase.
        Assert.True(Vector3.Distance(far.transform.position, new Vector3(40, 0, 40)) < 3.5f);
        Assert.Equal(1, far.GetComponent<NavMeshAgent>().speed);
        var rival = CampaignScene.Place("Stromling", far.transform.position + new Vector3(0, 0, 8));
        far.GetComponent<Enemy>().Enraged = true; // as a struck Stromling is, at the one that struck it
        far.GetComponent<Enemy>().OffendingObject = rival;
        // It closes to within 2 units of the rival it was set on.
        Assert.True(Until(() => Vector3.Distance(far.transform.position, rival.transform.position) < 2, 300));

        var pickups = Count("HealthPickup(Clone)");
        // One click with six frames after it leaves the Stromling stunned; further clicks then go
        // on until the Unity object reads as destroyed.
        Play.Keys("Mouse0", "wait 6");
        Assert.True(stromling.GetComponentInChildren<StromlingAnimations>().IsStunned);
        Assert.True(Until(() => !stromling, 300, "Mouse0"));
        Play.Keys("wait 1");
        var head = GameObject.Find("HeadPiece");
        // The head piece's grandparent is null: the parts it hangs under now sit at the scene
        // root, thrown with some velocity.
        Assert.Null(head.transform.parent.parent);
        Assert.True(head.GetComponent<Rigidbody>().velocity.magnitude > 0);
        Assert.Equal(pickups + 1, Count("HealthPickup(Clone)"));
        // The killed Stromling has left the list, and the two placed ones remain in the order they
        // were placed.
        Assert.Equal(new Enemy[] { far.GetComponent<StromlingAI>(), rival.GetComponent<StromlingAI>() }, Enemy.Enemies);
    }

    [Fact]
    public void Stromling_FinisherAtLowHealth_HidesPlayerThenHealsAndKills()
    {
        Begin(keepStromling: true);
        var stromling = GameObject.Find("Stromling(Clone)");
        // The player attacks until the Stromling is at 25 health or less, then waits for the
        // finisher prompt to be printed to Play.Output.
        Assert.True(Until(() => stromling.GetComponent<EntityHealth>().Health <= 25, 300, "Mouse0"));
        Assert.True(Until(() => Play.Output.Contains("[Help text] Press E to finish it!"), 300));
        var health = Hp.Health;
        // Pressing E hides the player and makes it immune for the finisher.
        Play.Keys("E", "wait 1");
        Assert.False(UserCombat.Player.activeSelf);
        Assert.True(Hp.Immune);
        Play.Keys("wait 70");
        Assert.True(UserCombat.Player.activeSelf);
        // Health is sampled before E, so exactly 40 is gained; the immunity keeps any other loss
        // from changing the sum.
        Assert.Equal(health + 40, Hp.Health);
        Assert.False(stromling);
        Assert.True(GameObject.Find("HeadPiece"));
    }

    [Fact]
    public void Mech_KeepsDistanceFiresKnocksBackAndFlinches()
    {
        Begin();
        var mech = CampaignScene.Place("Mech", new Vector3(0, 0, 12));
        var animator = mech.GetComponent<Animator>();
        var life = Life;
        Assert.True(Until(() => Life < life, 600));
        Assert.Equal(life - 1, Life); // fired from 5 away, past the bolt's 3 units of full damage
        // Between 4.5 and 5.1 units away when the first bolt lands: it holds off at about 5 rather
        // than closing in.
        Assert.InRange(Flat(mech), 4.5f, 5.1f);
        Assert.Contains("Dealing 1 to Player", Play.Output);
        var ai = mech.GetComponent<MechAI>();
        Assert.True(Until(() => ai.ShotsFired == 5, 600)); // each shot counted; more than four make it reposition
        Play.Keys("wait 1");
        // One frame after the fifth shot the count is back at zero.
        Assert.Equal(0, ai.ShotsFired);

        // Waiting for RangeAttack to clear and then set again catches a shot at its start, so the
        // click below lands before that shot's bolt is out.
        Assert.True(Until(() => !animator.GetBool("RangeAttack"), 300));
        Assert.True(Until(() => animator.GetBool("RangeAttack"), 300)); // a shot begun: its bolt leaves 0.5 s in
        var shots = ai.ShotsFired;
        Play.Keys("Mouse0", "wait 10");
        Assert.True(animator.GetBool("Hit"));
        Assert.True(Until(() => !animator.GetBool("Hit"), 30));
        Assert.Equal(shots, ai.ShotsFired); // the flinch left the shot before its bolt

        life = Life;
        // The player walks into the mech with W until 60 Life is gone. The next 40 frames must
        // carry the player more than 3 units back along -z, away from the mech placed at +z.
        Assert.True(Until(() => Life <= life - 60, 300, "W"));
        var z = PlayerAt.z;
        Play.Keys("wait 40");
        Assert.True(PlayerAt.z < z - 3);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Mech_Death_BlastsNearPlayerUnlessFinished(bool finisher)
    {
        Begin();
        var mech = CampaignScene.Place("Mech", new Vector3(0, 0, 2.2f));
        // Forty health in the finisher case, which E then takes; ten otherwise, so one Mouse0 hit
        // kills it.
        mech.GetComponent<EntityHealth>()._health = finisher ? 40 : 10;
        var health = Hp.Health;
        var armor = Hp.Armor;
        if (finisher)
        {
            Play.Keys("wait 2", "E", "wait 1");
            Assert.False(UserCombat.Player.activeSelf);
            Play.Keys("wait 90");
            // Exactly 60 health gained and no armor lost, so no blast reached the player in the
            // finisher case.
            Assert.Equal(health + 60, Hp.Health);
            Assert.Equal(armor, Hp.Armor);
        }
        else
        {
            Play.Keys("Mouse0", "wait 10");
            // In the other case the blast takes more than 10 armor.
            Assert.True(Hp.Armor < armor - 10);
        }
        Assert.True(PlayerAt.z < -2); // the blast pushes on after the mech is gone
        Assert.False(mech);
        Assert.True(GameObject.Find("HeadPiece"));
    }

    [Fact]
    public void Spiderling_ChargesMeleesIsStunnedByBigHitsAndDiesWithDrops()
    {
        Begin();
        var spider = CampaignScene.Place("Spider", new Vector3(0, 0, 12));
        var animator = spider.GetComponent<Animator>();
        var enemy = spider.GetComponent<Enemy>();
        // The wall, 4 wide and 3 tall at z 8, stands between the player and the spider placed at z
        // 12.
        var wall = Obj("Wall", null, null, new Vector3(0, 1.5f, 8));
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 3, 0.2f);
        var life = Life;
        Play.Keys("wait 30");
        Assert.Equal(2, spider.GetComponent<NavMeshAgent>().speed); // it walks up, no charge while it can't see you
        Object.Destroy(wall);
        Assert.True(Until(() => Life < life, 300));
        // Once the wall is gone, the charge's hit costs exactly 40 Life and then shoves the player
        // below z -1.
        Assert.Equal(life - 40, Life);
        Play.Keys("wait 20");
        Assert.True(PlayerAt.z < -1);
        var at = PlayerAt;
        life = Life;
        // Either a further loss of Life or a change of place shows it keeps attacking after the
        // charge.
        Assert.True(Until(() => Life < life || PlayerAt != at, 300));

        var pickups = Count("HealthPickup(Clone)");
        // The player looks down and fires once. This leaves the spider at 60 health without
        // setting Hit: an ordinary hit doesn't stun it.
        Play.Keys("Mouse Y=-20", "Mouse0", "wait 6");
        Assert.Equal(60, spider.GetComponent<EntityHealth>().Health);
        Assert.False(animator.GetBool("Hit"));
        // After Alpha3 and 30 frames, continued firing sets Hit, which the single shot before
        // didn't.
        Play.Keys("Alpha3", "wait 30");
        Assert.True(Until(() => animator.GetBool("Hit"), 120, "Mouse0"));
        Assert.True(Until(() => !spider, 200, "Mouse0"));
        Assert.Equal(pickups + 1, Count("HealthPickup(Clone)"));
        Assert.True(GameObject.Find("HeadPiece"));
        Assert.DoesNotContain(enemy, Enemy.Enemies);
    }

    [Fact]
    public void Spiderling_FleesWhenHurtAndThePlayerIsOutOfItsReach()
    {
        Begin();
        UserCombat.Player.transform.position = new Vector3(50, 1, 0);
        var spider = CampaignScene.Place("Spider", new Vector3(50, 0, 12));
        Assert.True(Until(() => spider.GetComponent<NavMeshAgent>().speed > 3.5f, 300)); // charging, so enraged
        // It is hurt, and the player is then moved out of its reach, the two conditions the test
        // name gives for fleeing.
        spider.GetComponent<EntityHealth>().Damage(10);
        UserCombat.Player.transform.position = new Vector3(63, 1, 0); // east of the walkable area
        Play.Keys("wait 1");
        var distance = Flat(spider);
        Play.Keys("wait 30");
        Assert.Contains("Run away! Run away!", Play.Output);
        Assert.True(Flat(spider) > distance + 0.5f); // it keeps running, not turning back each frame
    }

    [Fact]
    public void SpiderBoss_AttacksThenAddsThenRocks()
    {
        Boss("Spider Boss");
        var boss = Play.Find<SpiderAI>();
        var life = Life;
        Assert.True(Until(() => Life < life, 400));
        Play.Keys("wait 10");
        // At 2 per step, as the output line shows, a loss from 6 to 30 means 3 to 15 steps of the
        // blast.
        Assert.InRange(life - Life, 6, 30); // the blast hurts every step while it passes through
        Assert.Contains("Dealing 2 to Player", Play.Output);
        // No Stromling adds exist before the boss is worn down.
        Assert.Empty(Object.FindObjectsOfType<StromlingAI>());

        Assert.True(Until(() => boss.GetComponent<EntityHealth>().Health <= 400, 300, "Mouse0"));
        Play.Keys("wait 3");
        var adds = Object.FindObjectsOfType<StromlingAI>();
        // Worn to 400 health or less, the boss brings in exactly two Stromlings.
        Assert.Equal(2, adds.Length);
        adds[0].GetComponent<EntityHealth>().Damage(100);
        Play.Keys("wait 3");
        // With one add still alive there are no Destructible rocks yet; they appear once both are
        // dead.
        Assert.Empty(Object.FindObjectsOfType<Destructible>());
        adds[1].GetComponent<EntityHealth>().Damage(100);
        Play.Keys("wait 3");
        var rocks = Object.FindObjectsOfType<Destructible>();
        Assert.Equal(2, rocks.Length);
        rocks[0].GetComponent<EntityHealth>().Damage(50);
        Play.Keys("wait 3");
        // The boss survives the first rock's breaking and is gone after the second.
        Assert.True(boss);
        rocks[1].GetComponent<EntityHealth>().Damage(50);
        Play.Keys("wait 3");
        Assert.False(boss);
    }

    [Fact]
    public void MechBoss_StrikesSpawnsMinionsShowsHealthAndFinishesToNextScene()
    {
        Boss("Mech Boss");
        var boss = Play.Find<MechBoss>();
        // The player gets 1000 health so the boss's strikes can't end the test early.
        Hp._health = 1000;
        // The boss's _targetPoints is fetched by name through SceneKit's Get.
        var marks = (NavMeshAgent[])Get(boss, "_targetPoints");
        var bar = GameObject.Find("ObjectiveBar").GetComponent<Image>();
        Play.Keys("Mouse0", "wait 10");
        // One shot for 20 of the boss's 500 leaves the bar at 480/500 = 0.96, compared to three
        // decimals.
        Assert.Equal(480f / 500, bar.fillAmount, 3);
        Assert.True(GameObject.Find("ObjectiveBackground"));
        Play.Keys("wait 90");
        // After 90 frames every mark is active and within 7.1 units of the player; once four
        // Stromling minions exist, all marks are hidden again.
        Assert.All(marks, mark => Assert.True(mark.gameObject.activeSelf && Flat(mark.gameObject) < 7.1f));
        Assert.True(Until(() => Object.FindObjectsOfType<StromlingAI>().Length == 4, 600));
        Assert.All(marks, mark => Assert.False(mark.gameObject.activeSelf));

        // Health is set straight to zero, with no Damage call. The player then walks up with W
        // until the boss has registered a HelpText prompt.
        boss.GetComponent<EntityHealth>()._health = 0;
        Assert.True(Until(() => HelpText.Registered.Any(p => p.Author == boss), 600, "W"));
        Play.Keys("E", "wait 1");
        Assert.False(boss.gameObject.activeSelf);
        Assert.True(GameObject.Find("GloryKill"));
        // The scene is still Mech Boss 350 frames after the finisher and is Spider Boss 30 frames
        // later, so the switch falls between those frames.
        Play.Keys("wait 350");
        Assert.Equal("Mech Boss", SceneManager.GetActiveScene().name);
        Play.Keys("wait 30");
        Assert.Equal("Spider Boss", SceneManager.GetActiveScene().name);
        Assert.NotNull(Play.Find<SpiderAI>());
    }

    [Fact]
    public void GenericCreature_WandersChasesAndSmashesIntoParts()
    {
        Begin();
        var ai = Play.Find<GenericAI>();
        var creature = ai.gameObject;
        var agent = creature.GetComponent<NavMeshAgent>();
        var animator = creature.GetComponent<Animator>();
        var distance = Flat(creature);
        Play.Keys("wait 60");
        // Over 60 frames it comes more than a unit closer while running: a chase.
        Assert.True(Flat(creature) < distance - 1);
        Assert.True(animator.GetBool("Running"));
        // With its target cleared it falls back to a walk at speed 1.
        ai.Target = null;
        Assert.True(Until(() => agent.speed == 1 && agent.velocity != Vector3.zero, 600));
        Assert.True(animator.GetBool("Walking") && !animator.GetBool("Running"));

        var pickups = Count("HealthPickup(Clone)");
        creature.GetComponent<EntityHealth>().Damage(100);
        Play.Keys("wait 1");
        // Damage(100) kills it within a frame. The parts go to the scene root, the head piece
        // flies off, and one health pickup drops.
        Assert.False(creature);
        Assert.Null(GameObject.Find("Parts").transform.parent);
        Assert.True(GameObject.Find("HeadPiece").GetComponent<Rigidbody>().velocity != Vector3.zero);
        Assert.Equal(pickups + 1, Count("HealthPickup(Clone)"));
    }

    [Fact]
    public void Waves_SpawnWaveByWaveCappedAlive()
    {
        // The arena lies at x above 30, so this filter leaves out any enemy elsewhere in the
        // campaign.
        T[] Arena<T>() where T : Enemy => Object.FindObjectsOfType<T>().Where(enemy => enemy.transform.position.x > 30).ToArray();

        // Begin isn't called, so the waves stay in place.
        Play.Start();
        Play.Keys("wait 2");
        var alive = Arena<StromlingAI>();
        // The first wave is two Stromlings at z -8 and 8, compared after rounding and sorting.
        Assert.Equal(new[] { -8f, 8f }, alive.Select(s => MathF.Round(s.transform.position.z)).OrderBy(z => z));
        alive[0].GetComponent<EntityHealth>().Damage(100);
        Play.Keys("wait 3");
        // Two remain after one is killed, so another of the same wave has come in, while the next
        // wave's mech hasn't.
        Assert.Equal(2, Arena<StromlingAI>().Length);
        Assert.Empty(Object.FindObjectsOfType<MechAI>());
        foreach (var stromling in Arena<StromlingAI>()) stromling.GetComponent<EntityHealth>().Damage(100);
        Play.Keys("wait 2");
        Assert.Empty(Arena<StromlingAI>());
        // With the Stromlings all dead, the next wave brings one mech and one spiderling into the
        // arena.
        Assert.Single(Arena<MechAI>());
        Assert.Single(Arena<SpiderlingAI>());
    }

    [Fact]
    public void EnemyArrival_LightningAfterTheFirstSecondAndTheEnemyList()
    {
        Begin(keepStromling: true);
        var first = GameObject.Find("Stromling(Clone)").GetComponent<Enemy>();
        Assert.Equal(new[] { first }, Enemy.Enemies);
        // There is no lightning for the Stromling present from the first frame; the spider, placed
        // after 60 more frames, arrives with a bolt whose ChaosFactor is 0.2.
        Assert.Equal(0, Count("Lightning(Clone)"));
        Play.Keys("wait 60");
        var spider = CampaignScene.Place("Spider", new Vector3(5, 0, 5)).GetComponent<Enemy>();
        Play.Keys("wait 1");
        Assert.Equal(0.2f, Play.Find<DigitalRuby.LightningBolt.LightningBoltScript>().ChaosFactor);
        Assert.Equal(new[] { first, spider }, Enemy.Enemies);
        Play.Keys("wait 31");
        // That lightning is gone 31 frames later.
        Assert.Equal(0, Count("Lightning(Clone)"));
        Play.Keys("F7", "wait 1", "F8", "wait 10"); // the load's scene reload destroys the listed enemies
        Assert.Equal(Object.FindObjectsOfType<Enemy>().Length, Enemy.Enemies.Count);
    }

    [Fact]
    public void Projectiles_ShieldStopsMechBoltsThatOtherwiseHurt()
    {
        Begin();
        var shield = Obj("Shield", null, "Shield", new Vector3(0, 1, 2));
        // Unity's default raycasts skip the IgnoreRaycast layer, so the shield doesn't hide the
        // player from those, while bolts still hit it, as "Hit Shield!" shows.
        shield.layer = CampaignScene.IgnoreRaycast;
        shield.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.2f);
        CampaignScene.Place("Mech", new Vector3(0, 0, 6));
        var life = Life;
        Assert.True(Until(() => Play.Output.Contains("Hit Shield!"), 300));
        Play.Keys("wait 30");
        // Thirty frames after the first blocked bolt, Life is unchanged.
        Assert.Equal(life, Life);
        Object.Destroy(shield);
        Assert.True(Until(() => Life < life, 300));
        // Without the shield a bolt gets through and costs 1 Life.
        Assert.Equal(life - 1, Life);
    }

    [Theory]
    [InlineData(2, 14.4f)] // 20 lerped toward 10 by 1.7 units of flight of the 3
    [InlineData(6, 1)]
    public void Projectile_DropOff_FallsWithinRangeOneBeyond(float distance, float damage)
    {
        Begin();
        var dummy = Dummy(new Vector3(5, 0, 5), pushable: true);
        // The bolt is fired along +z from distance units short of the dummy, so its push shows as
        // positive z velocity. At 6 units, beyond the MaxRange of 3, only 1 damage is left.
        Bolt(new DamageProfile { Damage = 20, DamageDropOff = true, FalloffRate = 0.5f, MaxRange = 3, DestroyOnHit = true },
            new Vector3(5, 0.5f, 5 - distance), dummy.transform.position);
        Play.Keys("wait 30");
        // The expected health is compared after rounding to one decimal place.
        Assert.Equal(100 - damage, dummy.Health, 1);
        Assert.True(dummy.GetComponent<Rigidbody>().velocity.z > 1);
        // DestroyOnHit leaves no bolt in the scene.
        Assert.Equal(0, Count("MechBolt(Clone)"));
    }

    [Fact]
    public void Projectile_StunAndMechImpact_StunStromlingAndFlinchMechOnce()
    {
        Begin(keepStromling: true);
        var stromling = GameObject.Find("Stromling(Clone)");
        var mech = CampaignScene.Place("Mech", new Vector3(8, 0, 8));
        Play.Keys("wait 1");
        var stun = Bolt(new DamageProfile { Damage = 5, MaxRange = 20 }, stromling.transform.position + new Vector3(0, 1, -2),
            stromling.transform.position + Vector3.up);
        // The bolt starts 2 units behind the Stromling on -z and 1 up; its _stromlingImpact field
        // is set by name through SceneKit's Set.
        Set(stun, "_stromlingImpact", true);
        Bolt(new DamageProfile { Damage = 15, MechImpact = true, MaxRange = 20 }, mech.transform.position + new Vector3(-2, 1, 0),
            mech.transform.position + Vector3.up);
        Play.Keys("wait 5");
        Assert.True(stromling.GetComponentInChildren<StromlingAnimations>().IsStunned);
        var animator = mech.GetComponent<Animator>();
        Assert.True(animator.GetBool("Hit"));
        // 185 is one 15-damage bolt off the mech's health, taken as 200; the Hit it sets clears
        // within 30 frames.
        Assert.Equal(185, mech.GetComponent<EntityHealth>().Health);
        Play.Keys("wait 30");
        Assert.False(animator.GetBool("Hit"));
    }

    [Fact]
    public void ExplosiveBarrel_BreaksIntoPartsAndDamagesByDistance()
    {
        Begin();
        var barrel = ExplosiveBarrel.ExplosiveBarrels.Single(b => b.transform.position == new Vector3(45, 0, 5));
        // The player stands about 3.2 units from the barrel. The near dummy's box is about 2.06
        // units away, at (47, 0.5, 5); the far one is about 5 away.
        UserCombat.Player.transform.position = new Vector3(45, 1, 2);
        var near = Dummy(new Vector3(47, 0, 5));
        var far = Dummy(new Vector3(50, 0, 5));
        Play.Keys("wait 1");
        var life = Life;
        // The player looks down and fires, then fires again after 20 frames.
        Play.Keys("Mouse Y=-7.5", "Mouse0", "wait 20", "Mouse0", "wait 10");
        Assert.Null(barrel.transform.Find("Body"));
        Assert.DoesNotContain(barrel, ExplosiveBarrel.ExplosiveBarrels);
        var shard = GameObject.Find("Shard2");
        Assert.Null(shard.transform.parent);
        Assert.True(shard.GetComponent<Rigidbody>().velocity.magnitude > 1);
        // The bounds come to 100 - 33 = 67 and 100 - 27 = 73, a band around 30 damage for the
        // dummy about 2 units away.
        Assert.InRange(near.Health, 100 - 60 * 2.2f / 4, 100 - 60 * 1.8f / 4);
        // The dummy 5 units away is untouched.
        Assert.Equal(100, far.Health);
        // The player, about 3.2 units away, loses at least 1 and at most 60 * 1 / 4 = 15.
        Assert.InRange(life - Life, 1, 60 * 1f / 4);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Destructible_BreaksOnceDroppingPickups(bool detach)
    {
        Begin();
        var crate = Crate(new Vector3(5, 0, 5), detach);
        if (!detach) crate.FaceObject = null; // it detaches nothing, so it may have no FaceObject
        var pickups = Count("HealthPickup(Clone)");
        // One hit of 20 matches the crate's 20 health, so it breaks at once; the drops are one
        // health pickup and one sniper ammo pickup.
        crate.GetComponent<EntityHealth>().Damage(20);
        Play.Keys("wait 10");
        Assert.Equal(pickups + 1, Count("HealthPickup(Clone)"));
        Assert.Equal(1, Count("SniperAmmoPickup(Clone)"));
        if (!detach) return;
        var drop = GameObject.Find("SniperAmmoPickup(Clone)").transform.position;
        Assert.Equal(0.15f, drop.y, 3); // spawned at the crate's base, half in the ground: it rests on it
        var arsenal = UserCombat.Singleton.Arsenal;
        // All ammo is emptied and the player stands one unit above the drop, so any ammo
        // afterwards comes from pickups.
        foreach (var weapon in arsenal) weapon.AmmoLeft = 0;
        UserCombat.Player.transform.position = drop + Vector3.up;
        Play.Keys("wait 2", "E", "wait 2", "E", "wait 2", "E", "wait 2");
        Assert.All(arsenal, weapon => Assert.Equal(weapon.MaxRounds, weapon.AmmoLeft)); // each ammo drop tops up its weapon
        Assert.Null(GameObject.Find("Lid"));
        // With detach on, the lid is destroyed and the plank is left without a parent.
        Assert.Null(GameObject.Find("Plank").transform.parent);
    }

    [Fact]
    public void LegIK_MechAndSpiderlingLegsFollowTheGround()
    {
        Begin();
        // The step's box is 0.6 wide and 0.5 tall around x 10.5, so its top lies at y 0.5 from x
        // 10.2 to 10.8.
        var step = Obj("Step", null, null, new Vector3(10.5f, 0.25f, 10));
        step.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.5f, 2);
        var mech = CampaignScene.Place("Mech", new Vector3(10, 0, 10)).GetComponent<MechIK>();
        var spider = CampaignScene.Place("Spider", new Vector3(11, 0, 10)).GetComponent<SpiderlingIK>();
        mech.GetComponent<MechAI>().enabled = spider.GetComponent<SpiderlingAI>().enabled = false; // they stand still
        Play.Keys("wait 2");

        Assert.Equal(new Vector3(9.5f, 0, 10), mech.LeftLegTarget.position);
        // The mech stands at x 10. Its left target rests on the ground at x 9.5, and its right on
        // the step's top at y 0.5.
        Assert.Equal(new Vector3(10.5f, 0.5f, 10), mech.RightLegTarget.position);
        Assert.True(Vector3.Distance(Foot(mech.LeftLeg), mech.LeftLegTarget.position) < 0.1f);
        Assert.True(Vector3.Distance(Foot(mech.RightLeg), mech.RightLegTarget.position) < 0.1f);
        mech.transform.position += Vector3.up * 3; // in the air, no ground within reach: the feet keep their pose
        Play.Keys("wait 1");
        // Raised 3 units, the left target keeps its place relative to the body: (9.5, 0, 10)
        // becomes (9.5, 3, 10).
        Assert.Equal(new Vector3(9.5f, 3, 10), mech.LeftLegTarget.position);
        Assert.Equal(0.7f, spider.Root.position.y, 3);
        // Two of the spider's legs reach the ground and two reach the step's top.
        Assert.Equal(new[] { 0f, 0f, 0.5f, 0.5f }, spider.Legs.Select(leg => leg.Target.position.y));
        Assert.All(spider.Legs, leg => Assert.True(Vector3.Distance(Foot(leg.LegIK), leg.Target.position) < 0.1f));
        spider.transform.position += Vector3.up * 6; // no ground within reach of its body's ray or its legs'
        Play.Keys("wait 1");
        // Raised 6 units, the root and each target keep their heights relative to the body: 0.7
        // becomes 6.7, and 0 and 0.5 become 6 and 6.5.
        Assert.Equal(6.7f, spider.Root.position.y, 3);
        Assert.Equal(new[] { 6f, 6f, 6.5f, 6.5f }, spider.Legs.Select(leg => leg.Target.position.y));
    }
}
