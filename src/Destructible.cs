/*
 * Breaks an object apart once its EntityHealth reaches zero, checked every frame in Update. On
 * that frame OnDestructed spawns a health pickup and each ammo pickup and plays the destroyed
 * sound. With DetachObjects, each entry in Objects is then activated, optionally scheduled for
 * destruction, pushed away from FaceObject and unparented, and ToDestroy entries are destroyed.
 * The component then removes itself, so the break runs once. Subclasses extend Start and
 * OnDestructed.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Destructible : EntityBase
{
    [Header("Detach Objects")]
    public bool        DetachObjects;
    public Transform   FaceObject;
    public Transform[] Objects;
    [FormerlySerializedAs("Destroy")] public Transform[] ToDestroy;
    [Tooltip("Send the objects detached flying away when detached.")]
    public float Force;
    [Tooltip("Leave at 0 for object to not be destroyed after time.")]
    public float DestroyTime;
    
    EntityHealth _health;
    
    protected virtual void Start()
    {
        // Requires an EntityHealth on the same object, since Update reads it every frame.
        _health = GetComponent<EntityHealth>();
    }

    void Update()
    {
        if (_health.Health <= 0f)
        {
            OnDestructed();
            
            // Without DetachObjects only OnDestructed runs; Objects and ToDestroy are left
            // untouched.
            if (!DetachObjects)
            {
                Destroy(this);
                return;
            }
            
            if (FaceObject)
            {
                foreach (var obj in Objects)
                {
                    // The obj != transform check keeps this object itself from being put on the
                    // timer when it is listed in Objects.
                    if (DestroyTime > 0f && obj != transform)
                    {
                        Destroy(obj.gameObject, DestroyTime);
                    }

                    obj.gameObject.SetActive(true);
                    
                    // FaceObject is turned toward each piece in turn, so its forward points at
                    // that piece and the push of Force × 500 sends the piece away along that line.
                    FaceObject.LookAt(obj);

                    if (obj.GetComponent<Rigidbody>() != null)
                    {
                        obj.GetComponent<Rigidbody>().AddForce(FaceObject.forward * Force * 500f);
                    }
                    
                    // Only direct children are unparented; deeper pieces move with their parents.
                    if (obj.parent == transform)
                    {
                        obj.parent = null;
                    }
                }
            }
            else
            {
                foreach (var obj in Objects)
                {
                    if (DestroyTime > 0f && obj != transform)
                    {
                        Destroy(obj.gameObject, DestroyTime);
                    }

                    obj.gameObject.SetActive(true);
                    
                    if (obj.parent == transform)
                    {
                        obj.parent = null;
                    }
                }
            }

            foreach (var obj2 in ToDestroy)
            {
                Destroy(obj2.gameObject);
            }
            
            Destroy(this);
        }
    }

    protected virtual void OnDestructed()
    {
        // The health pickup appears half a unit above the object.
        Instantiate(Smashable.HealthPickup,transform.position + Vector3.up * 0.5f, transform.rotation);        

        foreach (var ammoPickup in Smashable.AmmoPickups)
        {
            // Without a FaceObject the drops get no push, as the detached parts get none; every ammo
            // prefab needs a Rigidbody.
            Instantiate(ammoPickup, transform.position, transform.rotation).GetComponent<Rigidbody>().AddForce((FaceObject ? FaceObject.forward : Vector3.zero) * Force * 100f);
        }
        
        PlayFromCollection("Destroyed", AudioPriority.Normal, true);
    }
}
