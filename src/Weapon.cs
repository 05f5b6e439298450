/*
 * Runs a first-person weapon's firing cycle. Input checks pass a shot only when several boolean
 * cooldown and lockdown flags are clear, and timed Invoke callbacks later clear those flags again.
 * A shot is resolved by a camera raycast that deals damage, spawns a hit effect and launches a
 * projectile that lasts 0.75 seconds. When MultiplayerManager.Networking is set, local input is
 * sent as UserNetworking commands and FirePrimary and FireWeaponPunch act only on the server;
 * otherwise the same methods run locally. Secondary fire builds a charge over repeated calls and
 * scales its damage by that charge when it releases.
 */
using System;
using Mirror;
using RootMotion.FinalIK;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Mixes designer-tuned settings with runtime state; the protected flags are read by CheckFire and
/// AttemptFire and are cleared only by the End* callbacks.
/// </summary>
public class Weapon : MonoBehaviour
{
    [Header("Weapon Serialize Mode")]
    public WeaponEnum WeaponType;
    /// <summary>
    /// Backed by a byte; WeaponPickup matches it against arsenal entries and uses it as the key
    /// into GameSaver.Weapons.
    /// </summary>
    public enum WeaponEnum : byte
    {
        Laser,
        Shotgun,
        Sword,
        Sniper,
        MechGun,
    }

    [SerializeField]
    [Header("Primary")]
    [Tooltip("The damage profile of the primary fire.")]
    public DamageProfile PrimaryDamageProfile;

    /// <summary>
    /// Used as the delay in seconds before EndCooldown runs, so it is the minimum time between
    /// primary shots.
    /// </summary>
    [Range(0, 10)][SerializeField][Tooltip("Speed of the weapon, the higher this value the slower the weapon.")]
    public float Speed;

    /// <summary>
    /// Seconds during which every fire and punch check fails after a primary shot; a value of zero
    /// or less schedules no lockdown.
    /// </summary>
    [Range(0, 10)][SerializeField][Tooltip("Primary fire lockup.")]
    public float LockDown;

    /// <summary>
    /// Offline delay in seconds between AttemptFire accepting a primary shot and FirePrimary
    /// running.
    /// </summary>
    [Range(0, 10)][SerializeField][Tooltip("Primary fire pickup time.")]
    public float PickUp;

    [SerializeField][Tooltip("How fast the fire animation should play.")]
    public float FireAnimationSpeedMultiplier = 1;

    /// <summary>
    /// Hashed once so the per-frame animator and material calls skip string lookups.
    /// </summary>
    static readonly int FireSpeed = Animator.StringToHash("FireSpeed");
    static readonly int EmissiveColor = Shader.PropertyToID("_EmissiveColor");

    [SerializeField][Tooltip("If Type is set to Projectile this object will be used as the projectile.")]
    public GameObject Projectile;

    [SerializeField][Tooltip("If Type is set to Projectile this is the speed of the projectile.")]
    public float ProjectileSpeed;

    [SerializeField][Tooltip("The maximum amount of spread on the weapon.")]
    public float MaxSpread;

    /// <summary>
    /// Divides MaxSpread into a per-shot step: MaxSpread 4 with MaxSpreadAfter 8 adds 0.5 per
    /// primary shot and reaches the cap after eight shots.
    /// </summary>
    [SerializeField][Tooltip("The weapon will reach maximum spread after these many rounds.")]
    public float MaxSpreadAfter;

    /// <summary>
    /// Update pins CurrentSpread to MaxSpread minus this value while the camera sits at its local
    /// origin.
    /// </summary>
    [SerializeField][Tooltip("The weapon will subtracted its spread when crouching by this much.")]
    public float SpreadWhileCrouch;

    [SerializeField][Tooltip("The amount of time it takes for the gun to reload.")]
    public float ReloadTime;

    [SerializeField][Tooltip("The amount of time it takes for the gun to reload.")]
    public float ReloadAnimationTime;

    [SerializeField][Tooltip("Flair on primary fire.")]
    public GameObject Flair;

