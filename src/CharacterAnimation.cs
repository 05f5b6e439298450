using RootMotion.FinalIK;
using UnityEngine;

/// <summary>
/// Drives the selected weapon's arms: the Animator's parameters for firing, switching and the
/// weapon punch, and the arm IK aimed at the highest-priority ArmIK profile.
/// </summary>
public class CharacterAnimation : MonoBehaviour
{
    static readonly int Fire = Animator.StringToHash("Fire");
    static readonly int Firing = Animator.StringToHash("Firing");
    static readonly int SecondaryFiring = Animator.StringToHash("SecondaryFiring");
    static readonly int Switch = Animator.StringToHash("SwitchWeapon");
    static readonly int WeaponPunch = Animator.StringToHash("WeaponPunch");

    /// <summary>
    /// The selected weapon's arms; UserCombat sets these four every frame.
    /// </summary>
    [HideInInspector] public Animator Animator;
    [HideInInspector] public CCDIK IK;
    [HideInInspector] public CCDIK IKRight;
    [HideInInspector] public Transform Hand;

    [HideInInspector] public bool IsFiring;
    [HideInInspector] public bool IsFiringSecondary;

    private UserCombat _userCombat;

    private void Awake()
    {
        _userCombat = GetComponent<UserCombat>();
    }

    private void Update()
    {
        // IK reaches for the focus of the highest-priority request; IKRight holds the weapon's Hand.
        if (IK) IK.solver.target = _userCombat.ArmIK.Highest?.Focus;
        if (IKRight) IKRight.solver.target = Hand;
    }

    /// <summary>
    /// Plays the fire clip and fires the shot, which in Unity the clip's event did.
    /// </summary>
    public void ConfirmFire()
    {
        if (Animator) Animator.SetTrigger(Fire);
        _userCombat.InternalFire();
    }

    public void StartFiring()
    {
        IsFiring = true;
        SetBool(Firing, true);
    }

    public void StopFiring()
    {
        IsFiring = false;
        SetBool(Firing, false);
    }

    public void StartSecondaryFire()
    {
        IsFiringSecondary = true;
        SetBool(SecondaryFiring, true);
    }

    public void EndSecondaryFire()
    {
        IsFiringSecondary = false;
        SetBool(SecondaryFiring, false);
    }

    /// <summary>
    /// Puts the current arms away; UserCombat shows the new ones a second later.
    /// </summary>
    public void SwitchWeapon()
    {
        if (Animator) Animator.SetTrigger(Switch);
    }

    public void StartWeaponPunch() => SetBool(WeaponPunch, true);

    public void EndWeaponPunch() => SetBool(WeaponPunch, false);

    private void SetBool(int id, bool value)
    {
        if (Animator) Animator.SetBool(id, value);
    }
}
