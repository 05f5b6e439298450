using System;
using UnityEngine;
using UnityEngine.AI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Melee enemy driven by a NavMeshAgent; it chases the player, or another entity it is enraged at,
/// when that target is within AggroRange.
/// </summary>
public class StromlingAI : Enemy, IDamage {
	[Tooltip("The Stromling will only go after the play if they are within this range.")]
	[SerializeField]
	public float AggroRange;

	[Tooltip("The Stromling will only attack the player if they are within this range.")]
	[SerializeField]
	public float MeleeRange;

	[SerializeField]
	[Tooltip("The Stromling's melee attack damage.")]
	public int MeleeDamage;

	[Tooltip("The Stromling's melee attack cooldown.")]
	[SerializeField]
	public float MeleeCooldown;

	[Tooltip("Object that is used for melee attacks.")]
	[SerializeField]
	public Transform FacePlayer;

	[SerializeField] [Tooltip("Raycast targets, don't change.")]
	public LayerMask Mask;

	public float DamageMultiplier = 1f;

	// Animations.
	private StromlingAnimations _animations;

	// Cooldowns.
	private bool _meleeCooldown, _strallCooldown;

	// AI features.
	private bool _charge, _taunt;

	// Health.
	private EntityHealth _health;

	// Attacked entity.
	private GameObject _attackedTarget;

	// Used for fleeing.
	private float _prevFleeHealth;

	// Checks if the given target is within aggro range.
	bool InRange => Vector3.Distance(transform.position, Target.transform.position) < AggroRange;

	// Checks if the player is within melee range.
	private bool InMeleeRange => Vector3.Distance(transform.position, Target.transform.position) < MeleeRange;

	// The object the AI should be chasing.
	protected virtual GameObject DesiredTarget {
		// An enraged target outside AggroRange yields null rather than falling back to the player,
		// so the AI stops chasing anyone.
		get {
			if (OffendingObject != null)
				return Vector3.Distance(transform.position, OffendingObject.transform.position) < AggroRange
					? OffendingObject
					: null;

			return UserCombat.Player == null
				? null
				: Vector3.Distance(transform.position, UserCombat.Player.transform.position) < AggroRange
					? UserCombat.Player
					: null;
		}
	}

	/// <summary>
	/// Re-evaluated on every access, so the target can change between two reads within the same
	/// frame.
	/// </summary>
	private GameObject Target => DesiredTarget;
	private NavMeshAgent Agent => GetComponent<NavMeshAgent>();

