/*
 * Heals a Player-tagged collider that has EntityHealth by passing HealthToAdd as negative damage,
 * then destroys the pickup.
 */
using UnityEngine;

public class HealthPickup : MonoBehaviour
{
    public float HealthToAdd;
    
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        var health = other.GetComponent<EntityHealth>();

        if (health == null)
        {
            return;
        }

        health.Damage(-HealthToAdd);
        Destroy(gameObject);
    }
}
