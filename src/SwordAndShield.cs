using UnityEngine;

/// <summary>
/// The player's sword and shield; a blocking shield cuts Stromling melee hits to a quarter.
/// </summary>
public class SwordAndShield : MonoBehaviour
{
    /// <summary>
    /// True while the secondary-fire key is held and this component is enabled.
    /// </summary>
    public bool IsBlocking => enabled && Input.GetKey(KeyBind.SecondaryFire);
}