    [SerializeField][Tooltip("The amount of different animations for attacking.")]
    public int AttackAnimations;

    [Header("Secondary")]
    [SerializeField][Tooltip("Does the weapon have a Secondary Fire?")]
    public bool SecondaryFire;

    [SerializeField][Tooltip("Allow the weapon to use both attacks at once.")]
    public bool SecondaryCoFire;

    [SerializeField]
    public DamageProfile SecondaryDamageProfile;

    /// <summary>
    /// Delay before EndSecondaryCooldown clears the secondary cooldown that AttemptFire sets.
    /// </summary>
    [SerializeField][Tooltip("Secondary fire cooldown.")]
    public float SecondarySpeed;

    /// <summary>
    /// Set by FireSecondary on release only, not by AttemptFire; zero or less skips it.
    /// </summary>
    [SerializeField][Tooltip("Secondary fire lock down.")]
    public float SecondaryLockDown;

    /// <summary>
    /// Offline delay before FireSecondary runs after AttemptFire accepts a secondary shot.
    /// </summary>
    [SerializeField][Tooltip("Secondary fire lock down.")]
    public float SecondaryPickUp;

    [SerializeField][Tooltip("Secondary Projectile.")]
    public GameObject SecondaryProjectile;

    [SerializeField][Tooltip("Flair on secondary fire.")]
    public GameObject SecondaryFlair;

    [Header("Weapon Punch")]
    [SerializeField][Tooltip("Does this weapon have a weapon punch.")]
    public bool HasWeaponPunch;

    [SerializeField][Tooltip("How much damage does the weapon punch do.")]
    public int WeaponPunchDamage;

    [SerializeField][Tooltip("This cooldown on the weapon punch.")]
    public float WeaponPunchCooldown;

    [SerializeField][Tooltip("How long is the weapon punch animation?")]
    public float WeaponPunchLockDown;

    [Header("Audio")]
    public AudioClip OutOfAmmo;
    public AudioClip PullTrigger;
    public AudioClip secondaryAudioClip;
    /// <summary>
    /// Each flag is set when an action starts and cleared by a matching Invoke callback, so its
    /// timing depends entirely on the delays above.
    /// </summary>
    protected bool _cooldown;
    protected bool _punchCooldown;
    protected bool _lockDown;
    protected bool _secondaryCooldown;
    protected bool _secondaryLockDown;
    protected bool _weaponPunchLockDown;

    [Header("Other properties.")]
    [SerializeField][Tooltip("The amount of rounds before the gun needs to reload.")]
    public int Rounds;

    [SerializeField][Tooltip("The amount of rounds before the gun needs to reload.")]
    public int MaxRounds;

    [SerializeField][Tooltip("The type of ammo this gun uses.")]
    public AmmoTypes AmmoType;

    [SerializeField][Tooltip("The Icon displayed on the display.")]
    public Sprite Icon;

    [Header("Animations")]
    [SerializeField][Tooltip("Where the flair spawns.")]
    public Transform FlairSpawn;

    [SerializeField][Tooltip("How long the flair is alive before it is deleted.")]
    public float FlairLifetime;
    [NonSerialized][HideInInspector]
    public Animator Animator;

    [NonSerialized][HideInInspector]
    public float CurrentSpread;

    [Header("Script Variables")]
    [SerializeField][Tooltip("Used for weapon punch, don't change.")]
    public LayerMask LayerMask;

    [SerializeField][Tooltip("The arms that handle the animations for this weapon.")]
    public GameObject Arms;

    [SerializeField][Tooltip("The minimum emissive.")]
    [ColorUsage(true, true)]
    public Color MinimumEmissive;

    [SerializeField][Tooltip("The maximum emissive.")]
    [ColorUsage(true, true)]
    public Color MaximumEmissive;

    [SerializeField][Tooltip("The light of which intensity is increased with Emissive.")]
    public Light GlowEmissive;

