/*
 * Turns MechAI's attack calls into animator bools, plays footstep and scan sounds, and handles the
 * mech's death. Each attack sets Attacking plus one attack flag, clears the other flags, and
 * schedules EndAttacking to clear them all. Below 40 health a non-boss mech offers a finishing
 * prompt. The prompt hides the player and the mech, plays a glory-kill animation, then heals the
 * player and calls Death. Death drops pickups, pushes a nearby player through a decaying impulse,
 * and swaps the mesh for loose debris before destroying itself.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.AI;

public class MechAnimations : Smashable
{
    private static readonly int Attacking = Animator.StringToHash("Attacking");
    private static readonly int KnockAttack = Animator.StringToHash("KnockAttack");
    private static readonly int Attack = Animator.StringToHash("RangeAttack");
    private static readonly int MeleeAttack = Animator.StringToHash("MeleeAttack");
    private static readonly int Death1 = Animator.StringToHash("Death");
    private static readonly int Hit = Animator.StringToHash("Hit");
    private static readonly int Entry = Animator.StringToHash("Entry");
    private static readonly int Walking = Animator.StringToHash("Walking");

    [HideInInspector]
    public bool BossAnimations;
    
    [SerializeField] GameObject _gloryKillObject;
    [SerializeField] AnimationClip[] _gloryKills;
    private ParticleSystem _smoke;
    private Animator _animator;
    private NavMeshAgent _agent;

    /// <summary>
    /// Impulses added through AddImpact are divided by this value, so a force of 60 becomes a speed
    /// of 20.
    /// </summary>
    private const float Mass = 3;

    private Vector3 _impact = Vector3.zero;
    private MechAI _ai;
    private EntityHealth _health;
    private SkinnedMeshRenderer _mesh;
    private bool _stepCooldown;
    private bool _scanCooldown;
    private bool _gloryKilled;
    void Start()
    {
        _animator = GetComponent<Animator>();
        if (!_animator) _animator = GetComponentInChildren<Animator>();
        _agent = GetComponent<NavMeshAgent>();
        _health = GetComponent<EntityHealth>();
        _ai = GetComponent<MechAI>();
        _mesh = GetComponentInChildren<SkinnedMeshRenderer>();
        Invoke(nameof(EndEntry), 1);
    }

    /// <summary>
    /// Runs every frame while health is at or below 40. It keeps the prompt within 2.5 units of the
    /// player and removes it outside that range.
    /// </summary>
    void FinishingMove()
    {
        if (!UserCombat.Player) return;
        if (Vector3.Distance(transform.position, UserCombat.Player.transform.position) < 2.5f)
        {
            HelpText.Add(new Prompt()
            {
                Text = $"Press {KeyBind.Interaction} to finish it!",
                Author = this,
                Callback = () =>
                {
                    _gloryKilled = true;
                    // Clip index 1 is given 1.5 s before the finish; every other clip is given 1
                    // s.
                    int rand = Random.Range(0, _gloryKills.Length);
                    _gloryKillObject.GetComponent<Animation>().clip = _gloryKills[rand];
                    _gloryKillObject.transform.parent = null;
                    _gloryKillObject.SetActive(true);
                    UserCombat.Player.SetActive(false);
                    UserCombat.Singleton.enabled = false;
                    UserCombat.Singleton.Health.Immune = true;
                    transform.root.gameObject.SetActive(false);
                    Invoke(nameof(EndFinishingMove), rand == 1 ? 1.5f : 1);
                }
            });
        }
        else
        {
            HelpText.Remove(this);
        }
    }

    /// <summary>
    /// Restores the player and makes it mortal again, then heals 60 through a negative damage
    /// value. Health is forced to 0 so Death runs as a normal kill.
    /// </summary>
    void EndFinishingMove()
    {
        Destroy(_gloryKillObject);
        UserCombat.Player.SetActive(true);
        UserCombat.Singleton.enabled = true;
        UserCombat.Singleton.Health.Immune = false;
        UserCombat.Singleton.Health.Damage(-60);
        transform.root.gameObject.SetActive(true);
        _health._health = 0;
        Death();
    } 

    void Update()
    {
        // An agent counts as walking on any nonzero velocity. The footstep and scan checks below
        // read back this same bool.
        _animator.SetBool(Walking, _agent.velocity != Vector3.zero);
        if (_health.Health <= 40 && !BossAnimations)
        {
            FinishingMove();
        }

        if (_health.Health <= 0)
        {
            Death();
        }

        if (_animator.GetBool(Walking) && !_stepCooldown)
        {
            _ai.PlayFromCollection("Footsteps");
            _stepCooldown = true;
            Invoke(nameof(EndStepCooldown), 0.6f);
        }
        else if (!_animator.GetBool(Walking) && !_scanCooldown && !_ai.GunInSight)
        {
            _ai.PlayFromCollection("Scan");
            _scanCooldown = true;
            Invoke(nameof(EndScanCooldown), 6f);
        }

        // The impulse moves the player and decays by a factor of 5·deltaTime each frame until its
        // magnitude falls to 0.2 or less.
        if (_impact.magnitude > 0.2F)
        {
            UserCombat.Singleton.CharacterController.Move(_impact * Time.deltaTime);
            _impact = Vector3.Lerp(_impact, Vector3.zero, 5 * Time.deltaTime);
        }
    }

    void EndStepCooldown() => _stepCooldown = false;
    void EndScanCooldown() => _scanCooldown = false;
    void EndEntry()
    {
        _animator.SetBool(Entry, false);
    }

    public void RangeAttack()
    {
        // A running hit reaction blocks a new ranged attack animation.
        if (_animator.GetBool(Hit)) return;
        _animator.SetBool(Attacking, true);
        _animator.SetBool(Attack, true);
        _animator.SetBool(MeleeAttack, false);
        _animator.SetBool(KnockAttack, false);
        Invoke(nameof(EndAttacking), 1.3f);
    }

    public void KnockbackAttack()
    {
        _animator.SetBool(Attacking, true);
        _animator.SetBool(KnockAttack, true);
        _animator.SetBool(Attack, false);
        _animator.SetBool(MeleeAttack, false);
        Invoke(nameof(EndAttacking), 1f);
    }

    /// <summary>
    /// Clears every attack flag and reuses the Hit state for 0.7 s.
    /// </summary>
    public void Leap()
    {
        _animator.SetBool(Attacking, false);
        _animator.SetBool(Attack, false);
        _animator.SetBool(MeleeAttack, false);
        _animator.SetBool(KnockAttack, false);
        _animator.SetBool(Hit, true);
        if (_smoke) _smoke.Play();
        Invoke(nameof(EndHitAnimation), 0.7f);
    }

    /// <summary>
    /// A boss skips this entire death path. The kill trigger still fires when the player's health
    /// component is missing, but the rest does not run.
    /// </summary>
    public void Death()
    {
        if (BossAnimations) return;
        Challenges.InvokeTrigger("EnemyKill");
        if (!UserCombat.Singleton.Health) return;
        UserCombat.Singleton.Controller.enabled = true;
        // Pickup rate is 5, doubled to 10 after a finishing move.
        DropPickups(5 * (_gloryKilled ? 2 : 1));
        Enemy.Enemies.Remove(_ai);
        var dist = Vector3.Distance(transform.position, UserCombat.Player.transform.position);
        if (dist  < 6)
        {
            _ai.FaceTarget.LookAt(UserCombat.Player.transform);
            // The shove scales with nearness, and distances under 1 count as 1. At 3 units the
            // forward impulse is 40·2/3 ≈ 26.7 and the upward one is 30·2/3 = 20.
            AddImpact(_ai.FaceTarget.forward, 40 * (6 / (dist < 1 ? 1 : dist)));
            AddImpact(_ai.FaceTarget.up, 30 * (6 / (dist < 1 ? 1 : dist)));
            // This mech is destroyed below, so the player's own behaviour carries the push on.
            UserCombat.Singleton.StartCoroutine(Push());
            if (!_gloryKilled)
            {
                // Damage uses the unclamped distance, so 3 units gives 100·0.25/3 ≈ 8.3.
                UserCombat.Singleton.Health.Damage(100 * (0.25f / dist));
            }
        }
    
        _animator.SetBool(Death1, true);
        _animator.enabled = false;
        _mesh.enabled = false;
        // Debris is unparented before the mech is destroyed so that it survives. It is cleaned up
        // after 45 s.
        Parts.SetActive(true);
        Parts.transform.parent = null;
    
        if (HeadShot)
        {
            // On a headshot, parts tagged Head are thrown along the hit direction and all other
            // rigidbodies are damped.
            foreach (var part in Parts.GetComponentsInChildren<Transform>())
            {
                if (part.CompareTag("Head"))
                {
                    part.GetComponent<Rigidbody>().AddForce(DestructiveFocusDirection * 500);
                }
                else if (part.GetComponent<Rigidbody>() != null)
                {
                    part.GetComponent<Rigidbody>().drag = 10;
                }
            }
        }
        Destroy(Parts, 45);
        Destroy(gameObject);
    }

    private IEnumerator Push()
    {
        // From the next frame on, decaying as in Update, which ends with the destroyed mech.
        while (_impact.magnitude > 0.2F)
        {
            yield return null;
            UserCombat.Singleton.CharacterController.Move(_impact * Time.deltaTime);
            _impact = Vector3.Lerp(_impact, Vector3.zero, 5 * Time.deltaTime);
        }
    }

    public void EndAttacking()
    {
        CancelInvoke(nameof(EndAttacking));
        _animator.SetBool(Attacking, false);
        _animator.SetBool(KnockAttack, false);
        _animator.SetBool(Attack, false);
        _animator.SetBool(MeleeAttack, false);
    }
    
    /// <summary>
    /// Both the normalized direction and the scaled force accumulate into _impact, so several calls
    /// add together.
    /// </summary>
    public void AddImpact(Vector3 dir, float force)
    {
        dir.Normalize();
        _impact += dir.normalized * force / Mass;
    }

    public void HitAnimation()
    {
        // A boss plays no hit reaction.
        if (BossAnimations) return;
        _animator.SetBool(Hit, true);
        EndAttacking();
        Invoke(nameof(EndHitAnimation), 0.5f);
    }

    void EndHitAnimation()
    {
        CancelInvoke(nameof(EndHitAnimation));
        _animator.SetBool(Hit, false);
        if (_smoke) _smoke.Stop();
    }
}
