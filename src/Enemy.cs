using System.Collections.Generic;
using DigitalRuby.LightningBolt;
using UnityEngine;

public class Enemy : EntityBase
{
    [Header("Enemy Info")]
    public EnemyType EnemyType;
    public Transform Head;
    public bool Enraged { protected get; set; }
    public GameObject OffendingObject { protected get; set; }
    public static readonly List<Enemy> Enemies = new List<Enemy>();

    public virtual void EndEnraged()
    {
        
    }

    protected void SpawnLightning(float madness)
    {
        // Adds this enemy to the static list once, including calls in the first 60 frames.
        if (!Enemies.Contains(this)) Enemies.Add(this);
        // No sound or bolt during the first 60 frames.
        if (Time.frameCount < 60)
            return;
        PlayFromCollection("Lightning", AudioPriority.Head, false);
        var lightning = Instantiate(GameSaver.TemplatesName["Lightning"], transform.position, transform.rotation);
        lightning.GetComponent<LightningBoltScript>().ChaosFactor = madness;
        // The bolt object is removed after half a second.
        Destroy(lightning, 0.5f);
    }

    // A destroyed enemy leaves the list, also when its scene is unloaded.
    private void OnDestroy() => Enemies.Remove(this);
}
