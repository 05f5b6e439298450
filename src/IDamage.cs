using UnityEngine;

/// <summary>
/// Applies to all objects within the game which are, at some point, intended to be attacked.
/// This type has an implicit requirement attached to it which is that all objects which implement
/// this interface should also maintain some notion of their health.
/// </summary>
public interface IDamage
{
    
    /// <summary>
    /// Deplete the health of the object being attacked.
    /// </summary>
    /// <param name="damage">Amount of damage</param>
    void Damage(float damage);
}
