using UnityEngine;

/// <summary>
/// Counts enemy kills made while the shotgun is the selected weapon, after the shotgun pickup; completes at exactly 20.
/// </summary>
public class ShotgunMaster : Challenge {
    public uint Kills;

    public override void OnComplete() {
        Complete = true;
        ChallengeDisplay.DisplayCompleteChallenge("Shotgun Master", "You have smashed 20 enemies with the shotgun!");
    }

    public override string[] DisplayInfo() {
        return new[] {
            "Shotgun Master",
            Complete ? "Complete" : $"Smash {20 - Kills} more enemies with the shotgun."
        };
    }

    /// <summary>
    /// Starts inactive, unlike SmasherChallenge.
    /// </summary>
    public override void OnLoaded() {
        IsActive = false;
    }

    [ChallengeTrigger("ShotgunPickup")]
    public void OnShotgunPickupTrigger() {
        IsActive = true;
    }

    [ChallengeTrigger("EnemyKill")]
    public void OnKillTrigger() {
        // Kills count only once the shotgun pickup has switched it on.
        if (!IsActive || UserCombat.Singleton.SelectedWeapon.WeaponType != Weapon.WeaponEnum.Shotgun) {
            return;
        }

        Kills += 1;

        // Only the 20th kill completes it; later kills push Kills past 20 without firing
        // OnComplete again.
        if (Kills != 20) {
            return;
        }

        OnComplete();
    }
}