	private void Start() {
		_animations = GetComponentInChildren<StromlingAnimations>();
		_health = GetComponent<EntityHealth>();
		_prevFleeHealth = _health.Health;

		SpawnLightning(0);
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, Agent.destination);
	}

	/// <summary>
	/// Stun halts the agent and skips all decisions until the animator clears the Stun flag.
	/// </summary>
	private void Update() {
		if (!Agent.enabled)
			return;

		Agent.isStopped = _animations.IsStunned;
		if (_animations.IsStunned)
			return;

		if (Enraged && !OffendingObject)
			Enraged = false;

		// Very rare random infighting: the last other Stromling found becomes the target, and the
		// enrage expires after 10 seconds.
		if (!Enraged && Random.Range(0, 5000000) == 1 && !Objective.ActiveObjective) {
			var stromlings = FindObjectsOfType<StromlingAI>();
			foreach (var stromlingAI in stromlings) {
				if (stromlingAI != this)
					OffendingObject = stromlingAI.gameObject;
			}

			if (OffendingObject)
				Enraged = true;
			EndEnraged();
		}

		var path = new NavMeshPath();
		if (Target) {
			Agent.CalculatePath(Target.transform.position, path);
			// Drops a grudge against an unreachable non-player target, so it does not stand stuck
			// forever.
			if (OffendingObject && path.status != NavMeshPathStatus.PathComplete && OffendingObject != UserCombat.Player) InternalEndEnraged();
		} else {
			InternalEndEnraged();
		}

		// Start attacking or start chasing.
		if (Target && ((InRange && path.status == NavMeshPathStatus.PathComplete) || Enraged)) {
			// Flags a near obstacle ahead while the agent moves upward, so the animation can
			// switch to all fours when climbing.
			NavMesh.Raycast(transform.position, transform.position + transform.forward, out NavMeshHit rayHit, Mask);
			_animations.ForceAllFour = rayHit.distance < 0.5f && rayHit.hit && Agent.velocity.y > 0;

			if (!_taunt && !InMeleeRange) {
				_animations.Taunt();
				_taunt = true;
			}

			// 4.5 and 3 are both at or above the 2.9 speed threshold in StromlingAnimations, so
			// chasing always uses the all-four run.
			Agent.speed = _charge ? 4.5f : 3f;

			if (Agent.isOnOffMeshLink)
				Agent.speed = 1.5f;

			// Holds still during the melee cooldown so the swing is not delivered on the move.
			if (_meleeCooldown)
				Agent.speed = 0f;
			// Averages a charge toggle about once every 750 frames.
			if (Random.Range(0, 750) == 0)
				_charge = !_charge;

			// Flees only when the path is blocked and it has lost health since the last reset of
			// _prevFleeHealth.
			if (path.status != NavMeshPathStatus.PathComplete && _health.Health < _prevFleeHealth) {
				_animations.ForceAllFour = true;
				_charge = true;
				Agent.isStopped = false;

				// Pick a location away from the target the stromling can run to, then run to it.
				Vector3 dir = transform.position - Target.transform.position;
				dir.Normalize();
				// For example, standing 4 units east of the target gives a destination 7 units
				// east of it.
				Agent.SetDestination(transform.position + (dir * 3));
				// Each flee frame restarts this Invoke, so the grudge ends 5 seconds after fleeing
				// starts unless EndEnraged reschedules it.
				Invoke(nameof(InternalEndEnraged), 5);

				if (Agent.velocity == Vector3.zero) {
					LookAtTarget();
					Invoke(nameof(InternalEndEnraged), 2);
				}
			} else {
				Agent.destination = Target.transform.position; // Get closer to player if they can't hit them.
				if (Agent.pathStatus == NavMeshPathStatus.PathComplete)
					Agent.destination = Target.transform.position;
			}
		}
		// Else stall.
		else {
			// Wanders to a random nearby spot every 4 to 5 seconds; the int Random.Range excludes
			// its upper bound.
			if (!_strallCooldown) {
				// Start strall cooldown.
				_strallCooldown = true;
				Invoke(nameof(EndStallCooldown), Random.Range(4, 6));

				// Random gen a location the stromling can go to, then go to it.
				Agent.isStopped = false;
				// A speed of exactly 1 is what StromlingAnimations reads as the stroll animation.
				Agent.speed = 1f;
				var path2 = new NavMeshPath();
				// Integer offsets run from -3 to 2 on each axis, so (0,0,0) is possible and then
				// no movement happens.
				var direction = new Vector3(Random.Range(-3, 3), 0, Random.Range(-3, 3));
				Agent.CalculatePath(transform.position + direction, path2);
				Agent.destination = transform.position + direction;
			} else {
				if (Agent.velocity != Vector3.zero && !_meleeCooldown)
					Agent.speed = 1;
			}
		}

		// Attack the player.
		if (!Target || !InMeleeRange || _meleeCooldown)
			return;

		// The early return above guarantees a live target inside MeleeRange that is not on
		// cooldown.
		Agent.speed = 0;

		// Face the player and start melee cooldown.
		LookAtTarget();
		_charge = false;
		_meleeCooldown = true;
		Invoke(nameof(EndMeleeCooldown), MeleeCooldown);

		// Attack them.
		FireMelee();
	}

	// Fires melee.
	private void FireMelee() {
		_animations.MeleeAttack();
		_attackedTarget = Target;
		if (!_attackedTarget.GetComponent<EntityHealth>())
			return;
		// Damage follows 0.5 seconds later, so the target can dodge by leaving MeleeRange before
		// DealDamage checks distance again.
		FacePlayer.LookAt(_attackedTarget.transform);
		PlayFromCollection("Swing", AudioPriority.Priority);
		PlayFromCollection("Grunting", AudioPriority.Normal);

		Invoke(nameof(DealDamage),
			0.5f); // Wait for animation to hit player instead of instantly attacking.
	}

	// Attack the last attacked entity.
	private void DealDamage() {
		if (_attackedTarget == null)
			return;
		if (!(Vector3.Distance(transform.position, _attackedTarget.transform.position) < MeleeRange))
			return;

		// A blocking shield cuts the hit to a quarter; for example, 20 damage with multiplier 1
		// becomes 5.
		if (_attackedTarget.transform.GetComponent<SwordAndShield>() != null)
			_attackedTarget.GetComponent<EntityHealth>()
				.Damage(MeleeDamage * DamageMultiplier *
				        (_attackedTarget.transform.GetComponentInChildren<SwordAndShield>().IsBlocking
					        ? 0.25f
					        : 1));
		else
			_attackedTarget.GetComponent<EntityHealth>().Damage(MeleeDamage * DamageMultiplier);

		// Force the character to be enraged if they attacked him.
		var enemy = _attackedTarget.GetComponent<Enemy>();
		// A struck enemy retaliates, enraged at this Stromling for 10 seconds.
		if (enemy != null) {
			enemy.Enraged = true;
			enemy.OffendingObject = gameObject;
			enemy.EndEnraged();
		}

		_attackedTarget = null;
	}

	// Make the AI smoothly face the Player.
	private void LookAtTarget() {
		if (Target == null)
			return;

		FacePlayer.LookAt(Target.transform.position);
		Vector3 old = transform.eulerAngles;
		// Only yaw is copied, so the body turns but never tilts toward a target above or below it.
		old = new Vector3(old.x, FacePlayer.eulerAngles.y, old.z);
		transform.eulerAngles = old;
	}

	// Called when melee cooldown is over.
	private void EndMeleeCooldown() {
		_meleeCooldown = false;
	}

	// Called when stall cooldown is over.
	private void EndStallCooldown() {
		_strallCooldown = false;
	}

	// Called when the Stromling has exceeded their time being enraged.
	public override void EndEnraged() {
		// Restarts the 10 second timer instead of stacking multiple end calls.
		CancelInvoke(nameof(InternalEndEnraged));
		Invoke(nameof(InternalEndEnraged), 10);
	}

	// Called when the Stromling has been damaged.
	public void Damage(float damage) {
		// The damage amount is ignored here; any hit stuns for 1 second.
		_animations.Stun();
	}

	// End the Enraged state & reset the flee stat.
	private void InternalEndEnraged() {
		CancelInvoke(nameof(InternalEndEnraged));
		OffendingObject = null;
		Enraged = false;
		// Sets a new baseline, so only damage taken after this point can trigger fleeing again.
		_prevFleeHealth = _health.Health;
	}
}
