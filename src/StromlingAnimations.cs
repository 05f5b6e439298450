/*
 * Drives the Stromling's Animator from its parent NavMeshAgent and StromlingAI each frame, and
 * runs its stun, taunt, melee, finishing-move and death sequences. Update turns agent speed and
 * velocity into walking, running-type and stall parameters, plays walk or footstep sounds, then
 * checks health thresholds. Timed states are set true and later cleared by an Invoke. The parent
 * AI calls MeleeAttack, Taunt and Stun, and reads IsStunned and ForceAllFour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Object = System.Object;
using Random = UnityEngine.Random;

public class StromlingAnimations : Smashable {
	private static readonly int Melee = Animator.StringToHash("Melee");
	private static readonly int AttackType = Animator.StringToHash("AttackType");
	private static readonly int Entry = Animator.StringToHash("Entry");
	private static readonly int Walking = Animator.StringToHash("Walking");
	private static readonly int RunningType = Animator.StringToHash("RunningType");
	private static readonly int Strall = Animator.StringToHash("Strall");
	private static readonly int Taunt1 = Animator.StringToHash("Taunt");
	private static readonly int TauntType = Animator.StringToHash("TauntType");
	private static readonly int Stun1 = Animator.StringToHash("Stun");

	[SerializeField] private GameObject _gloryKillObject;
	
	[SerializeField]
	private AnimationClip[] _gloryKills;

	private Animator _animator;
	private NavMeshAgent _agent;

	private bool _gloryKilled;

	/// <summary>
	/// Reads false until the Animator is found; the AI stops its agent while this is true.
	/// </summary>
	public bool IsStunned => _animator != null && _animator.GetBool(Stun1);

	// These are modifications to the general Stromling model.
	public bool ForceAllFour;
	public float DeathForce;

	// Used to drag in the parent.
	private StromlingAI _ai;
	private EntityHealth _health;

	// Cooldowns.
	private bool _stepCooldown;

	private void Start() {
		_health = GetComponentInParent<EntityHealth>();
		_ai = GetComponentInParent<StromlingAI>();
		_animator = GetComponent<Animator>();
		_agent = GetComponentInParent<NavMeshAgent>();

		// Clears the Entry parameter one second after spawning.
		Invoke(nameof(EndEntry), 1); // Due to a weird bug when spawned.
	}

	private void Update() {
		if (!_animator)
			_animator = GetComponent<Animator>();

		var prev = _animator.GetBool(Walking);
		// A speed of at least 1.1 is needed, so the stall speed of exactly 1 never counts as
		// walking.
		_animator.SetBool(Walking, _agent.speed >= 1.1f && _agent.velocity != Vector3.zero);

		// 0 is run, 1 is all four.
		_animator.SetInteger(RunningType, _agent.speed >= 2.9f || ForceAllFour ? 1 : 0);
		// Stall means a speed within 0.01 of 1 while moving.
		_animator.SetBool(Strall, Math.Abs(_agent.speed - 1f) < 0.01f && _agent.velocity != Vector3.zero);

		// The walking clip plays only on the frame Walking turns on with no clip playing.
		// Otherwise footsteps repeat every 0.2 s on all fours or every 0.3 s when running.
		if (_animator.GetBool(Walking) && !prev && !_ai.AudioSource.isPlaying && Math.Abs(Time.deltaTime) > 0)
			_ai.PlayFromCollection("Walking", Enemy.AudioPriority.Normal);
		else if (_animator.GetBool(Walking) && !_stepCooldown) {
			_ai.PlayFromCollection("Footsteps", Enemy.AudioPriority.Normal);
			_stepCooldown = true;
			Invoke(nameof(EndStepCooldown), _animator.GetInteger(RunningType) == 1 ? 0.2f : 0.3f);
		}

		// This is for the strall animation.
		if (_animator.GetBool(Strall) && !_animator.GetBool(Walking) && !_agent.hasPath) {
			_animator.SetBool(Strall, false);
		}

		// Both checks run every frame, so health at or below 0 triggers the finishing-move check
		// as well as Death.
		if (_health.Health <= 25) FinishingMove();
		if (_health.Health <= 0) Death();
	}

	private void FinishingMove() {
		if (!UserCombat.Player)
			return;

		// The prompt is offered only within 2.5 units of the player. Farther away, it is
		// withdrawn.
		if (Vector3.Distance(transform.position, UserCombat.Player.transform.position) < 2.5f) {
			HelpText.Add(new Prompt {
				Author = this, Text = $"Press {KeyBind.Interaction} to finish it!",
				Callback = delegate {
					_gloryKilled = true;
					int rand = UnityEngine.Random.Range(0, _gloryKills.Length);
					_gloryKillObject.GetComponent<Animation>().clip = _gloryKills[rand];
					// Detaching the glory-kill object keeps it active when the Stromling's root is
					// disabled below.
					_gloryKillObject.transform.parent = null;
					_gloryKillObject.SetActive(true);
					UserCombat.Player.SetActive(false);
					UserCombat.Singleton.enabled = false;
					UserCombat.Singleton.Health.Immune = true;
					transform.root.gameObject.SetActive(false);
					
					// Clip index 2 waits 1 s. The others wait 0.8 s.
					Invoke(nameof(EndFinishingMove), rand == 2 ? 1 : 0.8f);
				}
			});
			return;
		}

		HelpText.Remove(this);
	}

	private void EndFinishingMove() {
		
		Destroy(_gloryKillObject);
		
		UserCombat.Player.SetActive(true);
		UserCombat.Singleton.enabled = true;
		UserCombat.Singleton.Health.Immune = false;
		// Passes a negative amount of 40 to the player's Damage once the finisher ends.
		UserCombat.Singleton.Health.Damage(-40f);
		
		transform.root.gameObject.SetActive(true);
		
		// Health is zeroed directly so the Stromling dies even though the finisher dealt no
		// damage.
		_health._health = 0;
		Death();
	}

	public void MeleeAttack() {
		_animator.SetBool(Melee, true);
		// The integer Random.Range excludes its maximum, so AttackType is 0, 1 or 2.
		_animator.SetInteger(AttackType, Random.Range(0, 3));

		print("Attacking Type: " + _animator.GetInteger(AttackType));
		
		// Melee stays true for the AI's MeleeCooldown.
		Invoke(nameof(EndMelee), _ai.MeleeCooldown);
	}

	private void EndMelee() {
		_animator.SetBool(Melee, false);
	}

	private void EndEntry() {
		_animator.SetBool(Entry, false);
	}

	private void Death() {
		Challenges.InvokeTrigger("EnemyKill");
		// Drops 3 pickups, or 6 after a glory kill.
		DropPickups(3 * (_gloryKilled ? 2 : 1));

		// Stop showing UI.
		Enemy.Enemies.Remove(_ai);

		// Wee. Noclip the rigidbody parts.
		Parts.SetActive(true);
		Parts.transform.parent = null;
		var parts = Parts.GetComponentsInChildren<Transform>();
		foreach (var part in parts) {
			var rigidbody = part.GetComponent<Rigidbody>();
			// Each part is removed after 10 to 19 seconds, since the integer range excludes 20.
			Destroy(part.gameObject, Random.Range(10, 20));

			if (!rigidbody)
				continue;

			// On a head shot only the head is pushed, at 500 times the focus direction. Every
			// other part gets zero force through the multiplier.
			if (part.CompareTag("Head") && HeadShot) {
				part.GetComponent<Rigidbody>().AddForce(DestructiveFocusDirection * 500);
			} else {
				_ai.FacePlayer.LookAt(rigidbody.transform);
				rigidbody.AddForce(_ai.FacePlayer.forward * DeathForce * (HeadShot ? 0 : 1));
				rigidbody.AddForce(-transform.forward * DeathForce * (HeadShot ? 0 : 1));
				rigidbody.AddForce(Random.insideUnitSphere * DeathForce * (HeadShot ? 0 : 1));
			}
		}

		Destroy(Parts, 20);
		Destroy(transform.root.gameObject);
	}

	public void Taunt() {
		if (!_animator)
			return;

		_animator.SetBool(Taunt1, true);
		_animator.SetInteger(TauntType, Random.Range(0, 3));

		Invoke(nameof(EndTaunt), 0.5f);
	}

	// Called when the Stromling is damaged, they will stun.
	public void Stun() {
		_ai.PlayFromCollection("Knockout", Enemy.AudioPriority.Normal);
		// Cancelling the pending EndStun makes repeated hits keep the stun until one second after
		// the last hit.
		CancelInvoke(nameof(EndStun));
		_animator.SetBool(Stun1, true);
		Invoke(nameof(EndStun), 1);
	}

	private void EndTaunt() {
		_animator.SetBool(Taunt1, false);
	}

	private void EndStun() {
		_animator.SetBool(Stun1, false);
	}

	private void EndStepCooldown() {
		_stepCooldown = false;
	}
}
