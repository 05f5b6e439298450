/*
 * Runs one navmesh enemy. Each frame it picks a target, then approaches it, fires a ranged attack
 * or makes a close knockback attack. Cooldowns and locks are bool flags that Invoke timers clear
 * later. Attack choices go to MechAnimations as animator calls. The real effects happen in
 * FireRange and FireKnockBackAttack when those are called: FireRange spawns a damaging projectile,
 * and FireKnockBackAttack damages and shoves the target. ShotsFired, raised by each shot, later
 * forces a charge-or-retreat move. A leap moves the transform by hand while the agent is disabled,
 * then warps the agent back onto the navmesh.
 */
using Mirror;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

public class MechAI : Enemy, IDamage
{
    public DamageProfile RangedDamageProfile;
    [Tooltip("Flair on primary fire.")]
    [SerializeField] public GameObject Flair;
    
    [SerializeField, Tooltip("The Mech will try and keep this distance between itself and the player.")]
    public float SafeDistance;
    [Tooltip("The Mech will only go after the player if they are within this range."), SerializeField]
    public float AggroRange;
    [Tooltip("The range where the Mech can use its knockback attack."), SerializeField]
    public float KnockBackRange;
    [FormerlySerializedAs("FacePlayer"), Tooltip("Object that is used for knockback attack."), SerializeField]
    public Transform FaceTarget;

    [Header("Range Weapon"), SerializeField, Tooltip("The projectile that spawns when the mech does a ranged attack.")]
    public GameObject Projectile;
    [SerializeField, Tooltip("The position the projectile will spawn on.")]
    public Transform SpawnLocation;
    [SerializeField, Tooltip("Raycast targets, don't change.")]
    public LayerMask Mask;

    [HideInInspector] public NavMeshAgent Agent;
    [HideInInspector] public int ShotsFired;

    [Header("Audio"), SerializeField] 
    private AudioClip _onShot;

    private MechAnimations _animations;
    private bool _rangeAttackCooldown;
    private bool _knockbackAttackCooldown;
    private float _knockBackMultiplier;
    private bool _knockbackLock;
    private bool _chase;

    /// <summary>
    /// Each of these properties measures the distance again on every read. InChaseRange also
    /// null-checks Target and adds a 4-unit margin to the knockback range, so a KnockBackRange of 3
    /// allows the chase roll within 7 units.
    /// </summary>
    private bool InRange => Vector3.Distance(transform.position, Target.transform.position) < AggroRange; 
    private bool SafeRange => Vector3.Distance(transform.position, Target.transform.position) > SafeDistance; 
    private bool InKnockBackRange => Vector3.Distance(transform.position, Target.transform.position) < KnockBackRange;
    private bool InChaseRange => Target && Vector3.Distance(transform.position, Target.transform.position) < KnockBackRange + 4;

    public float DamageMultiplier = 1;

    private EntityHealth _knockbackTarget;

    /// <summary>
    /// Returns the first listed barrel that is more than 5 units from this mech and within 3 units
    /// of the player, even when an OffendingObject would otherwise be chosen. The player distance
    /// is always measured from UserCombat.Player, not from the chosen target.
    /// </summary>
    public virtual GameObject DesiredTarget
    {
        get
        {
            var target = OffendingObject ? OffendingObject : UserCombat.Player;
            var barrels = ExplosiveBarrel.ExplosiveBarrels;
            foreach (var barrel in barrels)
            {
                var dist = Vector3.Distance(barrel.transform.position, transform.position);
                var distFromPlayer = Vector3.Distance(barrel.transform.position, UserCombat.Player.transform.position);
                if (dist > 5 && distFromPlayer < 3)
                {
                    return barrel.gameObject;
                }
            }
            return target;
        }
    }

    /// <summary>
    /// Turns SpawnLocation toward the target as a side effect, then casts a ray up to AggroRange.
    /// It counts as sight only when the root of the hit object is the target's own transform, so a
    /// hit on any child of the target also counts.
    /// </summary>
    public bool GunInSight
    {
        get
        {
            if (!Target) return false;
            SpawnLocation.LookAt(Target.transform.position);
            Physics.Raycast(SpawnLocation.position, SpawnLocation.forward, out var hit, AggroRange, Mask);
            if (!hit.transform) return false;

            var inSight = hit.transform.root == Target.transform;
            Debug.DrawLine(SpawnLocation.position, hit.transform.position, inSight ? Color.blue : Color.red);
            return inSight;
        }
    }
    
    /// <summary>
    /// Re-evaluates DesiredTarget on every read, so two reads within one Update can give different
    /// objects.
    /// </summary>
    private GameObject Target => DesiredTarget;

    private void Start()
    {
        Agent = GetComponent<NavMeshAgent>();
        _animations = GetComponent<MechAnimations>();
        SpawnLightning(0.1f);
    }

