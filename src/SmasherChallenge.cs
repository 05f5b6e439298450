/*
 * A challenge that is active from the moment it loads, counts every EnemyKill trigger and
 * completes on exactly the twentieth.
 */
using UnityEngine;

public class SmasherChallenge : Challenge {
    public uint Kills;

    public override void OnComplete() {
        Complete = true;
        ChallengeDisplay.DisplayCompleteChallenge("Smashed", "You have smashed 20 enemies!");
    }

    public override string[] DisplayInfo() {
        return new[] {
            "Smasher",
            Complete ? "Complete" : $"Smash {20 - Kills} more enemies."
        };
    }

    public override void OnLoaded() {
        IsActive = true;
    }

    [ChallengeTrigger("EnemyKill")]
    public void OnKillTrigger() {
        Kills += 1;

        // The test is equality with 20, so kills after the twentieth do not call OnComplete again.
        if (Kills != 20) {
            return;
        }
        
        OnComplete();
    }
}
