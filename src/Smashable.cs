/*
 * Base class for breakable objects. Other code sets HeadShot and DestructiveFocusDirection, and
 * Parts holds the debris. DropPickups spawns one health pickup worth 20 to 29 health, then a
 * random number of ammo or armor pickups. The extra pickups are thrown with a random sideways push
 * and an upward push. Every pickup is destroyed after 10 s.
 */
using System.Linq;
using Mirror;
using UnityEngine;

public class Smashable : MonoBehaviour
{
    [HideInInspector]
    public bool HeadShot;
    [HideInInspector]
    public Vector3 DestructiveFocusDirection;

    [Header("Smashable")]
    public GameObject Parts;

    public static GameObject HealthPickup => GameSaver.TemplatesName["HealthPickup"];
    public static GameObject ArmorPickup => GameSaver.TemplatesName["ArmorPickup"];
    /// <summary>
    /// Builds a new array on each access.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<GameObject> AmmoPickups => new[]
    {
        GameSaver.TemplatesName["LaserAmmoPickup"],
        GameSaver.TemplatesName["ShotgunAmmoPickup"],
        GameSaver.TemplatesName["SniperAmmoPickup"]
    };


    public void DropPickups(int rate)
    {

        var spawnedHP = Instantiate(HealthPickup, transform.position + Vector3.up * 0.5f, transform.rotation);
        spawnedHP.GetComponent<HealthPickup>().HealthToAdd = Random.Range(20, 30);
        Destroy(spawnedHP, 10);
        // The upper bound is drawn again on every pass, so the loop stops at the first pass whose
        // draw is not above i. It never runs more than rate times.
        for (int i = 0; i < Random.Range(0, rate + 1); i++)
        {
            int rand = Random.Range(0, 4);
            GameObject ammoPickup = rand switch
            {
                0 => AmmoPickups.ToArray()[0],
                1 => AmmoPickups.ToArray()[1],
                2 => ArmorPickup,
                3 => AmmoPickups.ToArray()[2],
                _ => null
            };
            
            if (ammoPickup == null) return;

            var tTransform = transform;
            var spawnedAmmo = Instantiate(ammoPickup, tTransform.position + Vector3.up * 0.5f, tTransform.rotation);
            Destroy(spawnedAmmo, 10);
            var rigid = spawnedAmmo.GetComponent<Rigidbody>();
            // A pickup without a Rigidbody ends the whole drop loop rather than only skipping its
            // push.
            if (rigid == null) return;
            rigid.AddForce(Random.insideUnitSphere.normalized * 80);
            rigid.AddForce(Vector3.up * 100);
        }
    }

    public virtual void Smash()
    {
        
    }
}
