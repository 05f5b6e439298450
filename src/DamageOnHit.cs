/*
 * Applies hit damage from a trigger collider, set up through Init from a DamageProfile with an
 * optional damage override. Init records the profile and the start position that drop-off is
 * measured from, so it has to run before a hit with drop-off turned on. On entering a trigger the
 * object plays a hit effect on targets or static objects, scales its damage by distance travelled
 * and passes the hit object's root to Damage. With DamageOnStay, staying inside a trigger also
 * deals the full amount each physics step. Damage skips the offender, pushes rigidbodies, reduces
 * health, enrages enemies and can destroy this object.
 */
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Serializable so a profile can be edited inline in the inspector as a field of another component.
/// </summary>
[System.Serializable]
public class DamageProfile
{
    [SerializeField, Tooltip("The amount of damage to apply to the target upon a successful hit.")]
    public float Damage;
    [Tooltip("Destroy on impact?"), SerializeField]
    public bool DestroyOnHit;
    [Tooltip("Damage per tick?"), SerializeField]
    public bool DamageOnStay;
    [SerializeField]
    public bool MechImpact;
    [SerializeField, Tooltip("Does this damage have damage drop-off? The damage drawn off depends on the weapons max range variable.")] public bool DamageDropOff;
    /// <summary>
    /// Fraction of the damage removed at MaxRange when DamageDropOff is on: 0.5 halves it, and 1
    /// brings it to zero, which OnTriggerEnter then raises to 1.
    /// </summary>
    [SerializeField] public float FalloffRate;
    [Tooltip("The maximum range of the weapon, if this range is breached, no damage will be applied."), SerializeField] public float MaxRange;
    [Tooltip("GameObject with a child particle effect system that plays when something is hit."), SerializeField]
    public GameObject EffectOnHit;
}


public class DamageOnHit : MonoBehaviour
{
    [SerializeField] private float _damage;

    [SerializeField] private bool _destroyOnHit;
    [SerializeField] private bool _damageOnStay;
    [SerializeField, FormerlySerializedAs("MechImpact")] private bool _mechImpact;
    /// <summary>
    /// Init does not set this, so only the serialized value applies.
    /// </summary>
    [SerializeField] private bool _stromlingImpact;
    [SerializeField] private bool _damageDropOff;
    [SerializeField] private                          float       _maxRange;
    /// <summary>
    /// Set by Init to the position at that moment; the drop-off distance is measured from here.
    /// </summary>
    [SerializeField] private                          Vector3     _startingPos;
    [SerializeField] private                          GameObject  _effectOnHit;
    private                                           GameObject  _offender;
    private                                           DamageProfile _damageProfile;

    /// <summary>
    /// The override replaces only the damage amount; every other setting still comes from the
    /// profile.
    /// </summary>
    public            void Init(GameObject offender, DamageProfile damageProfile, float damageOverride)
    {
        Init(offender,damageProfile);
        
        _damage = damageOverride;
    }
    public            void Init(GameObject offender, DamageProfile damageProfile)
    {
        _damageProfile         = damageProfile;
        _damage                = damageProfile.Damage;
        _effectOnHit           = damageProfile.EffectOnHit;
        _destroyOnHit          = damageProfile.DestroyOnHit;
        _damageOnStay          = damageProfile.DamageOnStay;
        _damageDropOff         = damageProfile.DamageDropOff;
        _maxRange              = damageProfile.MaxRange;
        _mechImpact            = damageProfile.MechImpact;

        _startingPos = transform.position;
        _offender = offender;
    }

    private void OnTriggerEnter(Collider other)
    {
        // A shield removes this object before any effect or damage is applied.
        if (other.CompareTag("Shield"))
        {
            print("Hit Shield!");
            Destroy(gameObject);

            return;
        }
        
        // Handle effect
        if (other.CompareTag("Target") || other.gameObject.isStatic)
        {
            if (_effectOnHit != null)
            {
                // The effect is parented to the hit object so it follows it and is removed after
                // 2.5 seconds; the prefab needs a ParticleSystem on itself or on a child.
                GameObject go = Instantiate(_effectOnHit, transform.position, transform.rotation);
                go.transform.parent = other.transform;
                Destroy(go, 2.5f);
                go.GetComponentInChildren<ParticleSystem>().Play();
            }
        }

        // With drop-off, the ratio is distance travelled over MaxRange, 0 at the start and 1 at
        // MaxRange. Example: damage 20, rate 0.5, range 10, distance 5 gives Lerp(20, 10, 0.5) =
        // 15. The undropped damage is put back after the hit, so later hits start from it again.
        var damage = _damage;
        _damage = _damageDropOff ? Mathf.Lerp(_damage, _damage - (_damage * _damageProfile.FalloffRate), Vector3.Distance(transform.position, _startingPos) / _maxRange) : _damage;

        // Past MaxRange with drop-off, or when the result is zero or negative, the hit deals 1.
        // With range 10 and 12 units travelled, the damage is 1 whatever the lerp gave.
        if ((Vector3.Distance(transform.position, _startingPos) > _maxRange && _damageDropOff) || _damage <= 0)
        {
            _damage = 1;
        }

// Handle damage
        Damage(other.transform.root.gameObject);
        _damage = damage;
    }
    
    
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Shield"))
        {
            print("Hit Shield!");
            Destroy(gameObject);

            return;
        }
        
        // Stay damage has no drop-off and no minimum of 1; it uses the stored amount on every
        // physics step of the overlap.
        if (_damageOnStay)
        {
            Damage(other.transform.root.gameObject);
        }
    }

    private void Damage(GameObject other)
    {
        // Hits on the object passed to Init as offender are ignored.
        if (other == _offender)
        {
            return;
        }


        if (other.CompareTag("Player") && other.GetComponent<FirstPersonController>() != null)
        {
            other.GetComponent<FirstPersonController>().Flying = false;
        }

        // A fixed push of 250 along this object's forward, using the default force mode.
        if (!other.gameObject.isStatic && other.GetComponent<Rigidbody>() != null)
        {
            print("Adding force");
            other.GetComponent<Rigidbody>().AddForce(transform.forward * 250);
        }

        if (other.GetComponent<EntityHealth>() != null)
        {
            Debug.Log($"Dealing {_damage} to {other.name}");
            other.GetComponent<EntityHealth>().Damage(_damage);
            
            var enemy = other.GetComponent<Enemy>();

            if (enemy != null)
            {
                // The enemy is pointed at the offender, so it reacts to whoever fired rather than
                // to this object.
                enemy.Enraged = true;
                enemy.OffendingObject = _offender;
                enemy.EndEnraged();
            }
               

            if (_stromlingImpact)
            {
                var stromling = other.GetComponentInChildren<StromlingAnimations>();

                if (stromling != null)
                {
                    stromling.Stun();
                }
            }
            
            if (_mechImpact)
            {
                var damageable = other.GetComponent<IDamage>();

                damageable?.Damage(_damage);
            }

            // Here destroy-on-hit applies only to targets with EntityHealth; the check below
            // covers static objects.
            if (_destroyOnHit)
            {
                Destroy(gameObject);
            }
        }

        if (other.gameObject.isStatic && _destroyOnHit)
        {
            Destroy(gameObject);
        }
    }
}