    [Header("IK")]
    public Transform IKFocus;
    public CCDIK IK;
    public CCDIK IKRight;
    public Transform Hand;
    protected UserCombat _userCombat;
    protected Renderer _renderer;
    protected AudioSource _audio;
    /// <summary>
    /// Plain alias for AmmoLeft, which is the count every fire path decrements; Rounds is not
    /// touched here.
    /// </summary>
    public int Ammo
    {
        get => AmmoLeft;
        set => AmmoLeft = value;
    }
    /// <summary>
    /// Charge steps of the secondary fire. Offline the value lives in _secondaryChangeUp; when
    /// networked the getter reads SecondaryChargeUp while the setter writes
    /// NetworkSecondaryChargeUp on UserNetworking.
    /// </summary>
    public int SecondaryChangeUp
    {
        get
        {
            if (!MultiplayerManager.Networking) return _secondaryChangeUp;
            return GetComponentInParent<UserNetworking>().SecondaryChargeUp;
        }
        protected set
        {
            if (MultiplayerManager.Networking) GetComponentInParent<UserNetworking>().NetworkSecondaryChargeUp = value;
            else _secondaryChangeUp = value;
        }
    }
    
    [Space(20)]
    [Header("Weapon Specific Variables:")]


    [SerializeField]
    public bool UseAmmo;

    [SerializeField]
    public int AmmoLeft;

    /// <summary>
    /// EndEmissiveSlider runs before _renderer is cached, which is why that method looks the
    /// Renderer up itself; Arms must carry an Animator.
    /// </summary>
    void Start()
    {
        EndEmissiveSlider();
        Animator = Arms.GetComponent<Animator>();
        _userCombat = GetComponentInParent<UserCombat>();
        _renderer = GetComponent<Renderer>();
        _audio = GetComponent<AudioSource>();
    }

    void Update()
    {
        // Remote copies of a player return here, so only the local player drives the animator, IK
        // and secondary release.
        if (MultiplayerManager.Networking)
            if (!GetComponentInParent<UserNetworking>().isLocalPlayer)
                return;

        if (!UserCombat.Singleton.CharacterAnimation.Animator) return;
        UserCombat.Singleton.CharacterAnimation.Animator.SetFloat(FireSpeed, FireAnimationSpeedMultiplier);
        if (_userCombat)
        {
            // A new IK profile is submitted every frame that this weapon updates.
            _userCombat.ArmIK.Add(new ArmIKProfile
            {
                Author = this,
                Focus = IKFocus,
                Priority = 0
            });
        }

        // Releasing the secondary key with a charge built up fires the charged shot. When
        // networked, ammo drops here and the release flag is set before the command is sent.
        if (!Input.GetKey(KeyBind.SecondaryFire) && SecondaryChangeUp > 0)
        {
            if (MultiplayerManager.Networking)
            {
                var networking = GetComponentInParent<UserNetworking>();
                networking.NetworkReleaseSecondary = true;
                Ammo--;
                networking.CallCmdFireSecondary();
            }
            else FireSecondary();
        }

        // Spread is forced to MaxSpread minus SpreadWhileCrouch in this state, and DecreaseSpread
        // also returns early in it.
        if (_userCombat.Camera.transform.localPosition == Vector3.zero)
        {
            CurrentSpread = MaxSpread - SpreadWhileCrouch;
        }
    }

    /// <summary>
    /// Applies the same gates as AttemptFire but changes no state, so callers can test before
    /// firing. With UseAmmo on and no ammo, it returns false whether or not a lockdown is active.
    /// </summary>
    public bool CheckFire(bool secondary = false)
    {
        if (MultiplayerManager.Networking)
            if (!GetComponentInParent<UserNetworking>().isLocalPlayer)
                return false;

        if (UseAmmo && Ammo <= 0 && !_lockDown && !_secondaryLockDown)
            return false;

        return (!secondary && !_cooldown && !_secondaryLockDown && !_lockDown && !_weaponPunchLockDown) ||
               (secondary && !_secondaryCooldown && !_secondaryLockDown && !_lockDown && !_weaponPunchLockDown);
    }

    public void PlayClog()
    {
        _audio.clip = OutOfAmmo;
        _audio.Play();
    }

