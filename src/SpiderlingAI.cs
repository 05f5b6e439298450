/*
 * Drives a small enemy that chases, charges, melees, flees or wanders around its target on the
 * NavMesh. The target is `OffendingObject` when set, otherwise the player. `Update` handles the
 * ambient sound timer, skips everything while stunned, computes a path to the target, then picks
 * chase and charge, flee, or enraged reset. After that it may start a random stall wander and
 * finally a melee. Charges deal contact damage in `OnTriggerEnter`, and both charges and melee can
 * start `KnockBack`, a repeating push that weakens on each tick. Every cooldown is a boolean
 * cleared by an `Invoke` timer.
 */
using UnityEngine;
using UnityEngine.AI;

public class SpiderlingAI : Enemy, IDamage
{
    [SerializeField] public DamageProfile RangeWeaponDamageProfile;
    [Tooltip("The Stromling will only go after the play if they are within this range.")] [SerializeField] public float AggroRange;
    [Tooltip("The Stromling will only attack the player if they are within this range.")] [SerializeField] public float MeleeRange;
    [Tooltip("The Stromling will only attack the player if they are within this range.")] [SerializeField] public float RangeAttackRange;
    [Tooltip("The Stromling's melee attack damage.")] [SerializeField] public int MeleeDamage;
    [Tooltip("The projectile the spiderling fire.")] [SerializeField] public GameObject Projectile;
    [Tooltip("The Stromling's melee attack cooldown.")] [SerializeField] public float MeleeCooldown;
    [Tooltip("The Stromling's melee attack cooldown.")] [SerializeField] public float RangeCooldown;
    [Tooltip("Object that is used for melee attacks.")] [SerializeField] public Transform FacePlayer;
    [Tooltip("The projectile spawn location.")] [SerializeField] public Transform SpawnLocation;
    [Tooltip("Raycast targets, don't change.")] [SerializeField] public LayerMask Mask;
    public float DamageMultiplier = 1;
    
    private NavMeshAgent _agent;
    private SpiderlingAnimations _animations;
    /// <summary>
    /// `Damage` sets this animator bool, `EndStun` clears it 1 second later, and `Update` does
    /// nothing while it is set.
    /// </summary>
    private static readonly int Hit = Animator.StringToHash("Hit");
    
    private bool _meleeCooldown;
    private bool _rangeCooldown;
    private bool _strallCooldown;

    private bool _charging;
    private bool _chargeCooldown;
    private EntityHealth _health;
    private Vector3 _changeDestination;
    private float _knockBackMultiplier;
    private EntityHealth _knockbackTarget;
    private EntityHealth _meleeTarget;
    private bool _soundCooldown;
    /// <summary>
    /// Only `InRange` checks `Target` for null. The other two range checks rely on `Update`
    /// returning early when there is no target.
    /// </summary>
    private bool InRange => Target && Vector3.Distance(transform.position, Target.transform.position) < AggroRange;
    private bool InRangeAttackRange => Vector3.Distance(transform.position, Target.transform.position) < RangeAttackRange;
    private bool InMeleeRange => Vector3.Distance(transform.position, Target.transform.position) < MeleeRange;
    private bool InSight
    {
        get
        {
            FacePlayer.LookAt(Target.transform);
            var position = transform.position;
            var forward = FacePlayer.forward;
            // The ray has no length limit and only hits layers in `Mask`. When nothing is hit,
            // `hit.transform` stays null and the check fails.
            Physics.Raycast(position, forward, out var hit, float.PositiveInfinity, Mask);
            Debug.DrawRay(position, forward * 100, Color.yellow);
            // True when the ray's first hit is Target, nothing in between.
            return hit.transform != null && hit.transform.gameObject == Target;
        }
    }
    private GameObject Target => DesiredTarget;
    /// <summary>
    /// Uses Unity's null test, so a destroyed attacker makes the spiderling fall back to
    /// `UserCombat.Player`.
    /// </summary>
    public virtual GameObject DesiredTarget => !OffendingObject ? UserCombat.Player : OffendingObject;

    private void Start()
    {
        _agent = GetComponent<NavMeshAgent>();
        _animations = GetComponent<SpiderlingAnimations>();
        _health = GetComponent<EntityHealth>();
        SpawnLightning(0.2f);
    }
    
