/*
 * Destructible barrel that keeps a static list of live barrels and, when destroyed, damages every
 * EntityHealth within ExplosiveRadius. Damage falls linearly from full at the centre to zero at
 * the edge: radius 10, Damage 50 and distance 4 give 50 × 6/10 = 30.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosiveBarrel : Destructible
{
    public static readonly List<ExplosiveBarrel> ExplosiveBarrels = new List<ExplosiveBarrel>();
    
    public float ExplosiveRadius;
    public float Damage;
    
    protected override void Start()
    {
        base.Start();
        ExplosiveBarrels.Add(this);
    }

    // A barrel unloaded with its scene leaves the list too, or a Mech would keep aiming at it.
    private void OnDestroy()
    {
        ExplosiveBarrels.Remove(this);
    }

    /// <summary>
    /// base.OnDestructed is not called, so a barrel drops no pickups and plays no destroyed sound.
    /// </summary>
    protected override void OnDestructed()
    {
        ExplosiveBarrels.Remove(this);

        foreach (var entityHealth in FindObjectsOfType<EntityHealth>())
        {
            var distance = Vector3.Distance(transform.position, entityHealth.transform.position);
            
            if (distance > ExplosiveRadius)
            {
                continue;
            }
            
            entityHealth.Damage(Damage * ((ExplosiveRadius - distance) / ExplosiveRadius));
        }

        foreach (var obj in Objects)
        {
            Destroy(obj.gameObject, 2f);
        }
    }
}