    public void PlayTrigger()
    {
        _audio.clip = PullTrigger;
        _audio.Play();
    }

    /// <summary>
    /// Starts a punch and schedules four callbacks: the cooldown ends after WeaponPunchCooldown,
    /// the animation and lockdown both end after WeaponPunchLockDown, and the hit itself lands 0.25
    /// s in.
    /// </summary>
    public void WeaponPunch()
    {
        // When networked this passes on any client instance, not only the local player.
        if (MultiplayerManager.Networking)
            if (!GetComponentInParent<UserNetworking>().isClient)
                return;

        if (!HasWeaponPunch || _punchCooldown || _weaponPunchLockDown) return;
        // A punch cannot start during either firing animation.
        if (_userCombat.CharacterAnimation.IsFiring || _userCombat.CharacterAnimation.IsFiringSecondary) return;

        _weaponPunchLockDown = true;
        _punchCooldown = true;
        if (MultiplayerManager.Networking)
            GetComponentInParent<UserNetworking>().CallCmdStartWeaponPunch();
        else _userCombat.CharacterAnimation.StartWeaponPunch();

        Invoke(nameof(EndPunchCooldown), WeaponPunchCooldown);
        Invoke(nameof(EndWeaponPunchAnimation), WeaponPunchLockDown);
        Invoke(nameof(EndWeaponPunch), WeaponPunchLockDown);
        Invoke(nameof(InitialWeaponPunch), 0.25f);
    }

    /// <summary>
    /// Eases spread back one step and stops the fire animation; a camera at its local origin skips
    /// both.
    /// </summary>
    public virtual void DecreaseSpread()
    {
        if (!_userCombat) return;

        // Throws only while the weapon is active in the hierarchy.
        if (_userCombat.CharacterAnimation == null && gameObject.activeInHierarchy)
            throw new Exception($"No animator on the arms of {gameObject.name}.");

        if (GetComponentInParent<Camera>().transform.localPosition == Vector3.zero) return;
        if (CurrentSpread > 0)
        {
            // Each call removes the step a shot adds, MaxSpread / MaxSpreadAfter, e.g. 6 / 3 = 2. It
            // can go below zero once; the next call resets it to 0.
            CurrentSpread -= MaxSpread / MaxSpreadAfter;
        }
        else
        {
            CurrentSpread = 0;
        }
        if (MultiplayerManager.Networking) UserCombat.Networking.CallCmdStopFire();
        else _userCombat.CharacterAnimation.StopFiring();
    }

    /// <summary>
    /// Spawns the primary or secondary flair as a child so it follows the weapon. The guard checks
    /// Flair alone, so a secondary flair also needs Flair assigned.
    /// </summary>
    protected void PlayFlair(bool secondary)
    {
        if (!Flair) return;
        var instantiate = Instantiate(secondary ? SecondaryFlair : Flair, FlairSpawn.position, FlairSpawn.rotation);
        instantiate.transform.SetParent(transform);

        // The particles start 0.05 s later, together with every other ParticleSystem under the
        // weapon.
        Invoke(nameof(InternalPlayFlair), 0.05f);
        Destroy(instantiate, FlairLifetime);
    }
    void InternalPlayFlair()
    {
        // Clears any other pending call, so several flairs spawned within the 0.05 s play in one
        // pass.
        CancelInvoke(nameof(InternalPlayFlair));
        foreach (var flair in GetComponentsInChildren<ParticleSystem>()) flair.Play();
    }

    void EndWeaponPunchAnimation()
    {
        if (MultiplayerManager.Networking)
            GetComponentInParent<UserNetworking>().CallCmdStopWeaponPunch();
        else _userCombat.CharacterAnimation.EndWeaponPunch();
    }

    void InitialWeaponPunch()
    {
        if (MultiplayerManager.Networking)
            GetComponentInParent<UserNetworking>().CallCmdFireWeaponPunch();
        else FireWeaponPunch();
    }

    protected void EndCooldown()
    {
        _cooldown = false;
    }

    protected void EndSecondaryCooldown()
    {
        _secondaryCooldown = false;
    }

