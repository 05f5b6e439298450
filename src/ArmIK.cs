using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The targets asked of the player's arm IK, one per author; CharacterAnimation aims at the one
/// with the highest priority.
/// </summary>
public class ArmIK
{
    private readonly List<ArmIKProfile> _profiles = new List<ArmIKProfile>();

    /// <summary>
    /// The profile with the highest Priority (the earliest added among equals), or null when none
    /// is registered.
    /// </summary>
    public ArmIKProfile? Highest
        => _profiles.Count == 0 ? (ArmIKProfile?)null : _profiles.OrderByDescending(x => x.Priority).First();

    /// <summary>
    /// Replaces the author's previous profile, so re-adding every frame keeps one.
    /// </summary>
    public void Add(ArmIKProfile profile)
    {
        Remove(profile.Author);
        _profiles.Add(profile);
    }

    public void Remove(MonoBehaviour author)
    {
        _profiles.RemoveAll(x => x.Author == author);
    }
}
