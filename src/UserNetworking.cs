using Mirror;
using UnityEngine;

/// <summary>
/// The player's network component. Mirror's weaver would make the Network* setters of the
/// [SyncVar] fields and the CallCmd* senders of the [Command]s; they are written out here, and each
/// command runs at once on the host, doing what the offline branch beside its caller does.
/// </summary>
public class UserNetworking : NetworkBehaviour
{
    public int SelectedWeaponIndex;
    public int SecondaryChargeUp;
    /// <summary>
    /// Set while a charged secondary shot is being released rather than charged.
    /// </summary>
    public bool ReleaseSecondary;

    public int NetworkSelectedWeaponIndex { set => SelectedWeaponIndex = value; }
    public int NetworkSecondaryChargeUp { set => SecondaryChargeUp = value; }
    public bool NetworkReleaseSecondary { set => ReleaseSecondary = value; }

    private UserCombat _userCombat;

    private void Awake()
    {
        _userCombat = GetComponent<UserCombat>();
    }

    public void CallCmdStartFire()
    {
        _userCombat.CharacterAnimation.ConfirmFire();
        _userCombat.CharacterAnimation.StartFiring();
    }

    public void CallCmdStopFire() => _userCombat.CharacterAnimation.StopFiring();

    public void CallCmdStartSecondaryFire() => _userCombat.CharacterAnimation.StartSecondaryFire();

    public void CallCmdStopSecondaryFire() => _userCombat.CharacterAnimation.EndSecondaryFire();

    public void CallCmdFirePrimary()
    {
        var weapon = _userCombat.SelectedWeapon;
        weapon.Invoke(nameof(Weapon.FirePrimary), weapon.PickUp);
    }

    /// <summary>
    /// A release fires the charged shot at once (Weapon.Update); a charge step waits
    /// SecondaryPickUp (Weapon.AttemptFire).
    /// </summary>
    public void CallCmdFireSecondary()
    {
        var weapon = _userCombat.SelectedWeapon;
        if (ReleaseSecondary) weapon.FireSecondary();
        else weapon.Invoke(nameof(Weapon.FireSecondary), weapon.SecondaryPickUp);
    }

    public void CallCmdStartWeaponPunch() => _userCombat.CharacterAnimation.StartWeaponPunch();

    public void CallCmdStopWeaponPunch() => _userCombat.CharacterAnimation.EndWeaponPunch();

    public void CallCmdFireWeaponPunch() => _userCombat.SelectedWeapon.FireWeaponPunch();

    /// <summary>
    /// The camera falls as the ragdoll and the player is destroyed, as UserCombat.Death does offline.
    /// </summary>
    public void CallCmdDeath()
    {
        Debug.Log("Death!");
        var camera = _userCombat.Camera.gameObject;
        camera.tag = "Player";
        camera.transform.parent = null;
        camera.AddComponent<BoxCollider>();
        camera.AddComponent<Rigidbody>();
        foreach (var part in camera.GetComponentsInChildren<Transform>())
        {
            if (part != camera.transform) Destroy(part.gameObject);
        }

        camera.transform.position = transform.position + Vector3.up * 0.5f;
        Destroy(gameObject);
    }
}