    private bool _leaping;
    int _leapDown = 0;
    int _leapDownCount = 0;
    float _leapForce = 0;
    
    private void Update()
    {
        if (!Agent.enabled || !Target) return;
        
        // By C# precedence this reads (in chase range AND a 1-in-1000 roll per frame AND not
        // already chasing) OR more than 4 shots fired. Reaching five shots therefore forces a
        // reposition whatever the distance.
        if (InChaseRange && Random.Range(0, 1000) == 1 && !_chase || ShotsFired > 4)
        {
            ShotsFired = 0;
            if (Random.Range(0, 2) == 1)
            {
                Agent.destination = Target.transform.position;
            }
            else
            {
                var position = transform.position;
                // The retreat point lies three times the current separation away from the target.
                // With the mech at (0,0,0) and the target at (2,0,0), chasePos is (-6,0,0).
                var dirAway = position - Target.transform.position;
                var chasePos = position + (dirAway) * 3;
                var path = new NavMeshPath();
                // The retreat is taken only when the navmesh can path toward that point. Otherwise
                // this frame keeps its earlier destination and no chase flag is set.
                Agent.CalculatePath(chasePos, path);
                if (path.status != NavMeshPathStatus.PathInvalid)
                {
                    Agent.destination = chasePos;
                    _chase = true;
                    _animations.EndAttacking();
                    Agent.isStopped = false;
                    Invoke(nameof(EndChase), 2);
                }
            }
        }
        
        // The mech walks at the target whenever the gun has no line of sight, or when it is inside
        // aggro range but still farther out than SafeDistance.
        if ((InRange && SafeRange && !_chase) || !GunInSight)
        {
            Agent.destination = Target.transform.position;
            Agent.isStopped = false;
        }
        else if (!_rangeAttackCooldown && GunInSight && !_chase && !_knockbackLock)
        {
            LookAtTarget();
            Agent.velocity = Vector3.zero;

            if (!_chase)
            {
                RangeAttack();
            }
            
            Agent.isStopped = true;
            _rangeAttackCooldown = true;
            Invoke(nameof(EndRangeCooldown), 0.5f);
        }
        else if (!SafeRange)
        {
            Agent.isStopped = !_chase;

            if (InKnockBackRange && !_knockbackAttackCooldown)
            {
                _chase = false;
                // The victim is stored when the attack starts, because the later push acts on this
                // object even if Target changes. The lock clears after 1 s and the cooldown after
                // 1.25 s.
                _knockbackTarget = Target.GetComponent<EntityHealth>();
                KnockBackAttack();
                ShotsFired = 0;
                _knockbackAttackCooldown = true;
                _knockbackLock = true;
                Invoke(nameof(EndKnockoutLock), 1);
                Invoke(nameof(EndKnockCooldown), 1.25f);
            }
        }
    }

    private void EndKnockout()
    {
        CancelInvoke(nameof(KnockBack));
    }

    private void EndKnockoutLock()
    {
        _knockbackLock = false;
    }

    private void EndChase() => _chase = false;

    /// <summary>
    /// Each call restarts a 10-second countdown, so repeated calls keep the enraged state alive
    /// until 10 s pass without one.
    /// </summary>
    public override void EndEnraged()
    {
        CancelInvoke(nameof(InternalEndEnraged));
        Invoke(nameof(InternalEndEnraged), 10);
    }
    
    /// <summary>
    /// Damage below 15 is ignored here, and larger hits only play the hit sound and animation.
    /// </summary>
    public void Damage(float damage)
    {
        if (damage < 15) return;
        PlayFromCollection("Hit", AudioPriority.Normal);
        _animations.HitAnimation();
    }

    private void InternalEndEnraged()
    {
        CancelInvoke(nameof(InternalEndEnraged));
        OffendingObject = null;
        Enraged = false;
    }

    private void PlayFlair()
    {
        Debug.Log("Spawning flair");
        var flair = Instantiate(Flair, SpawnLocation.position, SpawnLocation.rotation);
        flair.transform.SetParent(null);
        flair.GetComponent<ParticleSystem>().Play();
        Destroy(flair, 0.4f);
    }

    /// <summary>
    /// Copies only the yaw of the FaceTarget aim onto the body, so the mech turns in place without
    /// pitching.
    /// </summary>
    private void LookAtTarget()
    {
        FaceTarget.LookAt(Target.transform);
        var t = transform;
        var euler = t.eulerAngles;
        t.eulerAngles = new Vector3(euler.x, FaceTarget.eulerAngles.y, euler.z);
    }

    private void KnockBackAttack()
    {
        _animations.KnockbackAttack();
    }

    private void RangeAttack()
    {
        _animations.RangeAttack();
    }

    private void EndKnockCooldown()
    {
        _knockbackAttackCooldown = false;
    }

