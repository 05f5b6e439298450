/*
 * Turns the sibling agent's movement into animator walk and run flags and plays footsteps through
 * the `SpiderlingAI` audio. It handles death once `EntityHealth` reaches zero or below. Death
 * fires the kill trigger, drops pickups, removes the AI from `Enemy.Enemies`, and detaches `Parts`
 * for 30 seconds before destroying the object. The melee, range and entry flags are each cleared
 * by a timer 1 second after being set.
 */
using UnityEngine;
using UnityEngine.AI;

public class SpiderlingAnimations : Smashable
{
    private static readonly int Running = Animator.StringToHash("Running");
    private static readonly int Walking = Animator.StringToHash("Walking");
    private static readonly int Melee = Animator.StringToHash("Melee");
    private static readonly int Range = Animator.StringToHash("Range");
    private static readonly int Entry = Animator.StringToHash("Entry");
    public Animator Animator;
    private NavMeshAgent _agent;
    private EntityHealth _health;
    private bool _stepCooldown;
    private void Start()
    {
        Animator = GetComponentInChildren<Animator>();
        _agent = GetComponent<NavMeshAgent>();
        _health = GetComponent<EntityHealth>();
        _ai = GetComponent<SpiderlingAI>();
        Invoke(nameof(EndEntry), 1);
    }
    
    private SpiderlingAI _ai;

    private void Update()
    {
        Animator.SetBool(Walking, !_agent.isStopped && _agent.velocity != Vector3.zero);
        // The 3.9 threshold counts the AI's speeds of 4 and 6 as running.
        Animator.SetBool(Running, _agent.speed >= 3.9f);

        if (!_ai.AudioSource.isPlaying && Animator.GetBool(Walking) && !_stepCooldown)
        {
            _ai.PlayFromCollection("Footsteps", Enemy.AudioPriority.Normal);
            _stepCooldown = true;
            // Footsteps only start while no other clip is playing, repeating every 0.2 seconds
            // when running and 0.4 seconds when walking.
            Invoke(nameof(EndStepCooldown), Animator.GetBool(Running) ? 0.2f : 0.4f);
        }

        // A zero velocity overrides both flags set above, even when the agent is not stopped.
        if (_agent.velocity == Vector3.zero)
        {
            Animator.SetBool(Walking, false);
            Animator.SetBool(Running, false);
        }
        if (_health.Health <= 0) Death();
    }

    private void Death()
    {
        Challenges.InvokeTrigger("EnemyKill");
        DropPickups(7);
        Enemy.Enemies.Remove(_ai);
        Parts.SetActive(true);
        Parts.transform.parent = null;
        Destroy(Parts, 30);
        Destroy(gameObject);
    }

    public void MeleeAttack()
    {
        Animator.SetBool(Melee, true);
        Invoke(nameof(EndMelee), 1);
    }

    public void RangeAttack()
    {
        Animator.SetBool(Range, true);
        Invoke(nameof(EndRange), 1);
    }
    
    private void EndMelee() => Animator.SetBool(Melee, false);
    private void EndRange() => Animator.SetBool(Range, false);
    private void EndEntry() => Animator.SetBool(Entry, false);
    private void EndStepCooldown() => _stepCooldown = false;
}
