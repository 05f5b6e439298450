using UnityEngine;


/// <summary>
/// Weapon Class of a modified volt shotgun, with multiple pellets per shot
/// </summary>
public class MechGun : Weapon
{
	public override void FirePrimary()
	{
		PlayFlair(false);

		// Fire eight pellets with random spread
		for(int i = 0; i < 8; i++)
		{
			// Reset to the camera each pellet so the random offsets never add up from one pellet
			// to the next.
			UserCombat.Singleton.RotationFace.rotation = UserCombat.Singleton.Camera.transform.rotation;
			// The int overload of Random.Range excludes the max, so each axis gets -10 to 9
			// degrees.
			UserCombat.Singleton.RotationFace.Rotate(Random.Range(-10, 10), Random.Range(-10, 10), Random.Range(-10, 10));
			var projectile = Instantiate(Projectile, UserCombat.Singleton.Camera.transform.position,
				UserCombat.Singleton.RotationFace.rotation);

			// The visible projectile is only cosmetic; the damage comes from the raycast along the
			// same direction.
			projectile.GetComponent<Rigidbody>().AddForce(projectile.transform.forward * 10f * ProjectileSpeed);

			Destroy(projectile, 1f);

			Physics.Raycast(UserCombat.Singleton.Camera.transform.position, UserCombat.Singleton.RotationFace.forward,
				out var hit, PrimaryDamageProfile.MaxRange, LayerMask);

			if(hit.transform == null)
				continue;

			// Health is looked up on the hit object's root, so hits on child colliders count.
			var entityHealth = hit.transform.root.gameObject.GetComponent<EntityHealth>();

			// Is it attached to something?
			if(entityHealth == null)
				continue;
			// Is what we hit ourself?
			if(entityHealth.gameObject == transform.root.gameObject)
				continue;
			
			

			var position = hit.point;
			// The lerp factor is distance / MaxRange, 0 at the camera and 1 at MaxRange, so damage
			// falls from full to FalloffRate less.
			var damage = PrimaryDamageProfile.DamageDropOff
				? Mathf.Lerp(PrimaryDamageProfile.Damage,
					PrimaryDamageProfile.Damage - PrimaryDamageProfile.Damage * PrimaryDamageProfile.FalloffRate,
					Vector3.Distance(position, UserCombat.Singleton.Camera.transform.position) / PrimaryDamageProfile.MaxRange
				)
				: PrimaryDamageProfile.Damage;

			var critical = hit.transform.CompareTag("Head");
			
			// Head hits do double damage and are flagged as critical.
			entityHealth.Damage(damage * (critical ? 2 : 1), critical, UserCombat.Singleton.Camera.transform.forward);

			var e = entityHealth.GetComponent<Enemy>();
			if (e)
			{
				e.OffendingObject = UserCombat.Player;
			}
		}
		// Switches to the weapon one index lower after every shot.
		UserCombat.Singleton.SwitchWeapon(UserCombat.Singleton.SelectedWeaponIndex - 1);
	}
}