    /// <summary>
    /// Also ends the secondary fire animation, so it follows the release lockdown rather than the
    /// cooldown.
    /// </summary>
    void EndSecondaryLockDown()
    {
        _userCombat.CharacterAnimation.EndSecondaryFire();
        _secondaryLockDown = false;
    }

    protected void EndLockDown()
    {
        _lockDown = false;
    }

    void EndPunchCooldown()
    {
        _punchCooldown = false;
    }

    void EndWeaponPunch()
    {
        _weaponPunchLockDown = false;
    }

    /// <summary>
    /// Punch hit: when networked only the server applies it. A 1.5-unit ray from the camera damages
    /// the root EntityHealth it finds.
    /// </summary>
    public void FireWeaponPunch()
    {
        if (MultiplayerManager.Networking)
            if (!GetComponentInParent<UserNetworking>().isServer)
                return;

        if (!Physics.Raycast(UserCombat.Singleton.Camera.transform.position, UserCombat.Singleton.Camera.transform.forward,
                out var hitInfo, 1.5f, LayerMask)) return;

        var entityHealth = hitInfo.transform.root.GetComponent<EntityHealth>();
        if (!entityHealth) return;

        entityHealth.Damage(WeaponPunchDamage);
        // Only roots with StromlingAnimations are stunned and pushed; those roots also need a
        // NavMeshAgent.
        if (hitInfo.transform.root.GetComponent<StromlingAnimations>() == null) return;

        var root = hitInfo.transform.root;
        root.GetComponent<StromlingAnimations>().Stun();
        // Moves the agent one unit along the weapon's negative forward axis.
        root.GetComponent<NavMeshAgent>().Move(-transform.forward);
    }

    /// <summary>
    /// Returns true when a shot was accepted. The primary cooldown is always set, the primary
    /// lockdown only when LockDown is above zero, and the secondary path sets only its cooldown.
    /// </summary>
    public virtual bool AttemptFire(bool secondary = false)
    {
        if (MultiplayerManager.Networking)
            if (!GetComponentInParent<UserNetworking>().isLocalPlayer)
                return false;

        if (UseAmmo && Ammo <= 0 && !_lockDown && !_secondaryLockDown)
            return false;

        if (!secondary)
        {
            if (_cooldown || _secondaryLockDown || _lockDown || _weaponPunchLockDown) return false;
            _cooldown = true;
            if (LockDown > 0)
            {
                _lockDown = true;
                Invoke(nameof(EndLockDown), LockDown);
            }
            Invoke(nameof(EndCooldown), Speed);
            if (MultiplayerManager.Networking)
            {
                UserCombat.Networking.CallCmdFirePrimary();
                // Ammo is spent here when networked because FirePrimary on the server skips its
                // own decrement in that mode.
                Ammo--;
            }
            else
            {
                Invoke(nameof(FirePrimary), PickUp);
            }
        }
        else
        {
            if (_secondaryCooldown || _secondaryLockDown || _lockDown || _weaponPunchLockDown) return false;
            _secondaryCooldown = true;
            Invoke(nameof(EndSecondaryCooldown), SecondarySpeed);
            if (MultiplayerManager.Networking)
            {
                UserCombat.Networking.CallCmdFireSecondary();
                Ammo--;
            }
            else Invoke(nameof(FireSecondary), SecondaryPickUp);
        }

        return true;
    }

