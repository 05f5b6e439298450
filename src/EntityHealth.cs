using UnityEngine;

/// <summary>
/// Health and armour of anything that can be hurt. Armour takes a hit first and negative damage
/// heals. Enemies and destructibles watch Health themselves; a player's death is called from here.
/// </summary>
public class EntityHealth : MonoBehaviour
{
    public float MaxHealth = 100;
    /// <summary>
    /// Current health. Saves, upgrades and finishers write it directly, so nothing clamps it.
    /// </summary>
    public float _health = 100;
    public float MaxArmor;
    public float Armor;
    /// <summary>
    /// While set, Damage changes nothing, e.g. the player during a finisher.
    /// </summary>
    public bool Immune;

    private bool _dead;

    public float Health => _health;

    /// <summary>
    /// Records the hit on the object's Smashable (it may sit on a child), whose break-apart uses
    /// them, then applies the damage.
    /// </summary>
    public void Damage(float damage, bool critical, Vector3 direction)
    {
        var smashable = GetComponentInChildren<Smashable>();
        if (smashable)
        {
            smashable.HeadShot = critical;
            smashable.DestructiveFocusDirection = direction;
        }

        Damage(damage);
    }

    /// <summary>
    /// A positive hit drains armour first and the rest lowers health, then the object's IDamage
    /// hears of the whole hit. A negative amount heals.
    /// </summary>
    public void Damage(float damage)
    {
        if (Immune) return;

        if (damage <= 0)
        {
            _health -= damage;
            return;
        }

        var absorbed = Mathf.Min(Armor, damage);
        Armor -= absorbed;
        _health -= damage - absorbed;
        GetComponent<IDamage>()?.Damage(damage);

        // Only a player dies from here, and only once.
        if (_health > 0 || _dead) return;
        var player = GetComponent<UserCombat>();
        if (!player) return;
        _dead = true;
        player.Death();
    }
}
