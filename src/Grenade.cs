using UnityEngine;

public class Grenade : MonoBehaviour
{
    public string TargetTag;
    public float ExplosiveRadius;
    public float Damage;
    private void Start()
    {
        // Stop the particle system in the children until the explosion
        GetComponentInChildren<ParticleSystem>().Stop();
    }

    // When something collides with the grenade
    private void OnTriggerEnter(Collider other)
    {
        // Skip if it isn't our target or static
        if(!other.CompareTag(TargetTag) && !other.gameObject.isStatic)
            return;
        
        // Deal damage to everything within the explosive radius
        foreach(var entityHealth in FindObjectsOfType<EntityHealth>())
        {
            // Damage falls off linearly with distance: with radius 10, an entity 4 away takes 60%
            // of Damage, and at 10 or more it takes nothing.
            var distance = Vector3.Distance(entityHealth.transform.position, transform.position);
            if(distance < ExplosiveRadius)
                entityHealth.Damage(Damage * ((ExplosiveRadius - distance) / ExplosiveRadius));
        }
        
        // Destroy the Grenade Barrier
        var particleSystem = GetComponentInChildren<ParticleSystem>();
        if(particleSystem != null)
        {
            particleSystem.Play();
            // Detached so the effect keeps playing after the grenade is destroyed, then it is
            // removed 3 seconds later.
            particleSystem.transform.parent = null;
            Destroy(particleSystem.gameObject, 3f);
        }
        Destroy(gameObject);
    }
    
}