    public virtual void FirePrimary()
    {
        // When networked, only the server instance resolves the shot.
        if (MultiplayerManager.Networking)
            if (!GetComponentInParent<UserNetworking>().isServer)
                return;

        EmissiveSlider();
        PlayFlair(false);

        if (!MultiplayerManager.Networking) Ammo -= 1;

        if (!UserCombat.Singleton) return;
        // Random Euler offsets of up to ±CurrentSpread degrees on each axis; the same vector is
        // applied to the projectile so it flies along the ray.
        var spread = new Vector3(UnityEngine.Random.Range(-CurrentSpread, CurrentSpread),
            UnityEngine.Random.Range(-CurrentSpread, CurrentSpread), UnityEngine.Random.Range(-CurrentSpread, CurrentSpread));
        // RotationFace is turned to the camera plus spread and serves only to give the ray its
        // direction.
        var rotationFace = GetComponentInParent<UserCombat>().RotationFace;
        rotationFace.rotation = UserCombat.Singleton.Camera.transform.rotation;
        rotationFace.Rotate(spread);

        // The bool result is ignored; a miss leaves hitInfo.transform null, which is tested next.
        Physics.Raycast(UserCombat.Singleton.Camera.transform.position, rotationFace.forward,
            out var hitInfo, PrimaryDamageProfile.MaxRange, LayerMask);

        if (hitInfo.transform != null)
        {
            var entityHealth = hitInfo.transform.root.gameObject.GetComponent<EntityHealth>();

            // Hits on the shooter's own root deal no damage.
            if (entityHealth != null && entityHealth.gameObject != transform.root.gameObject)
            {
                // t = distance / MaxRange runs from 0 at the camera to 1 at MaxRange, so damage
                // falls from full to FalloffRate less. For example, Damage 20, FalloffRate 0.5,
                // MaxRange 20 and distance 10 give t 0.5 and 15 damage.
                var damage = PrimaryDamageProfile.DamageDropOff
                    ? Mathf.Lerp(PrimaryDamageProfile.Damage, PrimaryDamageProfile.Damage - PrimaryDamageProfile.Damage * PrimaryDamageProfile.FalloffRate,
                        Vector3.Distance(hitInfo.point, UserCombat.Singleton.Camera.transform.position) / PrimaryDamageProfile.MaxRange)
                    : PrimaryDamageProfile.Damage;

                // Colliders tagged Head take double damage.
                entityHealth.Damage(damage * (hitInfo.transform.CompareTag("Head") ? 2 : 1));
                var enemy = entityHealth.GetComponent<Enemy>();
                if (enemy) enemy.OffendingObject = UserCombat.Player;
            }
            // The hit effect appears on any surface struck, entity or not, and is removed after
            // 2.5 s.
            var effect = Instantiate(
                PrimaryDamageProfile.EffectOnHit,
                hitInfo.point,
                Quaternion.identity
            );
            Destroy(effect, 2.5f);
            effect.GetComponentInChildren<ParticleSystem>().Play();
        }

        // A projectile is launched whether or not the ray hit anything.
        var newProjectile = Instantiate(
            Projectile,
            UserCombat.Singleton.Camera.transform.position,
            UserCombat.Singleton.Camera.transform.rotation
        );
        newProjectile.transform.Rotate(spread);

        if (CurrentSpread < MaxSpread) /*If the spread is less than the maximum, increase it.*/
        {
            CurrentSpread += MaxSpread / MaxSpreadAfter;
        }

        // Force is forward × 10 × ProjectileSpeed, for example 30 for a speed of 3.
        newProjectile.GetComponent<Rigidbody>().AddForce(newProjectile.transform.forward * 10 * ProjectileSpeed);
        // Without a UserCombat parent the method returns before the network spawn and the 0.75 s
        // Destroy.
        if (GetComponentInParent<UserCombat>() == null) return;

        if(MultiplayerManager.Networking)
            NetworkServer.Spawn(newProjectile);
        Destroy(newProjectile, 0.75f);
    }