    private void Update()
    {
        if (!_soundCooldown)
        {
            // With the integer `Random.Range`, the next sound plays 4 to 7 seconds later.
            PlayFromCollection(Target ? "Rage" : "Idle", AudioPriority.Priority, false);
            _soundCooldown = true;
            Invoke(nameof(EndSoundCooldown), Random.Range(4, 8));
        }
        if (!Target || _animations.Animator.GetBool(Hit)) return;
        var path = new NavMeshPath();
        // Whether Target can be reached decides between chasing and fleeing.
        _agent.CalculatePath(Target.transform.position, path);
        // Chases and charges when the target is in aggro range and reachable. Otherwise it flees
        // if enraged, the target is unreachable and it is hurt. Failing both, `InternalEndEnraged`
        // clears the attacker so the player becomes the target again.
        if (InRange && path.status == NavMeshPathStatus.PathComplete)
        {
            // A charge needs clear sight, no running stop, no charge cooldown, and the target
            // outside melee range. `EndChange` ends the charge after 6 seconds and a new one is
            // allowed after 8.
            if (!_charging && InSight && !_agent.isStopped && !_chargeCooldown && !InMeleeRange)
            {
                Enraged = true;
                Invoke(nameof(InternalEndEnraged), 6);
                LookAtTarget();
                _charging = true;
                _chargeCooldown = true;
                Invoke(nameof(EndChange), 6);
                Invoke(nameof(EndChargeCooldown), 8);
                _agent.destination = Target.transform.position + transform.forward * 2;
            }
            if (_charging)
            {
                // The Enraged block below leaves a charge its speed of 6.
                _agent.speed = 6;
                _agent.destination = Target.transform.position;
                // Hitting melee range or losing a complete path stops the agent. `EndChange` then
                // resumes it 1 second later.
                if(_agent.destination == transform.position || path.status != NavMeshPathStatus.PathComplete || InMeleeRange)
                {
                    _charging = false;
                    _agent.isStopped = true;
                    Invoke(nameof(EndChange), 1);
                }
            }
            if (Enraged && !_charging)
            {
                _agent.speed = 4;
                _agent.destination = Target.transform.position;
            }
            // This later assignment wins whenever no stall cooldown is running, so the enraged
            // speed of 4 only holds during a stall cooldown.
            if (!_charging && !_strallCooldown)
            {
                _agent.speed = 2;
                _agent.destination = Target.transform.position;
            }
        }
        else if (Enraged && path.status != NavMeshPathStatus.PathComplete && _health.Health < _health.MaxHealth)
        {
            // Moves 3 units straight away from the target. At (0,0,0) with the target at (4,0,0),
            // the direction is (-1,0,0) and the destination is (-3,0,0). Once the agent stops
            // moving, rage ends 2 seconds later.
            Debug.Log("Run away! Run away!");
            var position = transform.position;
            var direction = position - Target.transform.position;
            direction.Normalize();
            _agent.SetDestination(position + direction * 3);
            if (_agent.velocity == Vector3.zero) Invoke(nameof(InternalEndEnraged), 2);
        }
        else InternalEndEnraged();
        // While idle and calm, with the target unreachable or out of range, the spiderling
        // wanders. It picks a whole-number offset from -3 to 2 on x and z and waits 1 to 4 seconds
        // before the next wander.
        if (!_strallCooldown && _agent.velocity == Vector3.zero && !Enraged)
        {
            if (path.status != NavMeshPathStatus.PathComplete || !InRange)
            {
                _strallCooldown = true;
                Invoke(nameof(EndStallCooldown), Random.Range(1, 5));
                _agent.speed = 2;
                var path2 = new NavMeshPath();
                var rand = new Vector3(Random.Range(-3, 3), 0, Random.Range(-3, 3));
                path = new NavMeshPath();
                _agent.CalculatePath(Target.transform.position, path);
                _agent.CalculatePath(transform.position + rand, path2);
                // The wander point must be fully reachable, while a partial path to the target is
                // still accepted.
                if (path2.status == NavMeshPathStatus.PathComplete && path.status != NavMeshPathStatus.PathInvalid) 
                    _agent.destination = transform.position + rand;
            }
        }
        // Melee zeroes velocity and speed. The chase branches restore speed on later frames.
        if (!InMeleeRange || _meleeCooldown || _charging) return;
        _agent.velocity = Vector3.zero; 
        _agent.speed = 0;
        LookAtTarget();
        _charging = false;
        _meleeCooldown = true;
        Invoke(nameof(EndMeleeCooldown), MeleeCooldown);
        FireMelee();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Contact damage only applies mid-charge and reads `EntityHealth` from the root of the
        // collider's hierarchy.
        if (!_charging) return;
        var entityHealth = other.transform.root.GetComponent<EntityHealth>();
        if (!entityHealth) return;
        entityHealth.Damage(40);
        var enemy = entityHealth.GetComponent<Enemy>();
        // Marking this spiderling as the attacker makes a struck `Enemy` retarget it.
        if (enemy != null) enemy.OffendingObject = gameObject;;
        _charging = false;
        _knockBackMultiplier = 0.5f;
        _knockbackTarget = entityHealth;
        _knockBackMultiplier = 1;
        // `KnockBack` runs every 0.02 seconds, and the multiplier drops by 0.05 per tick from 1.
        // The push stops once the multiplier falls below 0.15, roughly 18 ticks.
        InvokeRepeating(nameof(KnockBack), 0, 0.02f);
    }
    