    /// <summary>
    /// Resumes the agent only when it is on a navmesh, since isStopped cannot be set on an agent
    /// that is off the mesh.
    /// </summary>
    private void EndRangeCooldown()
    {
        if (Agent.isOnNavMesh)
        {
            Agent.isStopped = false;
        }
        _rangeAttackCooldown = false;
    }

    public void FireRange()
    {
        PlayFromCollection("Fire", AudioPriority.Normal);
        PlayFlair();
        
        if (!Target) return;
            
        // Aims half a unit above the target's pivot and zeroes the roll, so the projectile flies
        // level.
        SpawnLocation.LookAt(Target.transform.position + (Vector3.up * 0.5f));
        var tSpawn = SpawnLocation.transform;
        var euler = tSpawn.eulerAngles;
        tSpawn.eulerAngles = new Vector3(euler.x, euler.y, 0);
        // spawn the projectile
        var proj = Instantiate(Projectile, SpawnLocation.position, SpawnLocation.rotation);
        ShotsFired++;
        proj.GetComponent<Rigidbody>().AddForce(proj.transform.forward * 1500);
        // Damage is the profile value scaled by DamageMultiplier, so a profile Damage of 20 with a
        // multiplier of 1.5 deals 30.
        proj.AddComponent<DamageOnHit>().Init(gameObject, RangedDamageProfile, RangedDamageProfile.Damage * DamageMultiplier);
        Destroy(proj, 3);
    }

    /// <summary>
    /// Deals a flat 60 × DamageMultiplier at once, then starts a push that runs every 0.02 s.
    /// </summary>
    public void FireKnockBackAttack()
    {
        PlayFromCollection("Range", AudioPriority.Normal);
        _knockbackTarget.Damage(60 * DamageMultiplier);
        _knockBackMultiplier = 1.5f;
        InvokeRepeating(nameof(KnockBack), 0, 0.02f);
    }

    private void KnockBack()
    {
        // A destroyed target stops the push early.
        if (!_knockbackTarget)
        {
            CancelInvoke(nameof(KnockBack));
            return;
        }
        FaceTarget.LookAt(_knockbackTarget.transform);

        // The player moves through its CharacterController, and any other target through its own
        // NavMeshAgent, which that target must have.
        if (_knockbackTarget == UserCombat.Singleton.Health)
        {
            UserCombat.Singleton.CharacterController.Move(FaceTarget.forward * 0.25f * (_knockBackMultiplier));
        }
        else
        {
            _knockbackTarget.GetComponent<NavMeshAgent>().Move(FaceTarget.forward * 0.25f * (_knockBackMultiplier));
        }

        // The multiplier starts at 1.5 and drops by 0.05 per tick, giving steps of 0.375, 0.3625
        // and so on down to about 0.025 units. The push ends after roughly 29 ticks, about 0.6 s.
        if (_knockBackMultiplier < 0.15)
        {
            EndKnockout();
        }
        else
        {
            _knockBackMultiplier -= 0.05f;
        }
    }

    /// <summary>
    /// Casts rays toward a point ahead and 3 units up, and gives up if anything lies within 3
    /// units. Otherwise it disables the agent and hands movement to the repeating Leap.
    /// </summary>
    private void FireLeap()
    {
        LookAtTarget();
        var jumpDistance = Random.Range(3, 6);
        var forward = transform.forward;
        var origin = transform.position;
        for (var i = 0; i < jumpDistance; i++)
        {
            FaceTarget.LookAt(origin + (forward * jumpDistance) + Vector3.up * 3);
            Physics.Raycast(origin, FaceTarget.forward, out var hit, 3, Mask);
            if (hit.transform) return;
        }
        
        Debug.Log("Mech Leaping");
        _animations.Leap();
        _leaping = true;
        Agent.enabled = false;
        _leapDown = _leapDownCount;
        InvokeRepeating(nameof(Leap), 0, 0.01f);
    }

    /// <summary>
    /// Each tick (every 0.01 s) ends the leap when a wall sits 0.2 units ahead at chest height. In
    /// that case it warps the agent to the current spot and re-enables it.
    /// </summary>
    void Leap()
    {
        var t = transform;
        if (Physics.Raycast(t.position + Vector3.up, t.forward, 0.2f, Mask))
        {
            Agent.Warp(t.position);
            Agent.enabled = true;
            _leaping = false;
            CancelInvoke(nameof(Leap));
            return;
        }

        // The post-decrement means a starting _leapDown of n gives n climbing ticks before descent
        // begins. Descent continues until ground lies within 1 unit below.
        if (_leapDown-- <= 0)
        {
            t.Translate((-t.up * 0.25f + t.right) * _leapForce);
            if (!Physics.Raycast(t.position, -Vector3.up, 1, Mask)) return;
            Agent.Warp(t.position);
            Agent.enabled = true;
            _leaping = false;
            CancelInvoke(nameof(Leap));
            return;
        }

        t.Translate((t.up * 0.25f + t.right) * _leapForce);
    }
}