    private int _secondaryChangeUp = 0;
    /// <summary>
    /// Charge at which FireSecondary releases on its own.
    /// </summary>
    public int SecondaryChangeUpMax = 10;
    /// <summary>
    /// Each call that does not release adds one charge step and uses one round. It releases on a
    /// charge of exactly SecondaryChangeUpMax, one round left, or the secondary key not held.
    /// </summary>
    public virtual void FireSecondary()
    {
        // Starts the charge sound only when it is not already playing, so repeated charging calls
        // do not restart it.
        if (!_audio.isPlaying || _audio.clip != secondaryAudioClip)
        {
            _audio.clip = secondaryAudioClip;
            _audio.Play();
        }
        if (SecondaryChangeUp == SecondaryChangeUpMax || Ammo == 1 || !Input.GetKey(KeyBind.SecondaryFire))
        {
            _audio.Stop();
            EmissiveSlider();

            PlayFlair(true);
            // The charged shot is aimed straight along the camera and has no spread.
            Physics.Raycast(UserCombat.Singleton.Camera.transform.position, UserCombat.Singleton.Camera.transform.forward,
                out var hitInfo, SecondaryDamageProfile.MaxRange, LayerMask);

            if (hitInfo.transform)
            {
                var entityHealth = hitInfo.transform.root.gameObject.GetComponent<EntityHealth>();

                if (entityHealth && entityHealth.gameObject != transform.root.gameObject)
                {
                    // The float cast keeps the charge ratio fractional. For example, Damage 40 at
                    // charge 5 of 10 gives 40 × 0.5 + 5 = 25, full charge gives 45, and zero
                    // charge gives 5.
                    var damage = SecondaryDamageProfile.Damage * ((float)SecondaryChangeUp / SecondaryChangeUpMax) + 5;
                    entityHealth.Damage(damage * (hitInfo.transform.CompareTag("Head") ? 2 : 1));
                    var enemy = entityHealth.GetComponent<Enemy>();
                    if (enemy) enemy.OffendingObject = UserCombat.Player;
                }
                var effect = Instantiate(
                    SecondaryDamageProfile.EffectOnHit,
                    hitInfo.point,
                    Quaternion.identity
                );
                Destroy(effect, 2.5f);
                effect.GetComponentInChildren<ParticleSystem>().Play();
            }

            var newProjectile = Instantiate(
                SecondaryProjectile,
                UserCombat.Singleton.Camera.transform.position,
                UserCombat.Singleton.Camera.transform.rotation
            );

            var forward = newProjectile.transform.forward;
            newProjectile.GetComponent<Rigidbody>().AddForce(forward * 10 * ProjectileSpeed);
            if (MultiplayerManager.Networking)
            {
                // Without UserNetworking this returns before the charge reset and the lockdown.
                if (GetComponentInParent<UserNetworking>() == null) return;
                GetComponentInParent<UserNetworking>().NetworkReleaseSecondary = false;
                NetworkServer.Spawn(newProjectile);
            }
            else
            {
                Ammo -= 1;
            }
            Destroy(newProjectile, 0.75f);
            
            // The charge resets before the optional release lockdown starts.
            SecondaryChangeUp = 0;
            if (SecondaryLockDown <= 0) return;
            _secondaryLockDown = true;
            Invoke(nameof(EndSecondaryLockDown), SecondaryLockDown);
        }
        else
        {
            Ammo -= 1;
            SecondaryChangeUp++;
        }
    }

    /// <summary>
    /// Flashes the glow: a Lerp at t 0 gives MaximumEmissive, the light is set to 1, and
    /// EndEmissiveSlider restores it after 0.1 s.
    /// </summary>
    protected virtual void EmissiveSlider()
    {
        if (!_renderer) return;
        if (!GlowEmissive) return;
        _renderer.material.SetColor(EmissiveColor, Color.Lerp(MaximumEmissive, MinimumEmissive, 0));
        GlowEmissive.intensity = 1;
        Invoke(nameof(EndEmissiveSlider), 0.1f);
    }

    protected virtual void EndEmissiveSlider()
    {
        if (GetComponent<Renderer>() == null) return;
        // A Lerp at t 1 gives MinimumEmissive, the resting colour.
        GetComponent<Renderer>().material.SetColor(EmissiveColor, Color.Lerp(MaximumEmissive, MinimumEmissive, 1));
        if (GlowEmissive) GlowEmissive.intensity = 0;

    }

    /// <summary>
    /// Empty hook that subclasses may override.
    /// </summary>
    public virtual void EndPrimary()
    {
    }

    public virtual void EndSecondary()
    {
        // Stops only the charge sound, so an out-of-ammo or trigger clip still playing is left
        // alone.
        if(!_audio) return;
        if (_audio.clip == secondaryAudioClip)
            _audio.Stop();
    }
}
