/*
 * Runs a player's weapon handling each frame: choosing the active weapon from Arsenal, primary and
 * secondary fire, melee, a grenade on a cooldown, weapon switching, upgrades, damage feedback and
 * death. Update first lets CheckWeaponStatus swap away from an empty weapon, then reads input. In
 * multiplayer the fire state is sent through UserNetworking commands; otherwise it goes straight
 * to CharacterAnimation. A switch takes two steps: SwitchWeapon starts the animation and sets the
 * static SwitchingWeapon flag, and InternalSwitchWeapon finishes it one second later. EntityBase
 * supplies named audio collections played on one of three sources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mirror;
using UnityEngine;

/// <summary>
/// Controls the player's weapons and combat-related actions.
/// </summary>
public class UserCombat : EntityBase, IDamage {
    /// <summary>
    /// The weapons available to the player.
    /// </summary>
    [Tooltip("The weapons available to the player.")]
    [SerializeField] public List<Weapon> Arsenal = new List<Weapon>();
    /// <summary>
    /// Crosshair pixels added per unit of the weapon's current spread, on top of a 64-pixel base.
    /// </summary>
    [SerializeField] float _crossHairStep;
    /// <summary>
    /// Gives the position, rotation and throw direction for grenades.
    /// </summary>
    [SerializeField] Transform _grenadeSpawn;
    [SerializeField] Animator _minifigureAnimator;

    [HideInInspector]
    public ArmIK ArmIK = new ArmIK();

    [SerializeField]
    [Header("Weapons")]
    public Sniper Sniper;
    [SerializeField] public Shotgun Shotgun;
    [SerializeField] public Weapon Rifle;
    [SerializeField] public Weapon MechRifle;
    public static Animator MinifigureAnimator;
    /// <summary>
    /// Grenade readiness from 0 to 1, and a grenade can only be thrown at 1. It is static, so a
    /// partial recharge carries into the next scene, and Start resumes counting it.
    /// </summary>
    public static float SpecialCooldown = 1;

    public static bool SwitchingWeapon;
    public static Upgrade UpgradeObject;
    public static UserNetworking Networking;
    public static GameObject Player;
    public static Vector3 Spawn;

    /// <summary>
    /// Index to select when the delayed InternalSwitchWeapon runs.
    /// </summary>
    private int _newWeapon;
    private int _selectedWeaponIndex;
    private bool _selectedWithNoAmmo;
    private enum UpgradeEnum { Health, Ammo, Speed }
    /// <summary>
    /// The upgrade station's choices, by the int Upgrade takes: 0 Health, 1 Ammo, 2 Speed.
    /// </summary>
    public static class Upgrades {
        public const int Health = 0;
        public const int Ammo = 1;
        public const int Speed = 2;
    }
    private CameraShake _cameraShake;

    [HideInInspector]
    public RectTransform Cross;
    private Coroutine _routineRef;
    [HideInInspector]
    public FirstPersonController Controller;
    [HideInInspector]
    public Camera Camera;
    [HideInInspector]
    public CapsuleCollider Collider;
    [HideInInspector]
    public EntityHealth Health;
    [HideInInspector]
    public CharacterController CharacterController;
    [HideInInspector]
    public bool HideWeapon;
    [HideInInspector]
    public CharacterAnimation CharacterAnimation;

    public GameObject HUD;
    public Transform RotationFace;
    public static UserCombat Singleton;

    /// <summary>
    /// In multiplayer the index is read back from UserNetworking, and each write also goes to its
    /// networked copy. The local field is written in both modes.
    /// </summary>
    public int SelectedWeaponIndex {
        get {
            if (!MultiplayerManager.Networking) {
                return _selectedWeaponIndex;
            }

            return GetComponent<UserNetworking>().SelectedWeaponIndex;
        }

        set {
            if (MultiplayerManager.Networking) {
                GetComponent<UserNetworking>().NetworkSelectedWeaponIndex = value;
            }

            _selectedWeaponIndex = value;
        }
    }
    
    /// <summary>
    /// Returns the player's currently selected weapon.
    /// </summary>
    /// <value>Weapon</value>
    public Weapon SelectedWeapon {
        get {
            // Both bounds matter: the index is -1 when the arsenal was empty at start, and it can
            // point past the end when weapons are taken from the list.
            if (SelectedWeaponIndex <= Arsenal.Count - 1 && SelectedWeaponIndex != -1) {
                return Arsenal[SelectedWeaponIndex];
            }

            return null;
        }
    }
    
    private void Start() {
        Camera = GetComponentInChildren<Camera>();
        Controller = GetComponent<FirstPersonController>();
        Health = GetComponent<EntityHealth>();
        CharacterController = GetComponent<CharacterController>();
        CharacterAnimation = GetComponent<CharacterAnimation>();
        _cameraShake = GetComponentInChildren<CameraShake>();
        // -1 marks an empty arsenal, which SelectedWeapon treats as no weapon.
        _selectedWeaponIndex = Arsenal.Count > 0 ? 0 : -1;

        if (MultiplayerManager.Networking) {
            // On remote copies of other players, the camera, audio listener and controller are
            // turned off, the tag is cleared, and Start returns before any of the static fields
            // below are set.
            if (!GetComponent<UserNetworking>().isLocalPlayer) {
                Camera.enabled = false;
                GetComponentInChildren<AudioListener>().enabled = false;
                Controller.enabled = false;
                tag = "Untagged";
                return;
            }

            Networking = GetComponent<UserNetworking>();
        }

        Collider = GetComponent<CapsuleCollider>();
        Cross = GameObject.FindGameObjectWithTag("CrossHair").GetComponent<RectTransform>();
        Player = GameObject.FindGameObjectWithTag("Player");
        Singleton = this;
        // A weapon switch or a grenade recharge under way when the last scene closed lost its invoke with it.
        SwitchingWeapon = false;
        if (SpecialCooldown < 1) InvokeRepeating("CountSpecialCooldown", 0, 0.05f);

        MinifigureAnimator = _minifigureAnimator;
        Spawn = Player.transform.position;
        GameObject.FindGameObjectWithTag("SceneManager").SetActive(true);
        
        // The FOV setting is read with invariant culture as a 0 to 1 fraction, so 0.5 gives a 50
        // degree view.
        GetComponentInChildren<Camera>().fieldOfView = Mathf.Lerp(40f, 60f, float.Parse(GameSettings.GetSetting("FOV"), CultureInfo.InvariantCulture));
        GameGraphics.ReadSettings();
    }
    
    /// <summary>
    /// Updates the players current behaviour.
    /// </summary>
    private void Update() {
        if (Input.GetKeyDown(KeyCode.F11)) {
            FreeCam.Enabled = true;
            return;
        }

        if (!SelectedWeapon) {
            return;
        }
        // This runs before the local-player check, so remote copies still keep their animation
        // targets in step. A true result means a switch was handled, and the rest of the frame is
        // skipped.
        if (CheckWeaponStatus()) {
            return;
        }

        if (MultiplayerManager.Networking && !GetComponent<UserNetworking>().isLocalPlayer) {
            return;
        }

        if (Input.GetKeyDown(KeyCode.F7)) {
            GameSaves.SaveGame();
        }

        if (Input.GetKeyDown(KeyCode.F8)) {
            GameSaves.LoadGame();
        }

        if (Input.GetKeyDown(KeyCode.F2)) {
            Screenshot.TakeScreenshot(Camera, false, 3840, 2160);
        }

        // A tolerance test stands in for equality because the cooldown is summed from float steps.
        if (Input.GetKeyDown(KeyCode.G) && Math.Abs(SpecialCooldown - 1) < 0.01f) {
            Grenade();
            SpecialCooldown = 0;
            InvokeRepeating("CountSpecialCooldown", 0, 0.05f);
        }

        // A hidden weapon is disabled, but the grenade and the hotkeys above still work.
        SelectedWeapon.enabled = !HideWeapon;

        if (HideWeapon) {
            return;
        }

        if (SwitchingWeapon) {
            return;
        }


        if (Input.GetKeyDown(KeyCode.Alpha1) && Arsenal.Count >= 1) {
            SwitchWeapon(0);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2) && Arsenal.Count >= 2) {
            SwitchWeapon(1);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3) && Arsenal.Count >= 3) {
            SwitchWeapon(2);
        }

        // The capsule halves when crouching and its centre drops by a quarter, so its bottom stays
        // at -0.5 in both cases.
        Collider.height = Controller.IsCrouching ? 0.5f : 1f;
        Collider.center = new Vector3(0, Controller.IsCrouching ? -0.25f : 0, 0);
        
        if (Input.GetKeyDown(KeyBind.Melee)) {
            SelectedWeapon.WeaponPunch();
        }
        else {
            // Weapons that use no ammo fire whatever their count. An empty weapon only stops both
            // fire animations, in the else branch below.
            if (SelectedWeapon.Ammo > 0 || !SelectedWeapon.UseAmmo) {
                // Holding secondary fire asks CheckFire(true) and then goes through
                // InternalSecondaryFire. Releasing it ends secondary fire whenever the weapon has
                // one.
                if (Input.GetKey(KeyBind.SecondaryFire) && SelectedWeapon.SecondaryFire) {
                    if (SelectedWeapon.CheckFire(true)) {
                        if (MultiplayerManager.Networking) {
                            Networking.CallCmdStartSecondaryFire();
                        }
                        else {
                            CharacterAnimation.StartSecondaryFire();
                        }

                        InternalSecondaryFire();
                    }
                }
                else {
                    if (SelectedWeapon.SecondaryFire) {
                        if (MultiplayerManager.Networking) {
                            Networking.CallCmdStopSecondaryFire();
                        }
                        else {
                            CharacterAnimation.EndSecondaryFire();
                        }

                        SelectedWeapon.EndSecondary();
                    }
                }

                // Primary fire runs when primary is held and secondary is not in use, or whenever
                // SecondaryCoFire lets both run at once. Only the fire animation starts here;
                // AttemptFire is called from InternalFire.
                if ((Input.GetKey(KeyBind.PrimaryFire) &&
                     (!Input.GetKey(KeyBind.SecondaryFire) || !SelectedWeapon.SecondaryFire)) ||
                    (SelectedWeapon.SecondaryCoFire && Input.GetKey(KeyBind.PrimaryFire))) {
                    if (SelectedWeapon.CheckFire()) {
                        if (MultiplayerManager.Networking) {
                            Networking.CallCmdStartFire();
                        }
                        else {
                            CharacterAnimation.ConfirmFire();
                            CharacterAnimation.StartFiring();
                        }
                    }
                }
                else {
                    // Released fire lets the spread shrink back, which also narrows the crosshair
                    // in FixedUpdate.
                    SelectedWeapon.DecreaseSpread();

                    if (MultiplayerManager.Networking) {
                        Networking.CallCmdStopFire();
                    }
                    else {
                        CharacterAnimation.StopFiring();
                    }

                    SelectedWeapon.EndPrimary();
                }
            }
            else {
                if (MultiplayerManager.Networking) {
                    Networking.CallCmdStopFire();
                    Networking.CallCmdStopSecondaryFire();
                }
                else {
                    CharacterAnimation.StopFiring();
                    CharacterAnimation.EndSecondaryFire();
                }
            }
        }
    }

    private void FixedUpdate() {
        if (MultiplayerManager.Networking && !GetComponent<UserNetworking>().isLocalPlayer) {
            return;
        }

        if (!SelectedWeapon) {
            Cross.sizeDelta = Vector2.zero;
            return;
        }
        
        // For example, a spread of 2 with a step of 8 gives an 80 by 80 crosshair.
        Cross.sizeDelta = new Vector2(64 + SelectedWeapon.CurrentSpread * _crossHairStep,
            64 + SelectedWeapon.CurrentSpread * _crossHairStep);
    }

    /// <summary>
    /// Checks if the currently selected weapon has the necessary ammo and if not switches over to another weapon.
    /// </summary>
    /// <returns></returns>
    private bool CheckWeaponStatus() {
        if (SelectedWeapon.Ammo == 0) {
            if (Input.GetKeyDown(KeyBind.PrimaryFire) || Input.GetKeyDown(KeyBind.SecondaryFire)) {
                SelectedWeapon.PlayClog();
            }
        }

        // The animation rig is pointed at the selected weapon's animator and IK targets every
        // frame, so it follows any switch.
        CharacterAnimation.Animator = SelectedWeapon.Animator;
        CharacterAnimation.IK = SelectedWeapon.IK;
        CharacterAnimation.IKRight = SelectedWeapon.IKRight;
        CharacterAnimation.Hand = SelectedWeapon.Hand;

        // The _selectedWithNoAmmo flag lets a weapon chosen while empty stay selected instead of
        // being switched away from every frame, until it is refilled; a switch under way is not asked for again.
        if (SelectedWeapon.Ammo > 0) _selectedWithNoAmmo = false;
        if (SelectedWeapon.Ammo > 0 || !SelectedWeapon.UseAmmo || _selectedWithNoAmmo || SwitchingWeapon) {
            return false;
        }

        bool changed = false;

        // The first choice is the first weapon that uses ammo and still has some. Weapons that use
        // no ammo are skipped here and only taken as the fallback below.
        for (int i = 0; i < Arsenal.Count; i++) {
            Weapon fetchedWeapon = Arsenal[i];

            if (!fetchedWeapon.UseAmmo || fetchedWeapon.Ammo <= 0) {
                continue;
            }

            SwitchWeapon(i);
            changed = true;
            break;
        }

        if (!changed) {
            // Kept as if chosen while empty, so input isn't skipped every frame with nothing to switch to.
            _selectedWithNoAmmo = true;
            for (int i = 0; i < Arsenal.Count; i++) {
                if (!Arsenal[i].UseAmmo) {
                    SwitchWeapon(i);
                    break;
                }
            }
        }
        
        // Firing is stopped after any switch attempt, including when no weapon could be chosen.
        if (MultiplayerManager.Networking) {
            Networking.CallCmdStopFire();
        }
        else {
            CharacterAnimation.StopFiring();
        }

        return true;
    }

    /// <summary>
    /// Instantiates a grenade integrating the basic throwing functionality.
    /// </summary>
    private void Grenade() {
        // The prefab is looked up by name in the GameSaver template table, pushed with a force of
        // 500 along the spawn's forward, and destroyed after 30 seconds.
        GameObject grenade = Instantiate(GameSaver.TemplatesName["Grenade"], _grenadeSpawn.position, _grenadeSpawn.rotation);
        Rigidbody grenadeRb = grenade.GetComponent<Rigidbody>();
        grenadeRb.AddForce(_grenadeSpawn.forward * 500);
        Destroy(grenade, 30);
    }

    /// <summary>
    /// Calls the AttemptFire related to the users currently selected weapon.
    /// </summary>
    public void InternalFire() {
        if (MultiplayerManager.Networking && !GetComponent<UserNetworking>().isLocalPlayer) {
            return;
        }

        // A near-zero time scale counts as paused, and no shot is taken.
        if (Math.Abs(Time.timeScale) < 0.01f) {
            return;
        }

        // Primary must still be held when this is called, so a release in between means no shot.
        if (Input.GetKey(KeyBind.PrimaryFire)) {
            SelectedWeapon.AttemptFire();
        }
    }

    private void InternalSecondaryFire() {
        if (MultiplayerManager.Networking && !GetComponent<UserNetworking>().isLocalPlayer) {
            return;
        }

        if (Math.Abs(Time.timeScale) < 0.01f) {
            return;
        }

        if (Input.GetKey(KeyBind.SecondaryFire)) {
            SelectedWeapon.AttemptFire(true);
        }
    }

    /// <summary>
    /// Passes off the switch to an internal invokable.
    /// </summary>
    /// <param name="weapon">New weapon index</param>
    public void SwitchWeapon(int weapon) {
        // Selecting the weapon that is already selected does nothing, so no animation or delay
        // starts.
        if (weapon == SelectedWeaponIndex) {
            return;
        }

        CharacterAnimation.SwitchWeapon();
        _newWeapon = weapon;
        SwitchingWeapon = true;
        // The one-second delay gives the switch animation time to play before InternalSwitchWeapon
        // changes the index. SwitchingWeapon blocks weapon input until then.
        Invoke("InternalSwitchWeapon", 1);
    }

    private void EndSecondaryFire() {
        CharacterAnimation.EndSecondaryFire();
        SelectedWeapon.EndSecondary();
    }

    private void CountSpecialCooldown() {
        // This is called every 0.05 seconds, so 100 steps of 0.01 take about 5 seconds from 0 to
        // 1. The tolerance check then snaps the value to exactly 1 and stops the repeat.
        SpecialCooldown += 0.01f;

        if (Math.Abs(SpecialCooldown - 1) < 0.01f) {
            SpecialCooldown = 1;
            CancelInvoke("CountSpecialCooldown");
        }
    }

    /// <summary>
    /// Internal invokable that switches the weapon.
    /// </summary>
    private void InternalSwitchWeapon() {
        // The flag is cleared first, so weapon input resumes once the switch lands.
        SwitchingWeapon = false;

        if (SelectedWeapon) {
            print("Old:" + SelectedWeapon.gameObject.name);
            SelectedWeapon.Arms.SetActive(false);
            ArmIK.Remove(SelectedWeapon);

            // A mech gun is dropped from the arsenal once it is switched away from. Indices of
            // later weapons shift down by one, and a later _newWeapon shifts with them.
            if (SelectedWeapon.WeaponType == Weapon.WeaponEnum.MechGun) {
                // For example, with a mech gun at index 1 and a switch to index 2, the target
                // becomes 1 once the mech gun is removed.
                if (_newWeapon > SelectedWeaponIndex) _newWeapon--;
                Arsenal.Remove(SelectedWeapon);
            }
        }

        SelectedWeaponIndex = _newWeapon;
        // A weapon chosen while empty is marked, so CheckWeaponStatus leaves it selected instead
        // of switching away at once.
        _selectedWithNoAmmo = SelectedWeapon.Ammo <= 0;

        print("New:" + SelectedWeapon.gameObject.name);

        SelectedWeapon.Arms.SetActive(true);
    }
    
    /// <summary>
    /// Prepares the dead player for ragdoll.
    /// </summary>
    public void Death() {
        // In multiplayer the death is passed to the command, and this object is not destroyed
        // here.
        if (MultiplayerManager.Networking) {
            GetComponent<UserNetworking>().CallCmdDeath();
            return;
        }
        else {
            Debug.Log("Death!");
            // In single player the camera is detached and given a collider and a rigidbody. Its
            // children are destroyed, it is placed half a unit above the body, and it takes the
            // Player tag before the player object is destroyed.
            GameObject camera = Camera.gameObject;
            camera.tag = "Player";
            camera.transform.parent = null;
            camera.AddComponent<BoxCollider>();
            camera.AddComponent<Rigidbody>();

            foreach (Transform p in camera.GetComponentsInChildren<Transform>()) {
                if (p == camera.transform) {
                    continue;
                }
            
                Destroy(p.gameObject);
            }
        
            camera.transform.position = transform.position + Vector3.up * 0.5f;
        }
        
        Destroy(gameObject);
    }

    public void Upgrade(int type) {
        // The int maps by position: 0 Health, 1 Ammo, 2 Speed.
        UpgradeEnum upgradeEnum = (UpgradeEnum)type;

        switch (upgradeEnum) {
            case UpgradeEnum.Health:
                // Raises the maximum health by 50 and refills health to the new maximum.
                GetComponent<EntityHealth>().MaxHealth += 50;
                GetComponent<EntityHealth>()._health = GetComponent<EntityHealth>().MaxHealth;
                break;
            case UpgradeEnum.Ammo:
                foreach (Weapon w in Arsenal) {
                    // Each weapon's capacity grows by half, rounded down, and is refilled, so 25
                    // rounds become 37.
                    w.MaxRounds = Mathf.FloorToInt(w.MaxRounds * 1.5f);
                    w.AmmoLeft = w.MaxRounds;
                }

                break;
            case UpgradeEnum.Speed:
                // Walking and running speed go up by a quarter; 2 becomes 2.5, and 4 becomes 5.
                Controller.RaiseSpeed(1.25f);
                break;
        }

        // The upgrade object is released and destroyed after any choice, including an int outside
        // 0 to 2, which matches no case.
        UpgradeObject.StopUsing();
        Destroy(UpgradeObject.gameObject);
    }

    /// <summary>
    /// Sends damage reports to the damage indicator and camera shake.
    /// </summary>
    /// <param name="damage"></param>
    public void Damage(float damage) {
        HealthIndicator.Critical();

        // A running shake is stopped so that shakes from several hits don't stack. Coroutines are
        // only started while the object is active.
        if (_routineRef != null && gameObject.activeSelf) {
            StopCoroutine(_routineRef);
        }

        if (gameObject.activeSelf) {
            // Shake strength is the damage divided by 1000, so 250 damage gives 0.25.
            _routineRef = StartCoroutine(_cameraShake.Shake(0.15f, (float)(damage / 1000d), 0.1f));
        }
    }
}

/// <summary>
/// Allows for the handling of audio on the object.
/// </summary>
[RequireComponent(typeof(EntityHealth), typeof(AudioSource), typeof(AudioVolume))]
public class EntityBase : MonoBehaviour {
    [Header("Audio")]
    public AudioSource AudioSource;
    public AudioSource PrioritySource;
    public AudioSource HeadSource;

    public enum AudioPriority {
        Normal,
        Priority,
        Head
    }

    [Serializable]
    public class EntityInfo {
        [Serializable]
        public class AudioCollectionInfo {
            public string CollectionName;
            public AudioClip[] Clips;
            /// <summary>
            /// Cursor for sequential playback, kept for each collection.
            /// </summary>
            [HideInInspector] public uint Current;
        }

        public AudioCollectionInfo[] AudioCollections;
    }

    public EntityInfo Info;

    /// <summary>
    /// Plays a clip from a given collection.
    /// </summary>
    /// <param name="collectionName">Name of collection</param>
    /// <param name="priority">Which AudioSource should play the clip</param>
    /// <param name="random">Plays it sequentially unless it's random</param>
    public void PlayFromCollection(string collectionName, AudioPriority priority = AudioPriority.Normal, bool random = false) {
        // Every collection whose name matches, ignoring case under the current culture, is played
        // in turn on the chosen source. A missing source ends the whole call.
        foreach (EntityInfo.AudioCollectionInfo collection in Info.AudioCollections) {
            if (!string.Equals(collection.CollectionName, collectionName, StringComparison.CurrentCultureIgnoreCase)) {
                continue;
            }

            // The sequential cursor wraps to 0 once it reaches the clip count, so with 3 clips the
            // order is 0, 1, 2, then 0 again.
            if (collection.Current == collection.Clips.Length) {
                collection.Current = 0;
            }

            AudioSource sourceUsed = null;
            switch (priority) {
                case AudioPriority.Normal:
                    sourceUsed = AudioSource;
                    break;
                case AudioPriority.Priority:
                    sourceUsed = PrioritySource;
                    break;
                case AudioPriority.Head:
                    sourceUsed = HeadSource;
                    break;
            }

            if (!sourceUsed) {
                return;
            }

            // Random play picks any index below the clip count and leaves the cursor unchanged.
            // Sequential play uses the cursor and then moves it on by one.
            sourceUsed.clip = collection.Clips[random ? (uint)UnityEngine.Random.Range(0, collection.Clips.Length) : collection.Current++];
            sourceUsed.Play();
        }
    }
}
