/*
 * A Weapon that fires eight pellets per primary shot, each with its own random deviation, a
 * spawned projectile and a raycast that deals the damage. FixedUpdate sets the crosshair spread
 * from OverrideCrossHairSpread, scaled by the player's walking or running state, while FirePrimary
 * scales CoreSpread the same way for the real pellet deviation. After the pellets it spawns one
 * FlyingRound object and uses one unit of Ammo. DecreaseSpread only stops the firing animation,
 * through the network command when MultiplayerManager.Networking is set.
 */
using UnityEngine;

public class Shotgun : Weapon {
    public float CoreSpread;
    public float OverrideCrossHairSpread;
    public GameObject FlyingRound;
    public Transform FlyingRoundSpawn;

    private void FixedUpdate() {
        if (!UserCombat.Player) {
            return;
        }

        // Walking is tested before running, so if both are true the factor is 1.5, and standing
        // gives 1; for example, a value of 4 gives 8 while running.
        CurrentSpread = OverrideCrossHairSpread *
                        (UserCombat.Singleton.Controller.IsWalking ? 1.5f :
                            UserCombat.Singleton.Controller.IsRunning ? 2f : 1);
    }

    int _steps = 0;

    public override void FirePrimary() {
        PlayFlair(false);
        
        // Each pellet resets RotationFace to the camera's rotation and then turns it by up to plus
        // or minus spread degrees on each axis, so pellets do not add up their deviations.
        for (int i = 0; i < 8; i++) {
            var spread = CoreSpread *
                         (UserCombat.Singleton.Controller.IsWalking ? 1.5f :
                             UserCombat.Singleton.Controller.IsRunning ? 2f : 1);
            
            UserCombat.Singleton.RotationFace.rotation = UserCombat.Singleton.Camera.transform.rotation;
            UserCombat.Singleton.RotationFace.Rotate(Random.Range(-spread, spread), Random.Range(-spread, spread),
                Random.Range(-spread, spread));

            // Destroyed after 1 second; the damage in this method comes from the raycast along the
            // same direction.
            GameObject projectile = Instantiate(Projectile, UserCombat.Singleton.Camera.transform.position,
                UserCombat.Singleton.RotationFace.rotation);
            projectile.GetComponent<Rigidbody>().AddForce(projectile.transform.forward * 10f * ProjectileSpeed);
            Destroy(projectile, 1f);

            Physics.Raycast(UserCombat.Singleton.Camera.transform.position,
                UserCombat.Singleton.RotationFace.forward, out RaycastHit hit,
                PrimaryDamageProfile.MaxRange, LayerMask);

            // On a miss, hit keeps its default value, whose transform is null, so the pellet deals
            // no damage.
            if (hit.transform == null) continue;
            // Health is looked up on the root of whatever was hit, so a hit on a child collider
            // counts for the whole entity; hits on the shooter's own root are skipped.
            var entityHealth = hit.transform.root.gameObject.GetComponent<EntityHealth>();
            if (entityHealth == null ||
                entityHealth.gameObject == transform.root.gameObject)
                continue;
            var impactPoint = hit.point;
            // The lerp factor is distance over MaxRange, 0 at the camera and 1 at MaxRange; e.g.
            // damage 8, rate 0.5 and range 20 at distance 10 give 0.5, so 6 damage.
            var damage = PrimaryDamageProfile.DamageDropOff
                ? Mathf.Lerp(
                    PrimaryDamageProfile.Damage,
                    PrimaryDamageProfile.Damage -
                    PrimaryDamageProfile.Damage * PrimaryDamageProfile.FalloffRate,
                    Vector3.Distance(impactPoint,
                        UserCombat.Singleton.Camera.transform.position) / PrimaryDamageProfile.MaxRange)
                : PrimaryDamageProfile.Damage;
            // The hit effect lives for 2.5 seconds and its child particle system is started by
            // hand.
            var onHit = Instantiate(PrimaryDamageProfile.EffectOnHit, impactPoint, hit.transform.rotation);
            Destroy(onHit, 2.5f);
            onHit.GetComponentInChildren<ParticleSystem>().Play();
            // The Head tag is checked on the collider that was hit, not on the root, and doubles
            // the damage.
            var isHeadShot = hit.transform.CompareTag("Head");

            entityHealth.Damage(damage * (isHeadShot ? 2 : 1), isHeadShot,
                UserCombat.Singleton.Camera.transform.forward);

            // Records the player as the attacker on an Enemy, whether or not the hit killed it.
            if (entityHealth.GetComponent<Enemy>())
                entityHealth.GetComponent<Enemy>().OffendingObject = UserCombat.Player;
        }

        // Spawned once per shot, after every pellet: its MeshCollider is turned off and a new
        // Rigidbody pushes it along FlyingRoundSpawn.up, and it is destroyed after 1 second.
        GameObject flyingRound = Instantiate(FlyingRound, FlyingRoundSpawn.position, FlyingRoundSpawn.rotation);
        flyingRound.GetComponent<MeshCollider>().enabled = false;
        flyingRound.AddComponent<Rigidbody>().AddForce(FlyingRoundSpawn.up * 150);
        Destroy(flyingRound, 1f);

        // One shot costs one unit of Ammo, however many pellets hit.
        Ammo--;
    }

    public override void DecreaseSpread() {
        // In networked play the stop goes through the networking command and the local animation
        // is not touched.
        if (MultiplayerManager.Networking) {
            UserCombat.Networking.CallCmdStopFire();
            return;
        }

        if (_userCombat.CharacterAnimation)
            _userCombat.CharacterAnimation.StopFiring();
    }
}