    private void FireMelee()
    {
        PlayFromCollection("Melee", AudioPriority.Head, false);
        // The target must carry `EntityHealth`. The `Enemy` lookup is on that same object.
        var health = Target.GetComponent<EntityHealth>();
        var enemy = health.GetComponent<Enemy>();
        if (enemy != null) enemy.OffendingObject = gameObject;;
        // `Random.Range(0, 2)` returns 0 or 1, so knockback and strike are equally likely.
        if (Random.Range(0, 2) == 1)
        {
            _knockbackTarget = health;
            _knockBackMultiplier = 1;
            InvokeRepeating(nameof(KnockBack), 0, 0.02f);
            // Cutting the push off at 0.2 seconds leaves about 10 ticks.
            Invoke(nameof(EndKnockout), 0.2f);
        }
        else
        {
            _meleeTarget = health;
            _animations.MeleeAttack();
            // Damage lands 0.5 seconds after the animation starts. For example, `MeleeDamage` 10
            // with multiplier 1.5 deals 15.
            Invoke(nameof(InternalMelee), 0.5f);
        }
    }

    private void InternalMelee() => _meleeTarget.Damage(MeleeDamage * DamageMultiplier);

    [System.Obsolete]
    private void FireRange()
    {
        // Aims half a unit above the target's origin and zeroes the roll before spawning a
        // projectile that lives for 3 seconds.
        SpawnLocation.LookAt(Target.transform.position + Vector3.up * 0.5f);
        var target = SpawnLocation.transform.eulerAngles;
        target = new Vector3(target.x, target.y, 0);
        SpawnLocation.transform.eulerAngles = target;
        var projectile = Instantiate(Projectile, SpawnLocation.position, SpawnLocation.rotation);
        projectile.GetComponent<Rigidbody>().AddForce(projectile.transform.forward * 600);
        projectile.AddComponent<DamageOnHit>().Init(gameObject, RangeWeaponDamageProfile, RangeWeaponDamageProfile.Damage * DamageMultiplier);
        Destroy(projectile, 3);
    }

    private void KnockBack()
    {
        if (!_knockbackTarget)
        {
            CancelInvoke(nameof(KnockBack));
            return;
        }
        FacePlayer.LookAt(_knockbackTarget.transform);
        // The player is pushed through its `CharacterController`. Any other target must have a
        // `NavMeshAgent`.
        if (_knockbackTarget == UserCombat.Singleton.Health)
        {
            UserCombat.Singleton.CharacterController.Move(FacePlayer.forward * 0.25f * _knockBackMultiplier);
        }
        else _knockbackTarget.GetComponent<NavMeshAgent>().Move(FacePlayer.forward * 0.25f * _knockBackMultiplier);
        if (_knockBackMultiplier < .15f) {EndKnockout();} 
        else _knockBackMultiplier -= 0.05f;
    }
    
    private void LookAtTarget()
    {
        // Only the yaw of `FacePlayer` is copied onto the body.
        FacePlayer.LookAt(Target.transform);
        var target = transform.eulerAngles;
        target = new Vector3(target.x, FacePlayer.eulerAngles.y, target.z);
        transform.eulerAngles = target;
    }
    
    private void EndMeleeCooldown() => _meleeCooldown = false;
    private void EndRangeCooldown() => _rangeCooldown = false;
    private void EndStallCooldown() => _strallCooldown = false;
    private void EndChange()
    {
        // Cancelling here stops a pending 6-second or 1-second call from ending a later charge.
        CancelInvoke(nameof(EndChange));
        _charging = false;
        _agent.isStopped = false;
    }
    
    private void EndChargeCooldown()
    {
        CancelInvoke(nameof(EndChargeCooldown));
        _chargeCooldown = false;
    }
    
    private void EndKnockout() => CancelInvoke(nameof(KnockBack));

    public override void EndEnraged()
    {
        CancelInvoke(nameof(InternalEndEnraged));
        // Each call restarts the timer, so rage ends 10 seconds after the most recent call.
        Invoke(nameof(InternalEndEnraged), 10);
    }

    public void Damage(float damage)
    {
        // Hits below 25 play no sound and cause no stun, while exactly 25 does.
        if (damage < 25) return;
        PlayFromCollection("Hit", AudioPriority.Priority, false);
        _animations.Animator.SetBool(Hit, true);
        Invoke(nameof(EndStun), 1);
    }

    private void EndStun() => _animations.Animator.SetBool(Hit, false);
    
    private void InternalEndEnraged()
    {
        CancelInvoke(nameof(InternalEndEnraged));
        // With no attacker set, `DesiredTarget` falls back to the player.
        OffendingObject = null;
        Enraged = false;
    }

    private void EndSoundCooldown() => _soundCooldown = false;
}
