/*
 * Offers a pickup prompt while the local player is within 1.5 units and not switching weapons.
 * Accepting it tops up ammo on an arsenal weapon of the same type, capped at its MaxRounds, or
 * else adds that type's GameSaver.Weapons entry and switches to it; the pickup object is destroyed
 * in both cases.
 */
using UnityEngine;

public class WeaponPickup : MonoBehaviour
{
    public Weapon.WeaponEnum Weapon;

    void Update()
    {
        var player = UserCombat.Player;
        if (!player) return;
        if (!UserCombat.SwitchingWeapon && Vector3.Distance(transform.position, player.transform.position) <= 1.5f)
        {
            HelpText.Add(new Prompt
            {
                Author = this,
                Text = $"Press {KeyBind.Interaction} to pick up.",
                Callback = () =>
                {
                    if (Weapon == global::Weapon.WeaponEnum.Shotgun)
                        Challenges.InvokeTrigger("ShotgunPickup");
                    
                    // Unity defers destruction to the end of the frame, so the rest of this
                    // callback still runs.
                    Destroy(gameObject);
                    HelpText.Remove(this);
                    var singleton = UserCombat.Singleton;
                    foreach (var weapon in singleton.Arsenal)
                    {
                        if (weapon.WeaponType != Weapon) continue;

                        // Adds the stored entry's MaxRounds: 20 left plus 30 against a cap of 40
                        // gives 40.
                        weapon.AmmoLeft += GameSaver.Weapons[Weapon].MaxRounds;
                        if (weapon.AmmoLeft > weapon.MaxRounds)
                        {
                            weapon.AmmoLeft = weapon.MaxRounds;
                        }

                        return;
                    }

                    singleton.Arsenal.Add(GameSaver.Weapons[Weapon]);
                    singleton.SwitchWeapon(singleton.Arsenal.Count - 1);
                    HelpText.Remove(this);
                }
            });
        }
        else HelpText.Remove(this);
    }
}
